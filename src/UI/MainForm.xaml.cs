/*
 * Code-behind for the main window: it hosts pages in the ChildControl frame, switches among the
 * hardware, image/video and settings pages through three radio buttons, and manages a system-tray
 * icon. The constructor builds the button list, tray icon, menu and icon. The Loaded handler then
 * fills in the tray text, the exit menu entry and the first page, so the tray setup relies on the
 * constructor having run without error. notifyIcon1 and contextMenu are static so MainViewModel
 * can reach the tray icon when hiding or closing. Shutdown, whether from the tray menu or a
 * session end, first raises App.StopSend21 and calls CommFuns.CloseScreen.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;
using System.Drawing;
using MiteRex.Base;
using MiteRex.CommLibs;
using MiteRex.Pages;

using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;

namespace MiteRex.UI
{
    /// <summary>
    /// MainForm.xaml 的交互逻辑
    /// </summary>

    public partial class MainForm : System.Windows.Window
    {
        /// <summary>
        /// Holds the three navigation buttons; SetRadioButtonChecked walks it to leave only the
        /// matching one checked.
        /// </summary>
        List<System.Windows.Controls.RadioButton> buttonList;
        public static NotifyIcon notifyIcon1 = null;
        public static ContextMenuStrip contextMenu = null;
        private Icon ico;
        public MainForm()
        {
            try
            {
                InitializeComponent();
                // Handing the frame to PageHelper lets code outside this window change the
                // displayed page; ChildControl_ContentRendered then resyncs the buttons.
                PageHelper.MainFrame = ChildControl;

                System.Windows.Application.Current.SessionEnding += Current_SessionEnding;

                this.Loaded += new RoutedEventHandler(MainForm_Loaded);
                buttonList = new List<System.Windows.Controls.RadioButton>() { btnYingJianJJ, btnTuPianSP, btnSetting };

                notifyIcon1 = new NotifyIcon();
                notifyIcon1.MouseDoubleClick += NotifyIcon1_MouseDoubleClick;
                // The tray icon stays hidden until the window is sent to the background; it gets
                // its text, icon and menu in MainForm_Loaded.
                notifyIcon1.Visible = false;
                contextMenu = new ContextMenuStrip();


                var path = CommLib.APP_Path + "/favicon.ico";
                // The Icon constructor throws if the file is missing or unreadable; the catch
                // below logs that, and ico then stays null.
                ico = new Icon(path);
            }
            catch (Exception ex)
            {
                LogHelper.Error("启动主窗体报错:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// On Windows logoff or shutdown, raises App.StopSend21 and closes the screen, the same
        /// first steps as CloseThis but without the explicit process exit.
        /// </summary>
        private void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            App.StopSend21 = true;
            CommFuns.CloseScreen(CommLib.CloseScreen);
        }

        /// <summary>
        /// Checks the button whose Name equals obj's and unchecks the rest; obj must not be null,
        /// so callers must pass a RadioButton sender.
        /// </summary>
        void SetRadioButtonChecked(System.Windows.Controls.RadioButton obj)
        {
            foreach (var item in buttonList)
            {
                if (obj.Name == item.Name)
                {
                    item.IsChecked = true;
                }
                else
                {
                    item.IsChecked = false;
                }
            }
        }

        void MainForm_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //界面默认初始图片
                PageHelper.GetPageVideoImage();


                //第一次加载页面
                var pageHardWare = PageHelper.GetPageHardWare();
                ChildControl.Content = pageHardWare;

                //默认选中
                btnYingJianJJ.IsChecked = true;

                // The menu is empty after the constructor, so the entry added here is Items[0],
                // which the next line wires to CloseThis.
                contextMenu.Items.Add(CommFuns.GetCurLanguage("Txt_退出"));
                contextMenu.Items[0].Click += new System.EventHandler(this.CloseThis);

                notifyIcon1.Text = CommFuns.GetCurLanguage("Txt_航嘉");
                notifyIcon1.Icon = ico;
                notifyIcon1.Visible = false;
                notifyIcon1.ContextMenuStrip = contextMenu;

                //如果是开机自动启动
                if (App.Autostart)
                {
                    // When launched at system startup the window starts minimized and off the
                    // taskbar, leaving only the tray icon and a balloon tip; HideThis does the
                    // same steps.
                    WindowState = WindowState.Minimized;
                    this.ShowInTaskbar = false;
                    notifyIcon1.Visible = true;
                    notifyIcon1.ShowBalloonTip(0, CommFuns.GetCurLanguage("Txt_信息提示"), CommFuns.GetCurLanguage("Txt_程序将在后台运行"), System.Windows.Forms.ToolTipIcon.Info);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("启动系统报错.MainForm_Loaded:" + ex.Message, ex);
            }
        }


        void NotifyIcon1_DoubleClick(object sender, EventArgs e)
        {
        }

        void HideThis()
        {
            WindowState = WindowState.Minimized;
            this.ShowInTaskbar = false;
            notifyIcon1.Visible = true;
            notifyIcon1.ShowBalloonTip(0, CommFuns.GetCurLanguage("Txt_信息提示"), CommFuns.GetCurLanguage("Txt_程序将在后台运行"), System.Windows.Forms.ToolTipIcon.Info);
        }


        void ShowThis(object sender, EventArgs e)
        {
            this.Activate();
            this.WindowState = WindowState.Normal;
            this.ShowInTaskbar = true;
        }


        void NotifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking the tray icon restores the window; ShowThis ignores its arguments,
            // so null is passed for both.
            ShowThis(null, null);
        }

        void CloseThis(object sender, EventArgs e)
        {

            App.StopSend21 = true;

            CommFuns.CloseScreen(CommLib.CloseScreen);


            notifyIcon1.Visible = false;

            // The two half-second pauses wait about one second in total between closing the screen
            // and shutting the application down. Environment.Exit then ends the process with code
            // -1 even if other foreground threads are still running.
            Thread.Sleep(500);
            Thread.Sleep(500);

            CommFuns.Application_Exit();

            Environment.Exit(-1);
        }


        private void btnMin_MouseUp(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnMax_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // From any state other than Maximized, including Minimized, the window is maximized;
            // only a maximized window goes back to Normal.
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
            else
            {
                WindowState = WindowState.Maximized;
            }
        }

        private void btnYingJianJJ_Click(object sender, RoutedEventArgs e)
        {
            var pageHardWare = PageHelper.GetPageHardWare();
            ChildControl.Content = pageHardWare;

            SetRadioButtonChecked(sender as System.Windows.Controls.RadioButton);
        }

        private void btnTuPianSP_Click(object sender, RoutedEventArgs e)
        {
            var pageVideoImage = PageHelper.GetPageVideoImage();
            ChildControl.Content = pageVideoImage;

            SetRadioButtonChecked(sender as System.Windows.Controls.RadioButton);
        }
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            var pageSetting = PageHelper.GetPageSetting();
            ChildControl.Content = pageSetting;

            SetRadioButtonChecked(sender as System.Windows.Controls.RadioButton);
        }


        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException when the left button is no longer
                // down; the exception is swallowed so such a click simply does nothing.
                this.DragMove();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs after every frame navigation, however the content was set, and checks the button
        /// matching the page type. Any other content, including null, falls back to the hardware
        /// button.
        /// </summary>
        private void ChildControl_ContentRendered(object sender, EventArgs e)
        {
            btnYingJianJJ.IsChecked = false;
            btnTuPianSP.IsChecked = false;
            btnSetting.IsChecked = false;

            if (ChildControl.Content is PageHardWare)
            {
                btnYingJianJJ.IsChecked = true;
            }
            else if (ChildControl.Content is PageVideoImage)
            {
                btnTuPianSP.IsChecked = true;
            }
            else if (ChildControl.Content is PageSetting)
            {
                btnSetting.IsChecked = true;
            }
            else
            {
                btnYingJianJJ.IsChecked = true;
            }
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
