using System;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Resources;

namespace MiteRex.Base
{
    /// <summary>
    /// 系统操作
    /// 方法：SetAutoRun(bool isAutoRun)实现开机启动
    /// </summary>
    public class SystemOperate
    {
        string strExe = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName;
        static string systemStartPath
        {
            get
            {
                //获取系统启动目录
                return Environment.GetFolderPath(
                    Environment.SpecialFolder.Startup);
            }
        }

        static string appAllPath
        {
            get
            {
                //获取应用程序当前路径
                return Process.GetCurrentProcess().MainModule.FileName;
            }
        }



        string desktopPath
        {
            get
            {
                //获取桌面目录
                return Environment.GetFolderPath(
                    Environment.SpecialFolder.DesktopDirectory);
            }
        }

        /// <summary>
        /// 设置开机启动
        /// </summary>
        /// <param name="isAutoRun"></param>
        public static void SetAutoRun(bool isAutoRun)
        {
            try
            {
                if (isAutoRun)
                {
                    if (!SetMeStart(true))
                        throw new Exception("设置开机启动失败");
                }
                else
                {
                    if (!SetMeStart(false))
                        throw new Exception("取消开机启动失败");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("Error:PageSZViewModel-284:" + ex.Message);
                throw new Exception(ex.ToString());
            }

        }
        public static bool SetMeStart(bool onOff)// 设置开机自动启动
        {
            string strName = Process.GetCurrentProcess().MainModule.ModuleName; // 获取本启执行程序名 
            string strPath = Process.GetCurrentProcess().MainModule.FileName;   //获取本启执行程序路径
            return SetAutoStart(onOff, strName, strPath);
        }
        /// <param name="onOff">开启 or 关闭</param>
        /// <param name="appName">本程序名称</param>
        /// <param name="appPath">本程序路劲</param>
        /// <returns>成功 or 失败</returns>


        public static bool SetAutoStart(bool onOff, string appName, string appPath)
        {
            bool result = true;
            if (!IsExistKey(appName) & onOff)
            {
                result= SelfRunning(onOff, appName, appPath);
            }
            else if (IsExistKey(appName) && !onOff)
            {
                result = SelfRunning(onOff, appName, appPath);
            }
            return result;
        }
        /// <summary>
        /// 检测注册表是否存在相关键
        /// </summary>
        /// <param name="keyName">键名</param>
        /// <returns>存在返回true</returns>
        private static bool IsExistKey(string keyName)
        {
            try
            {
                RegistryKey local = Registry.LocalMachine;
                RegistryKey runs = local.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                if (runs == null)
                {
                    RegistryKey key1 = local.CreateSubKey("SOFTWARE");
                    RegistryKey key2 = key1.CreateSubKey("Microsoft");
                    RegistryKey key3 = key2.CreateSubKey("Windows");
                    RegistryKey key4 = key3.CreateSubKey("CurrentVersion");
                    RegistryKey key5 = key4.CreateSubKey("Run");
                    runs = key5;
                }
                string[] runsName = runs.GetValueNames();
                runs.Close();
                foreach (string strName in runsName)
                {
                    if (strName.ToUpper() == keyName.ToUpper())
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 设置/取消开机启动
        /// </summary>
        /// <param name="isStart">需要：true,取消：false</param>
        /// <param name="exeName">键名</param>
        /// <param name="path">文件路径</param>
        /// <returns>成功：true；失败：false</returns>
        private static bool SelfRunning(bool isStart, string exeName, string path)
        {
            try
            {
                RegistryKey local = Registry.LocalMachine;
                RegistryKey key = local.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                if (key == null)
                {
                    key = local.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                }
                if (isStart)
                {
                    key.SetValue(exeName, path);
                    key.Close();
                }
                else
                {
                    string[] keyNames = key.GetValueNames();
                    foreach (string keyName in keyNames)
                    {
                        if (keyName.ToUpper() == exeName.ToUpper())
                        {
                            key.DeleteValue(exeName);
                            key.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("SystemOperate.SelfRunning:" + ex.Message, ex);
                return false;
            }
            return true;
        }
    }
}
