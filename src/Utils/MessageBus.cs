/*
 * Process-wide publish/subscribe hub reached through Instance, which Lazy creates once on first
 * use. Each message string maps to one multicast delegate. Subscribe appends a callback, so
 * subscribing the same one twice gives two calls. Unsubscribe removes one occurrence and drops the
 * key when none remain. Publish invokes the callbacks synchronously on the caller's thread with
 * the given data, and does nothing when nobody subscribed.
 */
using System;
using System.Collections.Generic;

namespace MiteRex.Utils
{
    public class MessageBus
    {
        private static readonly Lazy<MessageBus> instance = new Lazy<MessageBus>(() => new MessageBus());
        private Dictionary<string, Action<object>> subscribers = new Dictionary<string, Action<object>>();

        private MessageBus() { }

        public static MessageBus Instance => instance.Value;

        public void Subscribe(string message, Action<object> callback)
        {
            if (!subscribers.ContainsKey(message))
            {
                subscribers[message] = null;
            }
            subscribers[message] += callback;
        }

        public void Unsubscribe(string message, Action<object> callback)
        {
            if (subscribers.ContainsKey(message))
            {
                subscribers[message] -= callback;
                if (subscribers[message] == null)
                {
                    subscribers.Remove(message);
                }
            }
        }

        public void Publish(string message, object data)
        {
            if (subscribers.ContainsKey(message))
            {
                subscribers[message]?.Invoke(data);
            }
        }
    }
}
