/*
 * Reads the program's settings from AppSettings.xml beside the executable: the two ports that adb
 * forwards between this PC and the screen, the versions of the driver APK and OTA package waiting in
 * DownLoadFiles to go to the screen, and the address of the update list.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace MiteRex.Base
{
    public class XmlHelper
    {
        private static readonly string SettingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppSettings.xml");

        /// <summary>
        /// 读取配置项，没有该项时返回空字符串
        /// </summary>
        public static string GetValue(string name)
        {
            return XDocument.Load(SettingsFile).Root.Element(name)?.Value.Trim() ?? "";
        }

        /// <summary>
        /// 保存配置项
        /// </summary>
        public static void SetValue(string name, string value)
        {
            XDocument doc = XDocument.Load(SettingsFile);
            doc.Root.SetElementValue(name, value);
            doc.Save(SettingsFile);
        }

        /// <summary>
        /// 本机转发的端口号
        /// </summary>
        public static string GetServerPort() => GetValue("ServerPort");

        /// <summary>
        /// 设备上的端口号
        /// </summary>
        public static string GetClientPort() => GetValue("ClientPort");

        /// <summary>
        /// 待升级驱动APK的版本
        /// </summary>
        public static string ReadFanVersion() => GetValue("FanVersion");

        /// <summary>
        /// 待升级OTA包的版本
        /// </summary>
        public static string ReadOTAVersion() => GetValue("OTAVersion");
    }
}
