/*
 * Shows a modal information box through the Xceed WPF Toolkit MessageBox, with the caption and the
 * OK button text taken from the application's resources.
 */
using System.Windows;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace MiteRex.Base
{
    /// <summary>
    /// 消息弹窗提示
    /// </summary>
    public class Message
    {
        /// <summary>
        /// 消息弹窗
        /// </summary>
        /// <param name="msg"></param>
        public static void Show(string msg)
        {
            // FindResource throws if either resource key is missing; the style only replaces the
            // OK button's text.
            Style okStyle = new Style();
            okStyle.Setters.Add(new Setter(MessageBox.OkButtonContentProperty, (string)Application.Current.FindResource("Txt_确定")));

            MessageBox.Show(msg, (string)Application.Current.FindResource("Txt_信息提示"), MessageBoxButton.OK, okStyle);
        }

        /// <summary>
        /// 消息弹窗
        /// </summary>
        /// <param name="msg"></param>
        public static void Show2(string msg)
        {
            // Show2 builds the same style and box as Show.
            Style okStyle = new Style();
            okStyle.Setters.Add(new Setter(MessageBox.OkButtonContentProperty, (string)Application.Current.FindResource("Txt_确定")));

            MessageBox.Show(msg, (string)Application.Current.FindResource("Txt_信息提示"), MessageBoxButton.OK, okStyle);
        }
    }
}
