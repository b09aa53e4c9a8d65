/*
 * Static helpers for the desktop client that drives an attached display device over adb. They read
 * device and firmware versions and push driver or OTA packages when the bundled version number is
 * higher. They load and save two XML files into CommLib's static SystemSettingModel and LastOpt,
 * switch the UI language by re-adding a merged resource dictionary and rebuilding the
 * CommLib.ShareData reading objects, stack notification windows, and restore the last shown media
 * on the device. Most methods share state only through CommLib statics, so order matters.
 * GetConfigData must have filled SystemSettingModel before Set_SystemLanguage, ZhongWen, YingWen
 * or SetScreenBrightness run, and Application_Exit saves settings before killing adb.
 */
using MiteRex.Base;
using MiteRex.Model.Media;
using MiteRex.Model;
using MiteRex.UI;
using MiteRex.ViewModel;
using MiteRex.Views.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using MiteRex.Pages;

namespace MiteRex.CommLibs
{
    /// <summary>
    /// Holds the static helpers; GetMediaFilePath is the one instance method, so it needs a
    /// CommFuns object while everything else is called on the type.
    /// </summary>
    public class CommFuns
    {
        /// <summary>
        /// Notification windows now on screen. ShowMessageBox adds each one inside the dispatcher
        /// call, Dialog_Closed removes it, and GetTopFrom reads their TopFrom values to pick a free
        /// vertical slot.
        /// </summary>
        public static List<NotificationWindow> _dialogs = new List<NotificationWindow>();

        /// <summary>
        /// 获取PC客户端版本
        /// </summary>
        public static string Get_PCVersion()
        {
            // Takes the product version string from the entry executable's file-version resource
            // rather than from any setting or device query.
            return FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion.ToString();
        }

        /// <summary>
        /// 获取终端设备版本
        /// </summary>
        public static string Get_TerminalVersion()
        {
            try
            {
                // The device answers with raw bytes, decoded with the default ANSI code page and
                // stripped of trailing NUL padding, so "12\0\0" becomes "12". A null or empty
                // reply and any exception both give "", which fails int.TryParse if passed on to
                // UpdateFanVersion or UpdateOTAVersion.
                byte[] bdata = ADBFileHelper.Get_TerminalVersion();
                if (bdata != null && bdata.Length > 0)
                    return Encoding.Default.GetString(bdata).TrimEnd('\0');
                else
                    return "";

            }
            catch (Exception ex)
            {
                LogHelper.Error($"CommFuns.Get_TerminalVersion():获取终端设备版本出错:{ex.Message}", ex);
                return "";
            }

        }

        /// <summary>
        /// 获取固件设备版本
        /// </summary>
        public static string Get_GuJianVersion()
        {
            try
            {
                // Same decoding and fallback to "" as Get_TerminalVersion, but using the OTA
                // version query.
                byte[] bdata = ADBFileHelper.Get_OTAVersion();
                if (bdata != null && bdata.Length > 0)
                    return Encoding.Default.GetString(bdata).TrimEnd('\0');
                else
                    return "";
            }
            catch (Exception ex)
            {
                LogHelper.Error($"CommFuns.Get_GuJianVersion() 获取OTA版本出错:{ex.Message}", ex);
                return "";
            }
        }

        /// <summary>
        /// 从image中获取图片文件的路径
        /// </summary>
        public static string GetImageForFilePath(Image img)
        {
            // Returns "" for a null Image, and also when Source is null, is not a BitmapImage, or
            // has no UriSource, since the cast or member access then throws and the catch logs it.
            // LocalPath turns a file URI into an ordinary Windows path.
            string backImgFile = string.Empty;
            if (img == null)
                return backImgFile;
            try
            {
                // 获取背景图片
                backImgFile = ((BitmapImage)img.Source).UriSource.LocalPath;
                return backImgFile;
            }
            catch (Exception ex)
            {
                LogHelper.Error("CommFuns.GetImageForFilePath():获取图片路径：" + ex.Message, ex);
                return backImgFile;
            }
        }

        /// <summary>
        /// 关闭adb.exe进程
        /// </summary>
        public static void CloseADB()
        {
            try
            {

                // Kills every process named adb on the machine, not only one started here. If Kill
                // throws for one process, the loop stops in the catch and any remaining ones keep
                // running.
                Process[] ps = Process.GetProcessesByName("adb");
                foreach (Process p in ps)
                {
                    p.Kill();
                }

                LogHelper.Fatal("robindebug CloseADB()");
            }
            catch (System.Exception ex)
            {
                LogHelper.Error("关闭ADB发生错误App.xaml.cs：" + ex.Message);
            }

        }

        /// <summary>
        /// 检查设备连接
        /// </summary>
        public static bool CheckSheBei()
        {
            try
            {
                // Any exception from the connection attempt is logged and reported as not
                // connected, so callers only ever see true or false.
                if (ADBHelper.ConnectDevice())
                    return true;
                else
                    return false;
            }
            catch (System.Exception ex)
            {
                LogHelper.Error("检测设备连接发生错误CommFuns.cs67：" + ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// 获取机箱风扇的速度
        /// </summary>
        public static void GetFanData()
        {
            // Each reading starts at 0, and a result of 0 or less counts as not found. Later
            // helpers are asked only for readings still missing. The channel numbers are swapped
            // after the first helper: the first gives CpuSbzs from 1 and CpuJxfs from 2, the next
            // two give CpuSbzs from 2 and CpuJxfs from 1.
            int CpuSbzs = 0, CpuJxfs = 0;
            //先查找I8786
            CpuSbzs = WinRingHelperite8786.GetData(1);
            CpuJxfs = WinRingHelperite8786.GetData(2);
            LogHelper.Debug($"CpuSbzs={CpuSbzs},CpuJxfs={CpuJxfs}");

            // Example: if the first helper returns 0 and 1500, this one is queried only for
            // CpuSbzs, and CpuJxfs keeps 1500.
            if (CpuSbzs <= 0)
                CpuSbzs = WinRingHelperNCT5532D.GetData(2);

            if (CpuJxfs <= 0)
                CpuJxfs = WinRingHelperNCT5532D.GetData(1);
            LogHelper.Debug($"CpuSbzs={CpuSbzs},CpuJxfs={CpuJxfs}");


            // Last fallback. If it also returns 0 or less, that non-positive value is what gets
            // stored.
            if (CpuSbzs <= 0)
                CpuSbzs = WinRingHelperNCT6102D.GetData(2);

            if (CpuJxfs <= 0)
                CpuJxfs = WinRingHelperNCT6102D.GetData(1);

            LogHelper.Debug($"CpuSbzs={CpuSbzs},CpuJxfs={CpuJxfs}");
            // Stored as strings on the shared objects. ZhongWen and YingWen replace these objects
            // with new CpuDate instances, so a language switch drops the values written here until
            // this method runs again.
            CommLib.ShareData.CpuSbzs.DataValue = CpuSbzs.ToString();
            CommLib.ShareData.CpuJxfs.DataValue = CpuJxfs.ToString();
        }

        /// <summary>
        /// 更新驱动版本
        /// </summary>
        /// <param name="TerminalApkVersion"></param>
        public static bool UpdateFanVersion(string TerminalApkVersion)
        {
            //读取固件版本
            string OtaApkVersion = XmlHelper.ReadFanVersion();
            // There is no try/catch in this method, so exceptions from reading the XML, checking
            // files, pushing or showing messages reach the caller.
            LogHelper.Debug($"OtaApkVersion={OtaApkVersion},TerminalApkVersion={TerminalApkVersion}");
            // Both versions are compared as plain integers with no dot removal, so they must be
            // digit-only strings. A package "12" against a device "11" updates, while "1.2" fails
            // to parse.
            int iOtaApkVersion = 0, iTerminalApkVersion = 0;

            // Updates only when both parse and the package is strictly newer. Otherwise the device
            // version is parsed again: failure shows the cannot-read-version message, and every
            // other case shows the already-latest message, including a device that is equal or
            // newer and a package version that does not parse.
            if (int.TryParse(OtaApkVersion, out iOtaApkVersion) && int.TryParse(TerminalApkVersion, out iTerminalApkVersion) && (iOtaApkVersion > iTerminalApkVersion))
            {
                //判断文件EXIST
                string FanPath = System.Windows.Forms.Application.StartupPath.Replace("\\", "/") + "/DownLoadFiles/FanManager.apk";
                // Looks first under DownLoadFiles, then under Update/OTA beside the executable,
                // with backslashes turned into forward slashes. If neither file exists, only a log
                // line is written and the user sees no message.
                if (!File.Exists(FanPath))
                    FanPath = System.Windows.Forms.Application.StartupPath.Replace("\\", "/") + "/Update/OTA/FanManager.apk";
                if (File.Exists(FanPath))
                {
                    //下发文件到设备
                    if (ADBHelper.PushUpdate(FanPath))
                    {
                        // The device is rebooted right after a successful push, before the success
                        // message is shown.
                        ADBHelper.ReBootDevice();
                        CommFuns.ShowMessage(CommFuns.GetCurLanguage("Txt_设备驱动升级成功"));
                        LogHelper.Info("CommFuns.UpdateFanVersion:更新驱动版本 终端版本:升级成功");
                    }
                    else
                    {
                        // FindResource is used directly here, unlike GetCurLanguage, so a missing
                        // key throws out of this method.
                        MiteRex.Base.Message.Show(Application.Current.FindResource("Txt_设备驱动升级失败").ToString());
                        LogHelper.Info($"CommFuns.UpdateFanVersion:更新驱动版本 终端版本:升级失败,推送到下位机失败");
                    }
                }
                else
                {
                    LogHelper.Info($"CommFuns.UpdateFanVersion:更新驱动版本 终端版本:升级包文件{FanPath}不存在");
                }
            }
            else if (!int.TryParse(TerminalApkVersion, out iTerminalApkVersion))
            {
                ShowMessage(GetCurLanguage("Txt_获取设备版本失败"));
            }
            else
            {
                ShowMessage(GetCurLanguage("Txt_已是最新版本"));
            }

            // Returns true on every path that does not throw, so the result does not tell whether
            // an update took place.
            return true;
        }

        /// <summary>
        /// 更新OTA版本
        /// </summary>
        /// <param name="TerminalFirmwareVersion"></param>
        /// <returns></returns>
        public static bool UpdateOTAVersion(string TerminalFirmwareVersion)
        {
            //获取OTA的版本号
            try
            {
                // Dots are removed before the integer compare, so a bundled "1.0.5" is compared as
                // 105 against the device string. The device value is used as given, so it must
                // already be dot-free digits.
                string OtaFirmwareVersion = XmlHelper.ReadOTAVersion().Replace(".", "");
                LogHelper.Debug($"OtaFirmwareVersion={OtaFirmwareVersion},TerminalFirmwareVersion={TerminalFirmwareVersion}");

                int iOtaFirmwareVersion = 0, iTerminalFirmwareVersion = 0;
                // Same decision tree as UpdateFanVersion: update only when both parse and the
                // bundled number is strictly greater.
                if (int.TryParse(OtaFirmwareVersion, out iOtaFirmwareVersion) && int.TryParse(TerminalFirmwareVersion, out iTerminalFirmwareVersion) && (iOtaFirmwareVersion > iTerminalFirmwareVersion))
                {
                    string OtaPath = System.Windows.Forms.Application.StartupPath.Replace("\\", "/") + "/DownLoadFiles/update.zip";
                    // Same two-folder search as the driver package, this time for update.zip.
                    if (!File.Exists(OtaPath))
                        OtaPath = System.Windows.Forms.Application.StartupPath.Replace("\\", "/") + "/Update/OTA/update.zip";
                    if (File.Exists(OtaPath))
                    {
                        //下发文件到设备
                        if (ADBHelper.PushOTA(OtaPath))
                        {
                            //开始升级
                            byte[] bfMessageBack = ADBFileHelper.Set_OTA();

                            // Set_OTA starts the update on the device, and its byte reply is
                            // decoded like a version string. Only exactly "0" counts as success. A
                            // null reply makes GetString throw, which ends in the catch and
                            // returns false.
                            string reply = Encoding.Default.GetString(bfMessageBack).TrimEnd('\0');
                            //应答 0成功 ，为其它的全部失败
                            if (reply == "0")
                            {
                                MiteRex.Base.Message.Show(Application.Current.FindResource("Txt_设备OTA升级成功").ToString());
                                LogHelper.Info("CommFuns.UpdateOTAVersion:更新OTA版本 固件版本:升级成功");
                            }
                            else
                            {
                                MiteRex.Base.Message.Show(Application.Current.FindResource("Txt_设备OTA升级失败").ToString());
                                LogHelper.Info($"CommFuns.UpdateOTAVersion:更新OTA版本 固件版本:升级失败,下位机返回结果{reply}不为0");
                            }
                        }
                        else
                        {
                            MiteRex.Base.Message.Show(Application.Current.FindResource("Txt_下发OTA文件失败").ToString());
                            LogHelper.Info($"CommFuns.UpdateOTAVersion:更新OTA版本 固件版本:升级失败,推送到下位机失败");
                        }
                    }
                    else
                    {
                        LogHelper.Info($"CommFuns.UpdateOTAVersion:更新OTA版本 固件版本:升级包文件{OtaPath}不存在");
                    }
                }
                else if (!int.TryParse(TerminalFirmwareVersion, out iTerminalFirmwareVersion))
                {
                    ShowMessage(GetCurLanguage("Txt_获取设备版本失败"));
                }
                else
                {
                    ShowMessage(GetCurLanguage("Txt_已是最新版本"));
                }

                // True for every path that finishes, whatever happened to the device. False only
                // when something threw.
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error("CommFuns.UpdateOTAVersion():143 获取OTA版本", ex);
                return false;
            }
        }

        /// <summary>
        /// 推送文件到设备
        /// </summary>
        /// <param name="sFile"></param>
        public static void PushFile(string sFile)
        {
            try
            {
                // The full path is handed over with forward slashes and the bare file name
                // separately. Errors are only logged, so callers cannot tell whether the push
                // worked.
                var sPath = sFile.Replace("\\", "/");
                var sFileName = Path.GetFileName(sFile);
                LogHelper.Debug("路径:" + sPath + ",文件名:" + sFileName);
                ADBHelper.PushFile(sPath, sFileName);
            }
            catch (System.Exception ex)
            {
                LogHelper.Error("CommFuns.PushFile():推送文件到设备debug", ex);
            }
        }

        /// <summary>
        /// Registers the running executable, with no arguments, under its own value name in the
        /// 32-bit view of the machine-wide Run key. SetAutoRun uses a different value name, so
        /// enabling one does not remove the other.
        /// </summary>
        public static void SetAutoRun_org(bool isAutoRun)
        {
            try
            {
                string name = "MiteRex";
                string exePath = Process.GetCurrentProcess().MainModule.FileName;
                // CreateSubKey opens the key or creates it. Writing under LocalMachine needs write
                // access to that hive, and otherwise the exception is logged and nothing changes.
                // DeleteValue with false does nothing when the value is absent.
                RegistryKey rk = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run");
                if (isAutoRun)
                {
                    rk.SetValue(name, exePath);
                    rk.Close();
                }
                else
                {
                    rk.DeleteValue(name, false);
                    rk.Close();
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Error("CommFuns.SetAutoRun() 设置开机启动 debug", ex);
            }
        }

        // 设置开机启动
        public static void SetAutoRun(bool isAutoRun)
        {
            try
            {
                string name = "MiteRexSetup";
                // App._autostart is appended after a space so the process started at logon
                // receives it on its command line.
                string exePath = Process.GetCurrentProcess().MainModule.FileName + " " + App._autostart;
                RegistryKey rk = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run");
                if (isAutoRun)
                {
                    rk.SetValue(name, exePath);
                    rk.Close();
                }
                else
                {
                    rk.DeleteValue(name, false);
                    rk.Close();
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Error("App.xaml.SetAutoRun() 设置开机启动 debug", ex);
            }
        }

        /// <summary>
        /// 比较文件大小不能超过fileSize M
        /// </summary>
        public static bool CompareFileSize(string sFile, long fileSize)
        {
            // A missing file returns false with no message. fileSize is in megabytes, so a limit
            // of 10 means 10 × 1024 × 1024 = 10,485,760 bytes, and a file of exactly that length
            // passes.
            if (!File.Exists(sFile))
            {
                LogHelper.Debug($"CommFuns.CompareFileSize():检查文件大小: 文件不存在. 参数文件:{sFile}");
                return false;
            }

            FileInfo fi = null;

            try
            {
                fi = new FileInfo(sFile);
                // An oversized file gets a message box and false. The finally block forces a full
                // garbage collection on every call that gets past the existence check.
                if (fi.Length > fileSize * 1024 * 1024)
                {
                    MessageBox.Show("图片或者视频大小不能超过10MB");
                    return false;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                LogHelper.Error("CommFuns.CompareFileSize():检查文件大小 ", ex);
                return false;
            }
            finally
            {
                if (fi != null)
                    fi = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// 获取上次状态数据
        /// </summary>
        public static void GetLastOptData()
        {
            try
            {
                // LastOptData.xml sits in the application base directory. If it is missing, a
                // default LastOpt is created only when none is loaded yet, then written out at
                // once so the file exists from then on.
                string xmlFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LastOptData.xml");
                if (!File.Exists(xmlFilePath))
                {
                    if (CommLib.LastOpt == null)
                        CommLib.LastOpt = new LastOpt();
                    SaveLastOptData();
                }
                else
                {
                    //从Config文件中获取系统的参数
                    XmlSerializer isSM = new XmlSerializer(typeof(LastOpt));
                    // FileMode.Open on an existing file, and the using block closes it even when
                    // deserialization throws. A successful read replaces CommLib.LastOpt
                    // completely.
                    using (FileStream isStream = new FileStream(xmlFilePath, FileMode.Open))
                    {
                        CommLib.LastOpt = (LastOpt)isSM.Deserialize(isStream);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // On any failure, for example malformed XML, CommLib.LastOpt keeps its previous
                // value, possibly null. GetConfigData instead falls back to defaults.
                LogHelper.Error("CommFuns.GetConfigData() 初始化软件配置数据时发生错误:" + ex.Message);
            }
        }

        /// <summary>
        /// 保存最后执行的数据
        /// </summary>
        public static void SaveLastOptData()
        {
            // Does nothing when no LastOpt is loaded. FileMode.Create truncates an existing file.
            // Exceptions are not caught here, so they reach the caller, which for GetLastOptData
            // is its own catch.
            if (CommLib.LastOpt == null)
                return;
            XmlSerializer isSM = new XmlSerializer(typeof(LastOpt));
            using (FileStream isStream = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LastOptData.xml"), FileMode.Create))
            {
                isSM.Serialize(isStream, CommLib.LastOpt);
            }
        }

        /// <summary>
        /// 获取软件配置信息
        /// </summary>
        public static void GetConfigData()
        {
            try
            {
                // Same load-or-create pattern as GetLastOptData, for SystemConfig.xml and
                // CommLib.SystemSettingModel.
                string xmlFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SystemConfig.xml");
                if (!File.Exists(xmlFilePath))
                {
                    if (CommLib.SystemSettingModel == null)
                        CommLib.SystemSettingModel = new SystemSettingModel();
                    SaveSystemConfigData();
                }
                else
                {
                    //从Config文件中获取系统的参数
                    XmlSerializer isSM = new XmlSerializer(typeof(SystemSettingModel));
                    using (FileStream isStream = new FileStream(xmlFilePath, FileMode.Open))
                    {
                        CommLib.SystemSettingModel = (SystemSettingModel)isSM.Deserialize(isStream);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // On failure a fresh default model is used, so later readers of SystemSettingModel
                // get an object rather than null. The bad file stays on disk until
                // SaveSystemConfigData overwrites it, for example from Application_Exit.
                CommLib.SystemSettingModel = new SystemSettingModel();
                LogHelper.Error("CommFuns.GetConfigData() 初始化软件配置数据时发生错误:" + ex.Message);
            }
        }

        /// <summary>
        /// 保存配置信息
        /// </summary>
        public static void SaveSystemConfigData()
        {
            // Same rules as SaveLastOptData: nothing is written for a null model, the file is
            // truncated, and errors propagate.
            if (CommLib.SystemSettingModel == null)
                return;
            XmlSerializer isSM = new XmlSerializer(typeof(SystemSettingModel));
            using (FileStream isStream = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SystemConfig.xml"), FileMode.Create))
            {
                isSM.Serialize(isStream, CommLib.SystemSettingModel);
            }
        }

        /// <summary>
        /// 设置显示多语言
        /// </summary>
        public static void Set_SystemLanguage(int iLanguage)
        {
            // The index is stored before anything is checked. An index outside LanguageArry, such
            // as 7, keeps 7 in the settings but selects the en-US dictionary path.
            CommLib.SystemSettingModel.Language = iLanguage;
            string requestedCulture = @"Assets/Language/en-US.xaml";
            if (CommLib.SystemSettingModel.Language >= 0 && CommLib.SystemSettingModel.Language < CommLib.LanguageArry.Length)
            {
                requestedCulture = CommLib.LanguageArry[CommLib.SystemSettingModel.Language];
            }

            // Only a dictionary already merged with exactly this Source string is used. If none
            // matches, the method returns with the setting changed and no labels updated.
            var resourceDictionary = Application.Current.Resources.MergedDictionaries.ToList().FirstOrDefault(d => d.Source?.OriginalString == requestedCulture);
            if (resourceDictionary == null)
                return;
            // Removing and re-adding moves the dictionary to the end of MergedDictionaries. WPF
            // resolves a key from the last merged dictionary that defines it, so this language's
            // strings take over.
            Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
            Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);


            // Index 1 builds the English reading labels. 0 and every other index, including the
            // en-US fallback for an out-of-range value, build the Chinese ones and send language 0
            // to the device.
            switch (CommLib.SystemSettingModel.Language)
            {
                case 0:
                    ZhongWen();
                    break;
                case 1:
                    YingWen();
                    break;
                default:
                    ZhongWen();
                    break;
            }
            // After the dictionary swap GetCurLanguage already resolves to the new language, so
            // these titles and the static menu and tray texts below pick up the change. Each
            // static UI object is null-checked because it may not exist yet.
            var main = ViewModelLocator.Default.Main;
            main.BtnHardWareTitle = GetCurLanguage("Txt_硬件监控");
            main.BtnImageVideoTitle = GetCurLanguage("Txt_图片视频");
            main.BtnSettingTitle = GetCurLanguage("Txt_设置");


            if (PageVideoImage.deleteMenu != null)
            {
                PageVideoImage.deleteMenu.Header = CommFuns.GetCurLanguage("Txt_删除");
            }
            if (MainForm.contextMenu != null)
            {
                // Expects the tray context menu to have at least one item; the first one receives
                // the exit text.
                MainForm.contextMenu.Items[0].Text = CommFuns.GetCurLanguage("Txt_退出");
            }

            if (MainForm.notifyIcon1 != null)
            {
                MainForm.notifyIcon1.Text = CommFuns.GetCurLanguage("Txt_航嘉");
            }
        }

        /// <summary>
        /// 中文
        /// </summary>
        public static void ZhongWen()
        {
            // Replaces all sixteen ShareData readings with new CpuDate objects, so stored values
            // are lost and anything holding the old instances no longer sees updates. Needs
            // CommLib.SystemSettingModel to be loaded.
            CommLib.ShareData.CpuFszs = new CpuDate {DataName = "风扇转速", DataUnit = "RPM" };
            CommLib.ShareData.CpuFuZai = new CpuDate { DataName = "CPU使用率", DataUnit = "%" };
            CommLib.ShareData.CpuHxWenDu = new CpuDate { DataName = "CPU核心温度", DataUnit = "℃" };
            CommLib.ShareData.CpuPower = new CpuDate { DataName = "CPU功耗", DataUnit = "W" };
            CommLib.ShareData.CpuSpeed = new CpuDate { DataName = "CPU频率", DataUnit = "MHz" };
            CommLib.ShareData.CpuType = new CpuDate { DataName = "CPU型号", DataUnit = "" };
            CommLib.ShareData.CpuWenDu = new CpuDate { DataName = "CPU温度", DataUnit = "℃" };
            CommLib.ShareData.Memory = new CpuDate { DataName = "内存使用率", DataUnit = "%" };
            CommLib.ShareData.Voltage = new CpuDate { DataName = "CPU电压", DataUnit = "V" };
            CommLib.ShareData.AmbientNoise = new CpuDate { DataName = "环境噪音", DataUnit = "dB(A)" };
            CommLib.ShareData.CpuSbzs = new CpuDate { DataName = "水泵转速", DataUnit = "RPM" };
            CommLib.ShareData.CpuJxfs = new CpuDate { DataName = "机箱风扇", DataUnit = "RPM" };
            CommLib.ShareData.GpuWenDu = new CpuDate { DataName = "GPU温度", DataUnit = "℃" };
            CommLib.ShareData.GpuFuzai = new CpuDate { DataName = "GPU负载", DataUnit = "%" };
            CommLib.ShareData.GpuSpeed = new CpuDate { DataName = "GPU频率", DataUnit = "MHz" };
            CommLib.ShareData.GpuPower = new CpuDate { DataName = "GPU功耗", DataUnit = "W" };
            // The three temperature units are then set from the settings. Any TemperatureUnit
            // value other than TemperatureUnitEnum.摄氏度 gives ℉.
            if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
            {
                CommLib.ShareData.CpuWenDu.DataUnit = "℃";
                CommLib.ShareData.CpuHxWenDu.DataUnit = "℃";
                CommLib.ShareData.GpuWenDu.DataUnit = "℃";
            }
            else
            {
                CommLib.ShareData.CpuWenDu.DataUnit = "℉";
                CommLib.ShareData.CpuHxWenDu.DataUnit = "℉";
                CommLib.ShareData.GpuWenDu.DataUnit = "℉";
            }
            // Tells the device to use language index 0; YingWen sends 1.
            ADBFileHelper.Set_Language(0);
        }

        /// <summary>
        /// 英文
        /// </summary>
        public static void YingWen()
        {
            // Mirrors ZhongWen with English labels: the same sixteen readings, the same
            // temperature-unit rule, and language index 1 sent to the device.
            CommLib.ShareData.CpuFszs = new CpuDate { DataName = "Fan Speed", DataUnit = "RPM" };
            CommLib.ShareData.CpuFuZai = new CpuDate { DataName = "Load Condition", DataUnit = "%" };
            CommLib.ShareData.CpuHxWenDu = new CpuDate { DataName = "CPU Core Temperature", DataUnit = "℃" };
            CommLib.ShareData.CpuPower = new CpuDate { DataName = "Power Consumption", DataUnit = "W" };
            CommLib.ShareData.CpuSpeed = new CpuDate { DataName = "CPU Frequency", DataUnit = "MHz" };
            CommLib.ShareData.CpuType = new CpuDate { DataName = "CPU Model", DataUnit = "" };
            CommLib.ShareData.CpuWenDu = new CpuDate { DataName = "CPU Temperature", DataUnit = "℃" };
            CommLib.ShareData.Memory = new CpuDate { DataName = "Memory Usage", DataUnit = "%" };
            CommLib.ShareData.Voltage = new CpuDate { DataName = "CPU Voltage", DataUnit = "V" };
            CommLib.ShareData.AmbientNoise = new CpuDate { DataName = "Ambient Noise", DataUnit = "dB(A)" };
            CommLib.ShareData.CpuSbzs = new CpuDate { DataName = "Pumb Speed", DataUnit = "RPM" };
            CommLib.ShareData.CpuJxfs = new CpuDate { DataName = "Case Fan", DataUnit = "RPM" };
            CommLib.ShareData.GpuWenDu = new CpuDate { DataName = "GPU Temperature", DataUnit = "℃" };
            CommLib.ShareData.GpuFuzai = new CpuDate { DataName = "GPU Usage", DataUnit = "%" };
            CommLib.ShareData.GpuSpeed = new CpuDate { DataName = "GPU Frequency", DataUnit = "MHz" };
            CommLib.ShareData.GpuPower = new CpuDate { DataName = "GPU Power Consumption", DataUnit = "W" };
            if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
            {
                CommLib.ShareData.CpuWenDu.DataUnit = "℃";
                CommLib.ShareData.CpuHxWenDu.DataUnit = "℃";
                CommLib.ShareData.GpuWenDu.DataUnit = "℃";
            }
            else
            {
                CommLib.ShareData.CpuWenDu.DataUnit = "℉";
                CommLib.ShareData.CpuHxWenDu.DataUnit = "℉";
                CommLib.ShareData.GpuWenDu.DataUnit = "℉";
            }
            ADBFileHelper.Set_Language(1);


        }

        /// <summary>
        /// 获取当前所选语言内容
        /// </summary>
        /// <param name="key">语言Key</param>
        /// <returns></returns>
        public static string GetCurLanguage(string key)
        {
            try
            {
                // FindResource searches the application resources, including merged dictionaries.
                // A missing key throws, is logged, and gives "", so the label shows as empty text.
                return Application.Current.FindResource(key).ToString();
            }
            catch (System.Exception ex)
            {
                LogHelper.Error("CommFuns.GetCurLanguage() 获取当前语言的内容 debug: " + ex.Message, ex);
                return "";
            }
        }

        /// <summary>
        /// 获取当前媒体文件和文件名称
        /// </summary>
        public Tuple<string, string> GetMediaFilePath(MediaDisplayModel item)
        {
            // MediaType 1 is looked up in the image list and 2 in the video list, both by MediaId.
            // The result is ("", "") when the type is neither, the item is not found, or its file
            // is gone from disk. A null item throws.
            string mediaFullPath = "";
            string mediaFileName = "";
            if (item.MediaType == 1)
            {
                ImageItem imgItem = MediaStorage.Instance.ImageList.Find(t => t.Id == item.MediaId);
                if (imgItem != null && File.Exists(imgItem.FilePath))
                {
                    mediaFullPath = imgItem.FilePath;
                    FileInfo fi = new FileInfo(mediaFullPath);
                    // FileInfo.Name is the file name with its extension and without folders.
                    mediaFileName = fi.Name;
                }
            }
            else if (item.MediaType == 2)
            {
                VideoItem vdItem = MediaStorage.Instance.VideoList.Find(t => t.Id == item.MediaId);
                if (vdItem != null && File.Exists(vdItem.FilePath))
                {
                    mediaFullPath = vdItem.FilePath;
                    FileInfo fi = new FileInfo(mediaFullPath);
                    mediaFileName = fi.Name;
                }
            }

            return Tuple.Create(mediaFullPath, mediaFileName);
        }

        /// <summary>
        /// 程序退出
        /// </summary>
        public static void Application_Exit()
        {
            //退出 关闭定时
            var vm = CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>();
            // Runs in a fixed order: dispose the hardware view model, stop the managed threads,
            // save settings, then kill adb. SaveSystemConfigData has no try/catch, so if it
            // throws, CloseADB is skipped.
            vm.Dispose();

            TaskManager.Default.StopAllThread();
            SaveSystemConfigData();
            //关闭ADB.exe进程
            CloseADB();
        }

        /// <summary>
        /// 获取时间年月日时分秒毫秒的字符串
        /// </summary>
        public static string GetDateTimeString()
        {
            // Gives 17 digits of local time: year, month, day, 24-hour hour, minute, second and
            // milliseconds, all zero-padded.
            return DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }




        public static void ShowMessageBox(string sTitle, string sContext)
        {
            // Dispatcher.Invoke runs the block synchronously on the UI thread, so worker threads
            // may call this and wait until the window is shown. TopFrom is computed before the new
            // window joins _dialogs, so it cannot collide with itself.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                NotifyData wndData = new NotifyData();
                wndData.Title = sTitle;
                wndData.Content = sContext;
                var dialog = new NotificationWindow();
                // The Closed handler is attached before Show so every window leaves _dialogs when
                // it closes, freeing its slot.
                dialog.Closed += Dialog_Closed;
                dialog.TopFrom = GetTopFrom();
                _dialogs.Add(dialog);
                dialog.DataContext = wndData;
                dialog.Show();
            });
        }

        /// <summary>
        /// The removed window's vertical slot becomes free for the next dialog placed by
        /// GetTopFrom.
        /// </summary>
        private static void Dialog_Closed(object sender, EventArgs e)
        {
            var window = sender as NotificationWindow;
            _dialogs.Remove(window);
        }

        private static double GetTopFrom()
        {
            // Starts 10 px above the work-area bottom and moves up 110 px while an open dialog has
            // exactly that TopFrom. Example: bottom 1040 gives 1030, and if 1030 and 920 are taken
            // the result is 810.
            var topFrom = SystemParameters.WorkArea.Bottom - 10;

            var isAny = _dialogs.Any(o => o.TopFrom == topFrom);

            while (isAny)
            {
                topFrom -= 110;

                isAny = _dialogs.Any(o => o.TopFrom == topFrom);
            }

            // If stepping up reaches 0 or below, the slot wraps back to the bottom one, even
            // though a dialog may already sit there.
            if (topFrom <= 0)
            {
                topFrom = SystemParameters.WorkArea.Bottom - 10;
            }

            return topFrom;
        }

        /// <summary>
        /// 获取系统距离毫秒数
        /// </summary>
        public static long GetDateTimeForMilliseconds()
        {
            //转换为UTC时间戳
            return new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds();
        }
        /// <summary>
        /// 获取系统距离秒数
        /// </summary>
        public static long GetDateTimeForSeconds()
        {
            //转换为UTC时间戳
            return new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
        }

        /// <summary>
        /// 弹出提示框
        /// </summary>
        /// <param name="sContext"></param>
        public static void ShowMessage(string sContext) => Base.Message.Show(sContext);

        /// <summary>
        /// 显示当前CurValue值
        /// </summary>
        /// <param name="sType"></param>
        /// <param name="tb"></param>
        public static void DisplayValue(string sType, TextBlock tb)
        {
            // Takes the shared VMHardWare from the service locator and copies one reading into
            // CurValue, with a null value shown as "0". The unit comes from CommLib constants, not
            // from the CpuDate's own DataUnit.
            VMHardWare model = CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>();
            switch (sType)
            {
                case "CpuFuZai":
                    model.CurValue = CommLib.ShareData.CpuFuZai.DataValue == null ? "0" : CommLib.ShareData.CpuFuZai.DataValue;
                    model.CurUnit = CommLib.Unit_FuZai;
                    break;
                // The "CpuWendu" key reads CpuHxWenDu. These keys match the strings
                // GetDisplayItemByNum returns, and an unknown key leaves the model unchanged.
                case "CpuWendu":
                    model.CurValue = CommLib.ShareData.CpuHxWenDu.DataValue == null ? "0" : CommLib.ShareData.CpuHxWenDu.DataValue;
                    model.CurUnit = CommLib.Unit_WenDu;
                    break;
                case "CpuFszs":
                    model.CurValue = CommLib.ShareData.CpuFszs.DataValue == null ? "0" : CommLib.ShareData.CpuFszs.DataValue;
                    model.CurUnit = CommLib.Unit_FengShanZhuanSu;
                    break;
                case "CpuPower":
                    model.CurValue = CommLib.ShareData.CpuPower.DataValue == null ? "0" : CommLib.ShareData.CpuPower.DataValue;
                    model.CurUnit = CommLib.Unit_GongHao;
                    break;
                case "CpuVoltage":
                    model.CurValue = CommLib.ShareData.Voltage.DataValue == null ? "0" : CommLib.ShareData.Voltage.DataValue;
                    model.CurUnit = CommLib.Unit_DianYa;
                    break;
            }




        }


        /// <summary>
        /// 设置最后通用的数据
        /// </summary>
        public static void SetDefaultGIF_LastOptData()
        {
            try
            {
                // The outer check needs a saved path that exists on disk; otherwise the else
                // branch pushes the default GIF. Within it, DisplayType 0 and 1 are handled, and
                // any other value does nothing.
                if (!string.IsNullOrWhiteSpace(CommLib.LastOpt.SFile) && File.Exists(CommLib.LastOpt.SFile))
                {
                    //0：图片 or 1：视频
                    if (CommLib.LastOpt.DisplayType == 0)
                    {

                        if (!string.IsNullOrWhiteSpace(CommLib.LastOpt.SFile) && File.Exists(CommLib.LastOpt.SFile))
                        {
                            string sFileName = string.Empty;
                            var sFile = CommLib.LastOpt.SFile;
                            if (!string.IsNullOrWhiteSpace(sFile))
                            {
                                sFileName = Path.GetFileName(sFile);
                                // The push is followed by two 500 ms sleeps, one second in all, on
                                // the calling thread before the device is told to show the file by
                                // name.
                                CommFuns.PushFile(sFile);
                                System.Threading.Thread.Sleep(500);
                                System.Threading.Thread.Sleep(500);
                                //显示文件
                                ADBFileHelper.Set_ImageVideoOrDelete(0, sFileName);
                            }
                            else
                            {
                                LogHelper.Debug("TaskManager.下发数据：图片" + sFile + "不存在。");
                            }

                            // Only the first LastOpt.Model entry is used. Item1 is the display
                            // item number, sent to Set_BackgroundImage with Item2, Item3 and the
                            // file name, and mapped by GetDisplayItemByNum to the key passed to
                            // DisplayCurHardware before switching to the hardware page. A null
                            // Model throws into the catch.
                            if (CommLib.LastOpt.Model.Count > 0)
                            {
                                var lstModel = CommLib.LastOpt.Model;
                                LogHelper.Debug("PageHardware.下发数据:" + lstModel[0].ToString());
                                ADBFileHelper.Set_BackgroundImage(1, lstModel[0].Item1, lstModel[0].Item2, lstModel[0].Item3, sFileName);
                                string sitem = GetDisplayItemByNum(lstModel[0].Item1);
                                //显示所选项目
                                if (CommLib.DisplayCurHardware != null)
                                {
                                    CommLib.DisplayCurHardware(sitem);
                                }
                                PageHelper.SetCurPage(PageHelper.GetPageHardWare());
                            }
                        }
                    }
                    else if (CommLib.LastOpt.DisplayType == 1)
                    {
                        if (!string.IsNullOrWhiteSpace(CommLib.LastOpt.SFile) && File.Exists(CommLib.LastOpt.SFile))
                        {
                            string sFileName = string.Empty;
                            var sFile = CommLib.LastOpt.SFile;
                            if (!string.IsNullOrWhiteSpace(sFile))
                            {
                                sFileName = Path.GetFileName(sFile);
                                // Same push, one-second wait and show sequence as for DisplayType
                                // 0.
                                CommFuns.PushFile(sFile);
                                System.Threading.Thread.Sleep(500);
                                System.Threading.Thread.Sleep(500);
                                //显示文件
                                ADBFileHelper.Set_ImageVideoOrDelete(0, sFileName);
                            }
                            else
                            {
                                LogHelper.Debug("TaskManager.下发数据：图片" + sFile + "不存在。");
                            }
                            // When a time display was saved, a background task waits up to ten
                            // one-second polls for IsConnection. Once connected, it waits 2 s
                            // before each SetDateTime try. curTime is shared by both waits, so
                            // polls plus failed tries total at most ten. Example: connected after
                            // 3 polls leaves at most 7 tries.
                            if (CommLib.LastOpt.Time > 0)
                            {
                                // The timestamp is taken here, before the task starts, so the time
                                // sent to the device does not include the time spent waiting.
                                long mill = GetDateTimeForMilliseconds();
                                int waitMaxTime = 10;
                                int curTime = 0;
                                Task.Factory.StartNew(() =>
                                {
                                    while (true)
                                    {
                                        if (!CommLib.SystemSettingModel.IsConnection)
                                        {
                                            System.Threading.Thread.Sleep(1000);
                                            if ((++curTime) < waitMaxTime)
                                                continue;
                                            else
                                            {
                                                LogHelper.Debug("CommFuns.SetDefaultGIF_LastOptData:下发最后一次应用的时间超时,设备未连接.");
                                                return;
                                            }
                                        }
                                        System.Threading.Thread.Sleep(1000);
                                        System.Threading.Thread.Sleep(1000);
                                        if (ADBFileHelper.SetDateTime(mill))
                                            break;
                                        else if ((++curTime) >= waitMaxTime)
                                            return;
                                    }


                                    //显示文件
                                    ADBFileHelper.Set_ImageVideoOrDelete(0, sFileName);
                                    ADBFileHelper.DisplayDateTime(0);
                                    LogHelper.Debug("CommFuns.SetDefaultGIF_LastOptData:下发最后一次应用的时间完成.");
                                });
                            }
                            //显示所选项目
                            if (CommLib.DisplayCurImage != null)
                            {
                                // The second argument is 1 when a time display was saved and 0
                                // otherwise; then the media page is made current.
                                CommLib.DisplayCurImage(CommLib.LastOpt.SFile, CommLib.LastOpt.Time > 0 ? 1 : 0);
                            }
                            PageHelper.SetCurPage(PageHelper.GetPageVideoImage());
                        }
                    }
                }
                else
                {
                    //设置默认的GIF文件.
                    var sFile = CommLib.APP_Path + CommLib.DefaultGifFile;
                    // The default GIF is pushed and shown at once, with no wait between the two
                    // calls, unlike the restore paths above.
                    CommFuns.PushFile(sFile);
                    ADBFileHelper.Set_ImageVideoOrDelete(0, Path.GetFileName(sFile));
                }


            }
            catch (Exception ex)
            {
                LogHelper.Error("CommFuns.SetDefaultGIF_LastOptData:" + ex.Message, ex);
            }
        }

        public static string GetDisplayItemByNum(int num)
        {
            // Maps a display item number to a DisplayValue key: 1 gives "CpuWendu", 17 "CpuFszs",
            // 3 "CpuVoltage", 4 "CpuPower", and 2, 5 or any other number "CpuFuZai".
            string position = "CpuFuZai";
            switch (num)
            {
                case 1:
                    position = "CpuWendu";
                    break;
                case 17:
                    position = "CpuFszs";
                    break;
                case 3:
                    position = "CpuVoltage";
                    break;
                case 4:
                    position = "CpuPower";
                    break;
                case 5:
                    position = "CpuFuZai";
                    break;
                case 2://默认负载
                default:
                    break;
            }
            return position;
        }

        /// <summary>
        /// 改变屏幕亮度
        /// </summary>
        public static void SetScreenBrightness(double value = -1d)
        {
            try
            {
                // A negative argument means use the saved Brightness. The 0–100 value is scaled to
                // 0–255 by ×2.55, and Convert.ToInt32 rounds half to even: 100 gives 255, 50 gives
                // 127.5 and then 128.
                int i = 0;
                if (value < 0)
                {
                    //设置屏幕亮度 由0-255
                    i = Convert.ToInt32(CommLib.SystemSettingModel.Brightness * 2.55);
                }
                else
                {
                    i = Convert.ToInt32(value * 2.55);
                }
                // The adb call runs on a background task, so its exceptions are not caught by this
                // method's catch.
                Task.Factory.StartNew(() =>
                {
                    ADBHelper.SetScreenBrightness(i);
                });

            }
            catch (Exception ex)
            {
                LogHelper.Error("CommFuns.SetScreenBrightness:设置屏幕亮度出错:" + ex.Message, ex);
            }
        }

        public static void GetBaseBoardManufacturer()
        {
            List<string> lstManufactorers = new List<string>();
            // Reads Manufacturer from every Win32_BaseBoard instance through WMI, keeping
            // non-empty strings and disposing each object. There is no try/catch, so WMI errors
            // reach the caller.
            ManagementClass cimobject2 = new ManagementClass("Win32_BaseBoard");
            ManagementObjectCollection moc2 = cimobject2.GetInstances();
            foreach (ManagementObject mo in moc2)
            {
                if (mo["Manufacturer"] != null && mo["Manufacturer"].ToString() != string.Empty)
                {
                    lstManufactorers.Add(mo["Manufacturer"].ToString());
                }
                mo.Dispose();
            }
            moc2.Dispose();
            cimobject2.Dispose();
            // The match is case-insensitive because each name is upper-cased first. Any board
            // whose manufacturer contains the token selects the first BaseBoardType; everything
            // else, including no WMI results, selects Other.
            if (!string.IsNullOrEmpty(lstManufactorers.FirstOrDefault(k => k.ToUpper().Contains("ASUSTEK"))))
            {
                CommLib.BaseBoardType = BaseBoardType.ASUSTeK;
            }
            else
            {
                CommLib.BaseBoardType = BaseBoardType.Other;
            }

        }


        /// <summary>
        /// 设置灭屏
        /// </summary>
        public static void CloseScreen(string sFlag)
        {
            try
            {
                // The flag goes to the device through the same show-file command as a media name.
                // Only the log text depends on whether it equals CommLib.CloseScreen.
                ADBFileHelper.Set_ImageVideoOrDelete(0, sFlag);
                if (sFlag == CommLib.CloseScreen)
                {
                    LogHelper.Info("关机时间：" + DateTime.Now.ToString());
                }
                else
                {
                    LogHelper.Info("退出PC时间,不灭屏：" + DateTime.Now.ToString());
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }

        /// <summary>
        /// 获取当前系统音量值
        /// </summary>
        public static double Get_SystemVolume()
        {
            // Returns whatever SystemVolumeHelper reports for the master volume, with no scaling
            // or error handling here.
            return SystemVolumeHelper.GetMasterVolume();
        }



       
    }
}
