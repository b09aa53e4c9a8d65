/*
 * Checks the update list for a newer driver APK and OTA package for the screen, and downloads them.
 * The list's address is UpdateUrl in AppSettings.xml (http or file; a relative address is taken from
 * the program's folder) and looks like
 *   <UpdateList>
 *     <Package Name="APK" Version="38" File="FanManager.apk" />
 *     <Package Name="OTA" Version="1.3" File="update.zip" />
 *   </UpdateList>
 * with File relative to the list. CheckUpdate remembers what is newer; CheckUpdateStatus downloads it
 * into DownLoadFiles and records its version where XmlHelper.ReadFanVersion/ReadOTAVersion read it.
 */
using MiteRex.Base;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace AutoUpdater.Base
{
    public class Updater
    {
        /// <summary>
        /// 比上次检查时终端版本新的升级包
        /// </summary>
        private static List<XElement> newerPackages = new List<XElement>();

        private static Uri ListUri => new Uri(new Uri(AppDomain.CurrentDomain.BaseDirectory), XmlHelper.GetValue("UpdateUrl"));

        /// <summary>
        /// 检查更新：读取失败返回""，没有新版本返回"0"，否则返回"APK:版本"和/或"OTA:版本"
        /// </summary>
        public static string CheckUpdate(string fanVersion, string otaVersion)
        {
            try
            {
                List<XElement> packages;
                using (var client = new WebClient())
                {
                    packages = XDocument.Parse(client.DownloadString(ListUri)).Root.Elements("Package").ToList();
                }
                newerPackages = packages.Where(p =>
                    ((string)p.Attribute("Name") == "APK" && ToNumber((string)p.Attribute("Version")) > ToNumber(fanVersion)) ||
                    ((string)p.Attribute("Name") == "OTA" && ToNumber((string)p.Attribute("Version")) > ToNumber(otaVersion))).ToList();
                if (newerPackages.Count == 0)
                    return "0";
                return string.Join(",", newerPackages.Select(p => (string)p.Attribute("Name") + ":" + (string)p.Attribute("Version")));
            }
            catch (Exception ex)
            {
                LogHelper.Error("Updater.CheckUpdate:读取更新列表失败:" + ex.Message, ex);
                return "";
            }
        }

        /// <summary>
        /// 下载检查到的新版本升级包
        /// </summary>
        public static void CheckUpdateStatus(string language)
        {
            LogHelper.Info("Updater.CheckUpdateStatus:下载升级包,语言:" + language);
            string folder = Path.Combine(System.Windows.Forms.Application.StartupPath, "DownLoadFiles");
            Directory.CreateDirectory(folder);
            foreach (XElement package in newerPackages)
            {
                bool apk = (string)package.Attribute("Name") == "APK";
                try
                {
                    using (var client = new WebClient())
                    {
                        client.DownloadFile(new Uri(ListUri, (string)package.Attribute("File")), Path.Combine(folder, apk ? "FanManager.apk" : "update.zip"));
                    }
                    XmlHelper.SetValue(apk ? "FanVersion" : "OTAVersion", (string)package.Attribute("Version"));
                }
                catch (Exception ex)
                {
                    LogHelper.Error("Updater.CheckUpdateStatus:下载升级包失败:" + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// 版本号只取数字，"V1.2"为12
        /// </summary>
        private static int ToNumber(string version)
        {
            int number;
            int.TryParse(new string((version ?? "").Where(char.IsDigit).ToArray()), out number);
            return number;
        }
    }
}
