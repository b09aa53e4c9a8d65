/*
 * Holds process-wide static state: display callbacks, unit and file-type constants, default image
 * sizes, limits, language resource paths, the shared settings model whose IsConnection flag gates
 * most device sends in ADBFileHelper, the shared sensor data and the TaskManager reference.
 */
using MiteRex.Base;
using MiteRex.Model;
using log4net;
using System;
using System.Windows;
using System.Windows.Forms;

namespace MiteRex.CommLibs
{
    public class CommLib
    {
        public CommLib() { }

        public delegate void DisplayCurItemForHardware(string obj);

        public delegate void DisplayCurItemForImage(string sFile, int time);

        public static bool CanMoveWindow = true;


        /// <summary>
        /// Both callbacks stay null until other code assigns them, so invoking them needs a null
        /// check.
        /// </summary>
        public static DisplayCurItemForHardware DisplayCurHardware = null;
        public static DisplayCurItemForImage DisplayCurImage = null;

        public static readonly string UCControlFlag = $"UC_";
        public static readonly string ViodeFlag = $"VD_";

        public static readonly string Unit_FuZai = $"%";
        public static readonly string Unit_WenDu = $"℃";
        public static readonly string Unit_DianYa = $"V";
        public static readonly string Unit_GongHao = $"W";
        public static readonly string Unit_PinLv = $"MHZ";
        public static readonly string Unit_FengShanZhuanSu = $"RPM";

        /// <summary>
        /// Extensions are listed in upper case.
        /// </summary>
        public static readonly string[] ImageTypes = new string[] { ".JPG", ".PNG" };
        public static readonly string[] VideoType = new string[] { ".AVI", ".MP4", ".GIF" };

        public static readonly Int64 MaxFileSize = 500; //总共空间大小
        public static readonly int DefaultImageWidth = 115;
        public static readonly int DefaultImageHeight = 86;
        public static readonly int DefaultCenterImageWidth = 440;   
        public static readonly int DefaultCenterHeight = 350;

        public static readonly string TransparentColor = "#000000";


        public static double CpuHxWenDuMax = 110;
        public static double CpuFszsMax = 3000;
        public static double CpuPowerMax = 320;
        public static double CpuVoltageMax = 2;

        public static string[] LanguageArry = new string[] { "Assets/Language/zh-CN.xaml", "Assets/Language/en-US.xaml" };

        public static string APP_Path = System.Windows.Forms.Application.StartupPath;

        public static string DefaultGifFile = "\\Images\\logo.jpg";
        public static string DefaultGifFileName = "logo.jpg";
        /// <summary>
        /// TaskManager clears this when the device is disconnected and sets it after replaying the
        /// startup sequence.
        /// </summary>
        public static bool DefaultGifFileSended = false;

        public static LastOpt LastOpt = LastOpt.Default;
        public static BaseBoardType BaseBoardType = BaseBoardType.Other;

        public static string CloseScreen = "CloseDefault.mp4";
        public static string NotCloseScreen = "NotCloseDefault.mp4";

        /// <summary>
        /// A single shared instance whose IsConnection is read and written from several threads,
        /// including TaskManager's loops and ADBFileHelper.sendOperationData.
        /// </summary>
        public static SystemSettingModel SystemSettingModel =SystemSettingModel.Default;

        public static ShareData ShareData = ShareData.Default;


        /// <summary>
        /// Stays null until assigned; TaskManager.Default does not write this field.
        /// </summary>
        public static TaskManager TaskManager = null;
    }
}
