/*
 * Static wrappers that send messages to a single log4net logger at Debug, Info, Warn, Error or
 * Fatal level, each with and without an exception. One extra method formats a SysLogMsg into a
 * single Info line.
 */
using log4net;
using System;

namespace MiteRex.Base
{
    public class LogHelper
    {
        //用户级别日志
        private static readonly ILog log = LogManager.GetLogger("RollingLogFileAppender");

        #region 设备状态
        /// <summary>
        /// 日志记录
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="ex"></param>
        public static void Write(string msg, Exception ex)
        {
            // Write logs at Info level, the same level used by the Info overloads below.
            log.Info(msg, ex);
        }

        public static void Write(string msg)
        {
            log.Info(msg);
        }
        #endregion


        #region Debug 来控制调试信息的输出
        /// <summary>
        /// Debug 来控制调试信息的输出
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="ex"></param>
        public static void Debug(string msg, Exception ex)
        {
            log.Debug(msg, ex);
        }
        public static void Debug(string msg)
        {
            log.Debug(msg);
        }
        #endregion

        #region Warn 级别显示警告消息、异常等问题
        public static void Warn(string msg, Exception ex)
        {
            log.Warn(msg, ex);
        }

        public static void Warn(string msg)
        {
            log.Warn(msg);
        }
        #endregion

        #region Error 记录一般的错误信息
        /// <summary>
        /// Error 记录一般的错误信息
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="ex"></param>
        public static void Error(string msg, Exception ex)
        {
            log.Error(msg, ex);
        }
        public static void Error(string msg)
        {
            log.Error(msg);
        }
        #endregion

        #region  Fatal 记录致命的错误信息

        public static void Fatal(string msg, Exception ex)
        {
            log.Fatal(msg, ex);
        }
        public static void Fatal(string msg)
        {
            log.Fatal(msg);
        }
        #endregion

        public static void LogMessage(SysLogMsg logMessage)
        {
            // Joins the SysLogMsg fields with spaces, except that Page and Line are joined by a
            // colon, e.g. "Main:42".
            log.Info($"{logMessage.OperationTime} {logMessage.UserName} {logMessage.Page}:{logMessage.Line} {logMessage.Class} {logMessage.Content}");
        }

        #region Info 记录一般信息
        public static void Info(string msg, Exception ex)
        {
            log.Info(msg, ex);
        }
        public static void Info(string msg)
        {
            log.Info(msg);
        }
        #endregion
    }
}
