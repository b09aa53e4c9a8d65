/*
 * Runs the adb.exe bundled under the application's Assets\ADB folder to manage one attached
 * terminal. Every operation builds an argument string and passes it to SendAdbCmd, which starts a
 * hidden process and returns its standard output as text, and callers judge success by searching
 * that text, or by adb's exit code where adb prints nothing on success. ConnectDevice must succeed
 * first: it stores the device serial in the shared static ConnectDeviceID and sets up port
 * forwarding, and the other commands then target that serial with -s. RunCmd starts the adb server
 * at most once, when the device list comes back empty.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace MiteRex.Base
{
    public class ADBHelper
    {
        //本机的端口号
        private static int ServerPort = Convert.ToInt32(XmlHelper.GetServerPort());
        //手机的端口号
        private static int ClientPort = Convert.ToInt32(XmlHelper.GetClientPort());
        /// <summary>
        /// Stays null until ConnectDevice matches a device, and every -s command is built by
        /// concatenating it, so ConnectDevice has to succeed before those calls.
        /// </summary>
        private static string ConnectDeviceID = null;
        private static List<string> PushFile_Lists = new List<string>();
        /// <summary>
        /// Set by RunCmd, so ConnectDevice starts the server at most once per run of the
        /// application.
        /// </summary>
        static bool runed = false;

        /// <summary>
        /// adb's exit code from the last SendAdbCmd on this thread, 0 when the command succeeded.
        /// </summary>
        [ThreadStatic]
        private static int AdbExitCode;

        /// <summary>
        /// 隐藏启动ADB
        /// </summary>
        public static string SendAdbCmd(string cmd)
        {
            LogHelper.Fatal("devdebug SendAdbCmd");
            string ret = "";
            // The path is resolved against the folder of the running executable, so the Assets\ADB
            // folder must sit next to it.
            string adbpath = Application.StartupPath + "\\Assets\\ADB\\adb.exe";
            Process p = new Process();
            p.StartInfo.FileName = adbpath;
            p.StartInfo.Arguments = cmd;
            // UseShellExecute has to be false, or standard output cannot be redirected.
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = false;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            // All output is read before WaitForExit; waiting first could block both sides when the
            // pipe buffer fills. Standard error is not redirected, so error messages never reach
            // the returned text.
            var sROut = p.StandardOutput.ReadToEnd();
            if (sROut != null)
            {
                ret = sROut;
            }
            p.WaitForExit();
            AdbExitCode = p.ExitCode;
            p.Close();
            p.Dispose();
            return ret;
        }

        /// <summary>
        /// 开启ADB服务
        /// </summary>
        public static string RunCmd()
        {
            // The flag is set before the process starts, so later ConnectDevice calls with empty
            // output do not launch a second server.
            runed = true;
            string adbpath = Application.StartupPath + "\\Assets\\ADB\\adb.exe";
            //开启ADB服务
            Process runAdb = new Process();
            runAdb.StartInfo.FileName = adbpath;
            // The server runs in the foreground of this started process, which is neither waited
            // on nor disposed; the method returns at once with an empty string.
            runAdb.StartInfo.Arguments = "nodaemon server";
            runAdb.StartInfo.UseShellExecute = false;
            runAdb.StartInfo.RedirectStandardInput = true;
            runAdb.StartInfo.RedirectStandardOutput = true;
            runAdb.StartInfo.RedirectStandardError = false;
            runAdb.StartInfo.CreateNoWindow = true;
            runAdb.Start();
            return "";
        }

        /// <summary>
        /// 连接到设备
        /// </summary>
        public static bool ConnectDevice()
        {
            bool ret = false;
            string devices = SendAdbCmd("devices");
            // Empty output from "devices" is taken to mean no server is running. This call still
            // parses that same empty text, so a device can only be found on a later call.
            if(string.IsNullOrWhiteSpace(devices) && !runed)
            {
                RunCmd();
            }
            // The header is removed and line breaks and tabs become spaces, so "List of devices
            // attached\r\nABC\tdevice\r\n" yields the tokens "ABC" and "device". Only tokens
            // starting with the fixed prefix count; if several match, the last one stays stored.
            foreach (string it in devices.Replace("List of devices attached", "").Replace("\r\n", " ").Replace("\t", " ").Trim().Split(' '))
            {
                if (it.StartsWith("HRBDFUN"))
                {
                    ConnectDeviceID = it;
                    // Forwards the host's ServerPort to ClientPort on the device, so a local TCP
                    // connection reaches the terminal. The result is not checked, and ret becomes
                    // true anyway.
                    SendAdbCmd("-s " + ConnectDeviceID + " forward tcp:" + ServerPort + " tcp:" + ClientPort);

                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 下发数据资产
        /// </summary>
        public static void PushFile(string filePath, string fileName)
        {
            // The push runs on a task, but Wait blocks the caller until it ends, so the call is
            // effectively synchronous; an exception inside it comes back from Wait wrapped in an
            // AggregateException.
            Task task = Task.Factory.StartNew(() =>
            {
                LogHelper.Info("Devdebug 开始下发文件(" + fileName + ")");
                // Both paths are quoted so spaces survive, and the file lands in the root of the
                // device's shared storage under fileName.
                string cmd = "-s " + ConnectDeviceID + " push \"" + filePath + "\" \"/storage/emulated/0/" + fileName + "\"";
                string text = SendAdbCmd(cmd);
                LogHelper.Info("Devdebug cmd=" + cmd + ",text=" + text);
                // adb's summary line contains "pushed" on success, matched case-insensitively.
                // Both outcomes are only logged, and the caller gets no result.
                if (!string.IsNullOrWhiteSpace(text) && text.ToLower().Contains("pushed"))
                {
                    LogHelper.Info("Devdebug 下发文件(" + fileName + ")成功");
                }
                LogHelper.Info("Devdebug 下发文件(" + fileName + ")完成");
            });
            task.Wait();
        }

        /// <summary>
        /// 下发升级包
        /// </summary>
        public static bool PushUpdate(string filePath)
        {
            // -r replaces an installed app and keeps its data, and -d allows a lower version code.
            // The method returns true only when "Success" appears in the output.
            string cmd = "-s " + ConnectDeviceID + " install -r -d \"" + filePath + "\"";
            string ret = SendAdbCmd(cmd);
            LogHelper.Debug("cmd=" + cmd + ",text=" + ret);
            if (ret.Contains("Success"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 下发OTA包
        /// </summary>
        public static bool PushOTA(string filePath)
        {
            // Every package goes to the same update.zip path, replacing the previous one. The
            // output is not inspected: the method returns whether adb exited with 0.
            string cmd = "-s " + ConnectDeviceID + " push \"" + filePath + "\"" + " \"/storage/emulated/0/ota_package/update.zip\"";
            LogHelper.Debug("cmd=" + cmd);
            SendAdbCmd(cmd);
            return AdbExitCode == 0;
        }

        public static bool UnLoad()
        {
            string cmd = "-s " + ConnectDeviceID + " uninstall com.bririvik.funcpuapplication";
            string ret = SendAdbCmd(cmd);
            if (ret.Contains("Success"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置终端重启
        /// </summary>
        public static bool ReBootDevice()
        {
            string cmd = "-s " + ConnectDeviceID + " reboot";
            SendAdbCmd(cmd);
            if (AdbExitCode == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检测并发送文件
        /// </summary>
        /// <param name="filePath"></param>
        public static void CheckHaveFile(string filePath)
        {
            try
            {
                // The name is the text after the last '/', for example "C:/pkg/a.bin" gives
                // "a.bin". Exceptions, including those rethrown by PushFile, are logged and not
                // passed on.
                string[] s = filePath.Split('/');
                string fileName = s[s.Length - 1];
                PushFile(filePath, fileName);
            }
            catch (Exception e)
            {
                LogHelper.Error(e.Message);
            }
        }

        /// <summary>
        /// 设置终端亮度
        /// </summary>
        /// <param name="value">亮度0~255</param>
        public static void SetScreenBrightness(int value)
        {
            try
            {
                // The value is passed to the device settings as given, with no check against the 0
                // to 255 range.
                SendAdbCmd(string.Format("-s {0} shell settings put system screen_brightness {1}", ConnectDeviceID, value));
            }
            catch (Exception e)
            {
                LogHelper.Error(e.Message);
            }
        }

        /// <summary>
        /// 获取屏幕状态
        /// </summary>
        public static bool GetScreenState()
        {
            // The whole string goes to adb shell, so the pipe and grep run on the device. The
            // method returns true only when the reported state is 2.
            string cmd = "-s " + ConnectDeviceID + " shell dumpsys window policy | grep screenState";
            string ret = SendAdbCmd(cmd);
            if (ret.Contains("screenState=2"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置屏幕状态
        /// </summary>
        public static void SetScreenState()
        {
            // Key code 26 is the Android power key, so each call toggles the screen between on and
            // off.
            string cmd = "-s " + ConnectDeviceID + " shell input keyevent 26";
            SendAdbCmd(cmd);
        }
        /// <summary>
        /// 设置点击屏幕使能开启
        /// </summary>
        public static void SetScreenEnabled()
        {
            // Sends a broadcast with a custom action for the device side to handle; the output is
            // discarded.
            string cmd = "-s " + ConnectDeviceID + " shell am broadcast -a mmi.turn.on.screen";
            SendAdbCmd(cmd);
        }

        /// <summary>
        /// 设置点击屏幕使能关闭
        /// </summary>
        public static void SetScreenDisEnabled()
        {
            string cmd = "-s " + ConnectDeviceID + " shell am broadcast -a mmi.turn.off.screen";
            SendAdbCmd(cmd);
        }

        public static string Get_OTAVersion()
        {
            try
            {
                string OTAVersion = string.Empty;
                SendAdbCmd("-s " + ConnectDeviceID + " shell filteroff");
                string Version = SendAdbCmd("-s " + ConnectDeviceID + " shell getprop | grep 'ro.custom.build.version'");
                // Keeps the text after the last underscore and strips "]" and line breaks, so
                // "[ro.custom.build.version]: [X_V1.2]" gives "V1.2". Empty output gives an empty
                // string, and an exception gives "0".
                string[] strs = Version.Split('_');
                OTAVersion = strs[strs.Length - 1].Replace("]", "").Replace("\r", "").Replace("\n", "").Trim();
                return OTAVersion;
            }
            catch (Exception e)
            {
                LogHelper.Error("获取固件版本出错:" + e.Message, e);
                return "0";
            }
        }

        /// <summary>
        /// 获取终端APK版本
        /// </summary>
        /// <returns></returns>
        public static string Get_TerminalVersion()
        {
            try
            {
                string fwVersion = "0";
                // The trimmed output is split on spaces and the first token starting with
                // versionCode is taken, so "versionCode=37 minSdk=21" gives "37". Without a match
                // the result stays "0".
                string info = SendAdbCmd("-s " + ConnectDeviceID + " shell dumpsys package com.hr.cpuinfoshow android | grep versionCode").TrimStart().TrimEnd().Split(' ').FirstOrDefault(s => s.ToLower().StartsWith("versioncode"));
                if (info != null)
                {
                    fwVersion = info.Split('=')[1];
                }
                return fwVersion;
            }
            catch (Exception e)
            {
                LogHelper.Error("获取APK版本出错:" + e.Message, e);
                return "0";
            }
        }

        public static void DeviceHome()
        {
            // Key code 3 is the Android Home key.
            SendAdbCmd("-s " + ConnectDeviceID + " shell input keyevent 3");
        }
    }
}
