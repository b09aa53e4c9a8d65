/*
 * Runs two background polling loops that start as soon as a TaskManager is constructed. One
 * watches the device connection and replays the startup sequence after each connect; the other
 * refreshes the shared hardware readings and raises a CPU temperature warning once per excursion.
 * Each loop sleeps 1 second per pass and 2 seconds after an exception, and stops only after its
 * stop flag is set through StopAllThread. Connection state comes in through
 * CommLib.SystemSettingModel.IsConnection, which ADBFileHelper.sendOperationData may clear, and
 * goes out as the main view model's ConnectionState text.
 */
using MiteRex.Base;
using MiteRex.ViewModel;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MiteRex.CommLibs
{
    public class TaskManager
    {
        private static TaskManager _default;
        private Thread thread_CheckConnection;

        private Thread thread_GetHardWareInfo;

        /// <summary>
        /// Created lazily on first access; since every constructor call starts its own pair of
        /// threads, building instances directly as well starts extra loops.
        /// </summary>
        public static TaskManager Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new TaskManager();
                }

                return _default;
            }
        }

        /// <summary>
        /// Checked at the top of each pass, so a stop takes effect only after the current sleep of
        /// up to 2 seconds.
        /// </summary>
        public bool CheckConnectionStop { get; set; }
        public bool GetHardwareInfoStop { get; set; }

        /// <summary>
        /// True while the device probe should run; cleared by a successful probe and set again once
        /// IsConnection reads false.
        /// </summary>
        private bool runCheck = true;

        /// <summary>
        /// 本次温度过高已提醒,温度回落后再次提醒
        /// </summary>
        private bool wenDuWarned = false;

        /// <summary>
        /// Both threads are background threads, so they do not keep the process alive on exit.
        /// </summary>
        public TaskManager()
        {
            thread_CheckConnection = new Thread(new ThreadStart(CheckSheBei));
            thread_CheckConnection.IsBackground = true;
            thread_CheckConnection.Start();

            thread_GetHardWareInfo = new Thread(new ThreadStart(GetHardWareInfo));
            thread_GetHardWareInfo.IsBackground = true;
            thread_GetHardWareInfo.Start();
        }

        /// <summary>
        /// 停止所有线程任务
        /// </summary>
        public void StopAllThread()
        {
            CheckConnectionStop = true;
            GetHardwareInfoStop = true;
        }


        /// <summary>
        /// 探测设备线程的方法体
        /// </summary>

        private void CheckSheBei()
        {
            while (!CheckConnectionStop)
            {
                // While App.StopSend21 is set the loop idles without probing or updating the
                // status text.
                if (App.StopSend21)
                {
                    Thread.Sleep(1000);
                    continue;
                }

                try
                {
                    bool iscConnected = false;
                    if (runCheck)
                    {
                        iscConnected = CommFuns.CheckSheBei();
                        if (iscConnected)
                        {
                            runCheck = false;
                        }
                    }

                    // The probe result is overwritten by the shared flag, so the status text and
                    // the startup sequence follow IsConnection, not the value CommFuns.CheckSheBei
                    // returned.
                    iscConnected = CommLib.SystemSettingModel.IsConnection;
                    if (!iscConnected)
                    {
                        runCheck = true;
                        CommLib.DefaultGifFileSended = false;
                    }
                    //显示连接状态
                    if (iscConnected && !CommLib.DefaultGifFileSended)
                    {
                        CommFuns.SetDefaultGIF_LastOptData();
                        CommFuns.SetScreenBrightness();
                        ADBHelper.SetScreenEnabled();
                        App.UpdateAPKAndOTA();

                        // The version query runs on the thread pool, so this loop does not wait
                        // for it.
                        Task.Run(() =>
                        {
                            App.GetVersion();
                        });
                        CommLib.DefaultGifFileSended = true;
                    }

                    ViewModelLocator.Default.Main.ConnectionState = iscConnected ? CommFuns.GetCurLanguage("Txt_Status_已连接") : CommFuns.GetCurLanguage("Txt_Status_未连接");

                    Thread.Sleep(1000);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("TaskManager.CheckSheBei() 检查设备连接 debug " + ex.Message, ex);
                    Thread.Sleep(2000);
                }
            }
        }



        /// <summary>
        /// 获取硬件数据线程的方法体
        /// </summary>

        private void GetHardWareInfo()
        {
            while (!GetHardwareInfoStop)
            {
                try
                {
                    GetCPUTemp.GetShareData(CommLib.ShareData);
                    // int.Parse throws on a non-integer reading, and the catch then logs and waits
                    // 2 seconds. With threshold 80, readings of 82 and 85 show one message, 75
                    // resets the flag, and a later 81 shows it again; with the hint switched off
                    // the flag is reset on every pass.
                    if (CommLib.SystemSettingModel.WenDuHint && int.Parse(CommLib.ShareData.CpuHxWenDu.DataValue) >= CommLib.SystemSettingModel.WenDuThreshold)
                    {
                        string message = $"{CommFuns.GetCurLanguage("Txt_Cpu温度过高")} {CommLib.ShareData.CpuHxWenDu.DataValue}{CommLib.ShareData.CpuHxWenDu.DataUnit}";
                        if (!wenDuWarned)
                            CommFuns.ShowMessageBox(CommFuns.GetCurLanguage("Txt_信息提示"), message);
                        wenDuWarned = true;
                    }
                    else
                    {
                        wenDuWarned = false;
                    }


                    Thread.Sleep(1000);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("TaskManager.GetHardWareInfo() 获取硬件数据 debug " + ex.Message, ex);
                    Thread.Sleep(2000);
                }
            }
        }
    }
}
