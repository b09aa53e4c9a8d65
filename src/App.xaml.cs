using MiteRex.Base;
using MiteRex.CommLibs;
using MiteRex.UI;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MiteRex
{
    /// <summary>
    /// 程序入口：读取配置，打开硬件监控和设备检测，显示主窗体
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 开机自启时命令行带的参数
        /// </summary>
        public static readonly string _autostart = "_autostart";

        /// <summary>
        /// 是否为开机自启
        /// </summary>
        public static bool Autostart = false;

        /// <summary>
        /// 停止下发硬件数据(0x15)
        /// </summary>
        public static bool StopSend21 = false;

        /// <summary>
        /// 终端驱动APK版本
        /// </summary>
        public static string FanVersion = "0";

        /// <summary>
        /// 终端OTA版本
        /// </summary>
        public static string OtaVersion = "0";

        private static Window loadingWindow;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));
            CommFuns.GetConfigData();
            CommFuns.GetLastOptData();
            Autostart = e.Args.Contains(_autostart);
            CommFuns.SetAutoRun(CommLib.SystemSettingModel.IsPowerBoot);
            CommFuns.Set_SystemLanguage(CommLib.SystemSettingModel.Language);
            GetCPUTemp.GetCpuOpen();
            // 退出时关闭硬件监控（关闭按钮和托盘菜单用Environment.Exit退出）
            AppDomain.CurrentDomain.ProcessExit += (s, a) => GetCPUTemp.GetCpuClose();
            CommLib.TaskManager = TaskManager.Default;
            MainWindow = new MainForm();
            MainWindow.Show();
        }

        /// <summary>
        /// 读取终端的驱动和OTA版本
        /// </summary>
        public static void GetVersion()
        {
            FanVersion = ADBHelper.Get_TerminalVersion();
            OtaVersion = ADBHelper.Get_OTAVersion();
            CommLib.SystemSettingModel.SoftWareVersion = CommFuns.Get_PCVersion();
            CommLib.SystemSettingModel.TerminalVersion = FanVersion;
            CommLib.SystemSettingModel.GuJianVersion = OtaVersion;
        }

        /// <summary>
        /// 把下载好的驱动APK和OTA包升级到终端，交出后删除
        /// </summary>
        public static void UpdateAPKAndOTA()
        {
            string folder = Path.Combine(System.Windows.Forms.Application.StartupPath, "DownLoadFiles");
            string apk = Path.Combine(folder, "FanManager.apk");
            string ota = Path.Combine(folder, "update.zip");
            if (File.Exists(apk))
            {
                string version = ADBHelper.Get_TerminalVersion();
                Current.Dispatcher.Invoke(() => CommFuns.UpdateFanVersion(version));
                File.Delete(apk);
            }
            if (File.Exists(ota))
            {
                string version = new string(ADBHelper.Get_OTAVersion().Where(char.IsDigit).ToArray());
                Current.Dispatcher.Invoke(() => CommFuns.UpdateOTAVersion(version));
                File.Delete(ota);
            }
        }

        /// <summary>
        /// 显示或关闭等待窗口
        /// </summary>
        public static void DisplayLoadingImg(string title, string text, bool show)
        {
            loadingWindow?.Close();
            loadingWindow = null;
            if (!show)
                return;
            loadingWindow = new Window
            {
                Title = title,
                Content = new TextBlock { Text = text, Margin = new Thickness(20) },
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Topmost = true,
                ShowInTaskbar = false
            };
            loadingWindow.Show();
        }
    }
}
