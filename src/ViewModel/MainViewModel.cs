/*
 * Supplies the main window's close and minimize commands and four bindable text properties. Both
 * commands take the MainForm itself as their parameter, so the view must pass it as the command
 * parameter. Closing either hides the window to the tray or shuts the application down, depending
 * on CommLib.SystemSettingModel.IsMinOrClose, and uses the static tray icon created by MainForm's
 * constructor.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MiteRex.Base;
using MiteRex.CommLibs;
using MiteRex.UI;

namespace MiteRex.ViewModel
{
    public class MainViewModel : ViewModelBase
    {

        #region ICommand TaskEall Commands

        public ICommand CloseCommand { get; set; }
        public ICommand MinCommand { get; set; }

        #endregion

        #region Construct
        public MainViewModel()
        {
            // The second argument is RelayCommand's keepTargetAlive, so the command holds only a
            // weak reference to this view model's methods.
            CloseCommand = new RelayCommand<MainForm>(CloseWindow, false);
            MinCommand = new RelayCommand<MainForm>(MinWindow, false);
        }
        #endregion

        #region event fun
        public void CloseWindow(MainForm mf)
        {
            try
            {

                // When the setting is on, close means hide: the window is minimized, removed from
                // the taskbar and left reachable through the tray icon, whose double-click
                // restores it.
                if (CommLib.SystemSettingModel.IsMinOrClose)
                {
                    mf.ShowInTaskbar = true;
                    mf.WindowState = WindowState.Minimized;
                    mf.ShowInTaskbar = false;
                    MainForm.notifyIcon1.Visible = true;
                    MainForm.notifyIcon1.ShowBalloonTip(0,
                         CommFuns.GetCurLanguage("Txt_信息提示"),
                        CommFuns.GetCurLanguage("Txt_程序将在后台运行"), System.Windows.Forms.ToolTipIcon.Info);
                }
                else
                {
                    // Otherwise it runs the same exit sequence as MainForm.CloseThis. Any
                    // exception, for instance when the tray icon was never created, is logged
                    // instead of thrown.
                    App.StopSend21 = true;
                    CommFuns.CloseScreen(CommLib.CloseScreen);
                    MainForm.notifyIcon1.Visible = false;

                    Thread.Sleep(500);
                    Thread.Sleep(500);

                    CommFuns.Application_Exit();

                    Environment.Exit(-1);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("关闭主窗体发生错误MainViewModel159：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="mf"></param>
        public void MinWindow(MainForm mf)
        {
            // Unlike closing to the tray, a plain minimize keeps the window in the taskbar and
            // leaves the tray icon as it is.
            mf.ShowInTaskbar = true;
            mf.WindowState = WindowState.Minimized;
            mf.ShowInTaskbar = true;
        }
        #endregion

        #region Property


        private string connectionState;
        public string ConnectionState
        {
            get { return connectionState; }
            set
            {
                connectionState = value;
                // Each setter raises PropertyChanged with a literal name that must match the
                // property name for bindings to refresh; it is raised even when the value is
                // unchanged.
                RaisePropertyChanged("ConnectionState");
            }
        }

        private string btnHardWareTitle;
        public string BtnHardWareTitle
        {
            get { return btnHardWareTitle; }
            set
            {
                btnHardWareTitle = value;
                RaisePropertyChanged("BtnHardWareTitle");
            }
        }

        private string btnImageVideoTitle;
        public string BtnImageVideoTitle
        {
            get { return btnImageVideoTitle; }
            set
            {
                btnImageVideoTitle = value;
                RaisePropertyChanged("BtnImageVideoTitle");
            }
        }
        private string btnSettingTitle;
        public string BtnSettingTitle
        {
            get { return btnSettingTitle; }
            set
            {
                btnSettingTitle = value;
                RaisePropertyChanged("BtnSettingTitle");
            }
        }


        #endregion
    }
}
