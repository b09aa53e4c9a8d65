/*
 * Feeds a hardware-monitor view. A background thread started by the constructor polls
 * CommLib.ShareData once a second and copies each reading into a bindable string property. It also
 * sends a scaled frame of the same readings to a device through ADBFileHelper.Set_FanData. After
 * each push it refreshes the title, value, unit and image for the item chosen in CurDisplayItem,
 * rescaling that item's reading to a 0–100 range that GetGifFile turns into one of a fixed set of
 * image paths. Device replies and socket errors update SystemSettingModel.IsConnection, and
 * Dispose ends the loop.
 */
using GalaSoft.MvvmLight;
using MiteRex.Base;
using MiteRex.CommLibs;
using System;
using System.Linq;
using System.Threading;

namespace MiteRex.ViewModel
{
    /// <summary>
    /// UpdateData assigns the properties directly, so PropertyChanged is raised on the polling
    /// thread, not on the UI thread.
    /// </summary>
    public class VMHardWare : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        /// <summary>
        /// Title text for the selected item, set each cycle by SetCurDisplayType from the language
        /// resources.
        /// </summary>
        private string _curDisplayType;
        public string CurDisplayType
        {
            get => _curDisplayType;
            set
            {
                _curDisplayType = value;
                RaisePropertyChanged("CurDisplayType");
            }
        }
        /// <summary>
        /// Raw reading text of the selected item, or "0" when the reading is absent; it is never
        /// rescaled the way the image index is.
        /// </summary>
        private string _curValue;
        public string CurValue
        {
            get => _curValue;
            set
            {
                _curValue = value;
                RaisePropertyChanged("CurValue");
            }
        }

        /// <summary>
        /// Unit shown beside CurValue; for CpuFszs it is emptied when there is no reading.
        /// </summary>
        private string _curUnit;
        public string CurUnit
        {
            get => _curUnit;
            set
            {
                _curUnit = value;
                RaisePropertyChanged("CurUnit");
            }
        }
        /// <summary>
        /// Full path returned by GetGifFile; SetCurGifFile reassigns it only when the path differs,
        /// so PropertyChanged fires only on an actual change.
        /// </summary>
        private string _curGifFile;
        public string CurGifFile
        {
            get => _curGifFile;
            set
            {
                _curGifFile = value;
                RaisePropertyChanged("CurGifFile");
            }
        }

        /// <summary>
        /// Selects which reading drives the title, value, unit and image; it is read once per
        /// cycle, so a change shows within about one second.
        /// </summary>
        private MiteRex.CommLibs.DisplayItem curDisplayItem = DisplayItem.CpuFuZai;
        /// <summary>
        /// 当前显示数据项
        /// </summary>
        public MiteRex.CommLibs.DisplayItem CurDisplayItem
        {
            get => curDisplayItem;
            set
            {
                curDisplayItem = value;
                RaisePropertyChanged("CurDisplayItem");
            }
        }
        /// <summary>
        /// Initial texts such as "15" are visible only until the first cycle, which writes the
        /// readings without units and writes "0" for missing ones.
        /// </summary>
        private string cpuFuZai = "15";
        /// <summary>
        /// CPU负载总计
        /// </summary>
        public string CpuFuZai
        {
            get => cpuFuZai;
            set
            {
                cpuFuZai = value;
                RaisePropertyChanged("CpuFuZai");
            }
        }
        private string cpuHxWendu = "15" + CommLibs.CommLib.Unit_WenDu;
        /// <summary>
        /// CPU核心温度
        /// </summary>
        public string CpuHxWendu
        {
            get => cpuHxWendu;
            set
            {
                cpuHxWendu = value;
                RaisePropertyChanged("CpuHxWendu");
            }
        }
        private string cpuVoltage = "15" + CommLib.Unit_DianYa;
        /// <summary>
        /// CPU电压
        /// </summary>
        public string CpuVoltage
        {
            get => cpuVoltage;
            set
            {
                cpuVoltage = value;
                RaisePropertyChanged("CpuVoltage");
            }
        }
        private string cpuPower = "15" + CommLib.Unit_GongHao;
        /// <summary>
        /// CPU功耗
        /// </summary>
        public string CpuPower
        {
            get => cpuPower;
            set
            {
                cpuPower = value;
                RaisePropertyChanged("CpuPower");
            }
        }
        private string cpuType;
        public string CpuType
        {
            get => cpuType;
            set
            {
                cpuType = value;
                RaisePropertyChanged("CpuType");
            }
        }
        private string cpuSpeed = "15" + CommLib.Unit_PinLv;
        /// <summary>
        /// CPU核心频率
        /// </summary>
        public string CpuSpeed
        {
            get => cpuSpeed;
            set
            {
                cpuSpeed = value;
                RaisePropertyChanged("CpuSpeed");
            }
        }

        private string cpuFszs = "15" + CommLibs.CommLib.Unit_FengShanZhuanSu;
        /// <summary>
        /// CPU风扇转速
        /// </summary>
        public string CpuFszs
        {
            get => cpuFszs;
            set
            {
                cpuFszs = value;
                RaisePropertyChanged("CpuFszs");
            }
        }


        private string cpuSbzs = "15" + CommLibs.CommLib.Unit_FengShanZhuanSu;
        /// <summary>
        /// CPU水泵转速
        /// </summary>
        public string CpuSbzs
        {
            get => cpuSbzs;
            set
            {
                cpuSbzs = value;
                RaisePropertyChanged("CpuSbzs");
            }
        }
        private string gpuFuZai = "15";
        /// <summary>
        /// GPU负载
        /// </summary>
        public string GpuFuZai
        {
            get => gpuFuZai;
            set
            {
                gpuFuZai = value;
                RaisePropertyChanged("GpuFuZai");
            }
        }
        private string gpuWendu = "15" + CommLibs.CommLib.Unit_WenDu;
        /// <summary>
        /// GPU温度
        /// </summary>
        public string GpuWendu
        {
            get => gpuWendu;
            set
            {
                gpuWendu = value;
                RaisePropertyChanged("GpuWendu");
            }
        }
        /// <summary>
        /// CPU负载单位
        /// </summary>
        public string CpuFuZaiUnit => CommLibs.CommLib.Unit_FuZai;
        /// <summary>
        /// CPU温度单位
        /// </summary>
        public string CpuWenDuUnit => CommLibs.CommLib.Unit_WenDu;

        /// <summary>
        /// CPU电压单位
        /// </summary>
        public string CpuVoltageUnit => CommLib.Unit_DianYa;

        /// <summary>
        /// CPU功耗单位
        /// </summary>
        public string CpuPowerUnit => CommLib.Unit_GongHao;

        /// <summary>
        /// CPU频率单位
        /// </summary>
        public string CpuSpeedUnit => CommLib.Unit_PinLv;

        /// <summary>
        /// CPU风扇转速单位
        /// </summary>
        public string CpuFszsUnit => CommLib.Unit_FengShanZhuanSu;

        /// <summary>
        /// CPU水泵转速单位
        /// </summary>
        public string CpuSbzsUnit => CommLib.Unit_FengShanZhuanSu;

        /// <summary>
        /// Static, so it is shared by every instance. It counts replies whose first byte is 0xDE
        /// and is cleared only after it passes 6, not by a good reply.
        /// </summary>
        static int ErrCount = 0;
        /// <summary>
        /// Polling starts at once. IsBackground lets the process exit without waiting for the loop,
        /// which otherwise runs until Dispose sets stopThread.
        /// </summary>
        public VMHardWare()
        {
            thread_UpdateData = new Thread(UpdateData);
            thread_UpdateData.IsBackground = true;
            thread_UpdateData.Start();
        }
        /// <summary>
        /// Checked only at the top of each cycle, so after it is set the loop may finish the
        /// current pass before exiting.
        /// </summary>
        private bool stopThread = false;
        Thread thread_UpdateData;
        /// <summary>
        /// Within a cycle the order is: refresh the bound readings, push the device frame, then
        /// refresh the title and image. The 1000 ms sleep at the end sets the polling rate.
        /// </summary>
        private void UpdateData()
        {
            while (!stopThread)
            {
                //计算各个数据的值
                CpuType = CommLib.ShareData.CpuType?.DataValue == null ? "0" : CommLib.ShareData.CpuType?.DataValue;
                // Each ?. chain falls back to "0" when either the ShareData item or its DataValue
                // is null.
                CpuFuZai = CommLib.ShareData.CpuFuZai?.DataValue == null ? "0" : CommLib.ShareData.CpuFuZai?.DataValue;
                CpuHxWendu = CommLib.ShareData.CpuHxWenDu?.DataValue == null ? "0" : CommLib.ShareData.CpuHxWenDu?.DataValue;
                CpuVoltage = CommLib.ShareData.Voltage?.DataValue == null ? "0" : CommLib.ShareData.Voltage?.DataValue;
                CpuPower = CommLib.ShareData.CpuPower?.DataValue == null ? "0" : CommLib.ShareData.CpuPower?.DataValue;
                CpuSpeed = CommLib.ShareData.CpuSpeed?.DataValue == null ? "0" : CommLib.ShareData.CpuSpeed?.DataValue;
                CpuFszs = CommLib.ShareData.CpuFszs?.DataValue == null ? "0" : CommLib.ShareData.CpuFszs?.DataValue;
                CpuSbzs = CommLib.ShareData.CpuSbzs?.DataValue == null ? "0" : CommLib.ShareData.CpuSbzs?.DataValue;
                GpuWendu = CommLib.ShareData.GpuWenDu?.DataValue == null ? "0" : CommLib.ShareData.GpuWenDu?.DataValue;
                GpuFuZai = CommLib.ShareData.GpuFuzai?.DataValue == null ? "0" : CommLib.ShareData.GpuFuzai?.DataValue;
                // Its exceptions are caught inside, so a device failure does not stop the loop or
                // skip the display updates that follow.
                PushDataToTemp();
                //会显示当前值对应的文本
                SetCurDisplayType(this.CurDisplayItem);

                //设置gif文件
                SetCurGifFile(curDisplayItem);
                Thread.Sleep(1000);
            }

        }

        /// <summary>
        /// 设置当前显示数据项的标题
        /// </summary>
        /// <param name="curDisplayItem"></param>
        private void SetCurDisplayType(DisplayItem curDisplayItem)
        {
            //获取当前选中的数据项
            switch (curDisplayItem)
            {
                //CPU使用率
                case DisplayItem.CpuFuZai:
                    // Each case looks up a language resource key; any DisplayItem value without a
                    // case here leaves CurDisplayType at its previous text.
                    this.CurDisplayType = CommFuns.GetCurLanguage("Txt_HardWare_CPU使用率");
                    break;
                //CPU核心温度
                case DisplayItem.CpuHxWenDu:
                    this.CurDisplayType = CommFuns.GetCurLanguage("Txt_HardWare_CPU核心温度");
                    break;
                //CPU电压
                case DisplayItem.CpuVoltage:
                    this.CurDisplayType = CommFuns.GetCurLanguage("Txt_HardWare_CPU电压");
                    break;
                //CPU功耗
                case DisplayItem.CpuPower:
                    this.CurDisplayType = CommFuns.GetCurLanguage("Txt_HardWare_CPU功耗");
                    break;
                //CPU风扇转速
                case DisplayItem.CpuFszs:
                    this.CurDisplayType = CommFuns.GetCurLanguage("Txt_HardWare_CPU风扇转速");
                    break;
            }
        }

        /// <summary>
        /// 设置当前显示的gif文件
        /// </summary>
        /// <param name="curItem"></param>

        private void SetCurGifFile(MiteRex.CommLibs.DisplayItem curItem)
        {
            // resValue holds the reading rescaled to a percentage of its configured maximum, which
            // GetGifFile then buckets; notAvialable is the text used for a missing reading.
            double resValue = 0;
            string sGifFile = string.Empty;
            string notAvialable = "0";
            try
            {
                // These cases read DataValue without ?., so a missing ShareData item throws. The
                // catch below logs it, and CurGifFile keeps its previous path.
                switch (curItem)
                {
                    case MiteRex.CommLibs.DisplayItem.CpuFuZai:

                        // The load reading goes to GetGifFile unscaled; for example, "37" picks
                        // Gif30_40.gif.
                        CurValue = CommLibs.CommLib.ShareData.CpuFuZai.DataValue == null ? notAvialable : CommLibs.CommLib.ShareData.CpuFuZai.DataValue;
                        CurUnit = CommLibs.CommLib.Unit_FuZai;
                        sGifFile = GetGifFile(CommLibs.CommLib.ShareData.CpuFuZai.DataValue == null ? notAvialable : CommLibs.CommLib.ShareData.CpuFuZai.DataValue);
                        break;
                    case MiteRex.CommLibs.DisplayItem.CpuHxWenDu:
                        CurValue = CommLibs.CommLib.ShareData.CpuHxWenDu.DataValue == null ? notAvialable : CommLibs.CommLib.ShareData.CpuHxWenDu.DataValue;
                        CurUnit = CommLibs.CommLib.Unit_WenDu;

                        // In Celsius the reading goes to GetGifFile unscaled; for example, 55
                        // picks Gif50_60.gif.
                        resValue = System.Convert.ToDouble(CommLibs.CommLib.ShareData.CpuHxWenDu.DataValue == null ? "0" : CommLibs.CommLib.ShareData.CpuHxWenDu.DataValue);
                        if (CommLibs.CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.华氏度)
                        {
                            //温度单位为华氏度
                            resValue = ((resValue - 32) / CommLibs.CommLib.CpuHxWenDuMax) * 100;

                        }

                        sGifFile = GetGifFile(resValue.ToString());
                        break;
                    case MiteRex.CommLibs.DisplayItem.CpuFszs:
                        CurValue = CommLibs.CommLib.ShareData.CpuFszs.DataValue == null ? notAvialable : CommLibs.CommLib.ShareData.CpuFszs.DataValue;
                        // With no fan reading, GetGifFile gets "0", which maps to the idle PNG,
                        // and the unit is cleared so only "0" is shown.
                        if (CommLibs.CommLib.ShareData.CpuFszs.DataValue == null)
                        {
                            sGifFile = GetGifFile(notAvialable);
                            CurUnit = string.Empty;
                        }
                        else
                        {
                            CurUnit = CommLibs.CommLib.Unit_FengShanZhuanSu;
                            resValue = System.Convert.ToDouble(CommLibs.CommLib.ShareData.CpuFszs.DataValue == null ? "0" : CommLibs.CommLib.ShareData.CpuFszs.DataValue);
                            // For example, 1500 against a CpuFszsMax of 3000 gives 50 and selects
                            // Gif50_60.gif.
                            resValue = resValue / CommLibs.CommLib.CpuFszsMax * 100;
                            sGifFile = GetGifFile(resValue.ToString());

                        }

                        break;
                    case MiteRex.CommLibs.DisplayItem.CpuPower:
                        CurValue = CommLibs.CommLib.ShareData.CpuPower.DataValue == null ? notAvialable : CommLibs.CommLib.ShareData.CpuPower.DataValue;
                        CurUnit = CommLibs.CommLib.Unit_GongHao;
                        resValue = System.Convert.ToDouble(CommLibs.CommLib.ShareData.CpuPower.DataValue == null ? "0" : CommLibs.CommLib.ShareData.CpuPower.DataValue);
                        // Power as a percentage of CpuPowerMax; for example, 65 against 130 gives
                        // 50 and selects Gif50_60.gif.
                        resValue = resValue / CommLibs.CommLib.CpuPowerMax * 100;
                        sGifFile = GetGifFile(resValue.ToString());
                        break;
                    case MiteRex.CommLibs.DisplayItem.CpuVoltage:
                        CurValue = CommLibs.CommLib.ShareData.Voltage.DataValue == null ? notAvialable : CommLibs.CommLib.ShareData.Voltage.DataValue;
                        CurUnit = CommLibs.CommLib.Unit_DianYa;
                        resValue = System.Convert.ToDouble(CommLibs.CommLib.ShareData.Voltage.DataValue == null ? "0" : CommLibs.CommLib.ShareData.Voltage.DataValue);
                        // Voltage as a percentage of CpuVoltageMax; a reading equal to the maximum
                        // gives 100 and selects Png100.png.
                        resValue = resValue / CommLibs.CommLib.CpuVoltageMax * 100;
                        sGifFile = GetGifFile(resValue.ToString());

                        break;
                }
                if (this.CurGifFile != sGifFile)
                {
                    this.CurGifFile = sGifFile;
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error("VMHardWare.SetCurGifFile:设置gif动画文件出错:" + ex.Message, ex);
            }

        }

        /// <summary>
        /// 根据指定值返回要显示的gif动画路径
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        private string GetGifFile(string sValue)
        {
            // Maps a value on a 0–100 scale to an image path. Zero or below gives the idle PNG
            // under Images, and each band of 10 below 90 has its own GIF. 90–95 and 95–100 get
            // narrower bands, and 100 or more gives Png100.png. For example, "45" gives
            // Gif40_50.gif and "9.5" gives Gif1_10.gif.
            string sGifFile = string.Empty;
            try
            {
                if (sValue == CommFuns.GetCurLanguage("Txt_无"))
                {
                    sGifFile = CommLibs.CommLib.APP_Path + "/Images/硬件监控/组CPU使用率2.png";
                    return sGifFile;
                }
                // Parsing follows the current culture; text that fails to parse goes to the catch
                // below.
                double resValue = System.Convert.ToDouble(sValue);
                if (resValue <= 0)
                {
                    sGifFile = CommLibs.CommLib.APP_Path + "/Images/硬件监控/组CPU使用率2.png";
                }
                else if (resValue < 10)
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif1_10.gif");
                }
                else if (resValue < 20)
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif10_20.gif");
                }
                else if (resValue < 30)
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif20_30.gif");
                }
                else if (resValue < 40)
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif30_40.gif");
                }
                else if (resValue < 50)
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif40_50.gif");
                }
                else if (resValue < 60)
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif50_60.gif");
                }
                else if (resValue < 70)
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif60_70.gif");
                }
                else if (resValue < 80)
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif70_80.gif");
                }
                else if (resValue < 90)
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif80_90.gif");
                }
                else if (resValue >= 90 && resValue < 95)
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif90_95.gif");
                }
                else if (resValue >= 95 && resValue < 100)
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif95_100.gif");
                }
                else
                {
                    sGifFile = System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Png100.png");
                }
                return sGifFile;
            }
            catch (Exception ex)
            {
                LogHelper.Error($"VMHardWare.GetGifFile 获取当前显示gif动画文件出错:{ex.Message} 当前显示数据项:{curDisplayItem}," + "当前数据值:" + sValue + ", 将返回第一个gif文件.", ex);
                // Any failure falls back to Gif1_10.gif, not an empty path, after logging the
                // selected item and the value.
                return System.IO.Path.Combine(CommLibs.CommLib.APP_Path, "GifFiles", "Gif1_10.gif");
            }
        }


        /// <summary>
        /// 写独立控制器模式。下发硬件状态包协议见《临时帧5--PC下发硬件状态帧》。
        /// </summary>
        private void PushDataToTemp()
        {

            // Arguments go in a fixed positional order. First a leading 0, then CPU temperature
            // and core temperature ×10 and a constant 80. Next come voltage ×1000, power, load and
            // speed ×10, and last memory, GPU temperature, GPU load, GPU speed and fan speed
            // unscaled. For example, a voltage of "1.25" is sent as 1250, and a core temperature
            // of "45.57" is sent as 455 because the int cast drops the fraction.
            try
            {
                //下发硬件状态帧
                byte[] result = MiteRex.Base.ADBFileHelper.Set_FanData(0, (int)((System.Convert.ToDouble(CommLibs.CommLib.ShareData.CpuWenDu.DataValue)) * 10),
                    (int)((System.Convert.ToDouble(CommLibs.CommLib.ShareData.CpuHxWenDu.DataValue)) * 10),
                    80,//硬盘温度
                    System.Convert.ToInt32((System.Convert.ToDouble(CommLibs.CommLib.ShareData.Voltage.DataValue == null ? "0" : CommLibs.CommLib.ShareData.Voltage.DataValue)) * 1000),
                    (int)(System.Convert.ToDouble(CommLibs.CommLib.ShareData.CpuPower.DataValue == null ? "0" : CommLibs.CommLib.ShareData.CpuPower.DataValue) * 10),
                    (int)(System.Convert.ToDouble(CommLibs.CommLib.ShareData.CpuFuZai.DataValue) * 10),
                    (int)(System.Convert.ToDouble(CommLibs.CommLib.ShareData.CpuSpeed.DataValue == null ? "0" : CommLibs.CommLib.ShareData.CpuSpeed.DataValue) * 10),
                    (int)(System.Convert.ToDouble(CommLibs.CommLib.ShareData.Memory.DataValue)),//内存使用量
                    (int)(System.Convert.ToDouble(CommLibs.CommLib.ShareData.GpuWenDu.DataValue)),//GPU温度
                    (int)(System.Convert.ToDouble(CommLibs.CommLib.ShareData.GpuFuzai.DataValue)),
                    (int)(System.Convert.ToDouble(CommLibs.CommLib.ShareData.GpuSpeed.DataValue)),
                    (int)(System.Convert.ToDouble(CommLibs.CommLib.ShareData.CpuFszs.DataValue == null ? "0" : CommLibs.CommLib.ShareData.CpuFszs.DataValue))); //风扇转速
                // A null reply leaves the connection flag as it is. Any first byte other than 0xDE
                // sets IsConnection at once. A first byte of 0xDE adds to ErrCount, and the
                // seventh such reply since the last reset clears IsConnection and restarts the
                // count.
                if (result != null)
                {
                    if (result[0] == 0xDE)
                    {
                        ErrCount++;
                        if (ErrCount > 6)
                        {
                            CommLibs.CommLib.SystemSettingModel.IsConnection = false;
                            ErrCount = 0;
                        }
                    }
                    else
                    {
                        CommLibs.CommLib.SystemSettingModel.IsConnection = true;
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error("VMHardWare.PushDataToTemp:下发数据到下位机出错debug:" + ex.Message, ex);
                //错误原因:由于套接字没有连接并且(当使用一个 sendto 调用发送数据报套接字时)没有提供地址，发送或接收数据的请求没有被接受
                if ((ex as System.Net.Sockets.SocketException)?.SocketErrorCode == System.Net.Sockets.SocketError.NotConnected)
                {
                    CommLibs.CommLib.SystemSettingModel.IsConnection = false;
                }
            }
        }
        /// <summary>
        /// disposedValue makes repeated calls do nothing. stopThread is set before the abort so
        /// that the loop condition is already false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    stopThread = true;
                    thread_UpdateData.Abort();
                }

                disposedValue = true;
            }
        }
        private bool disposedValue;
        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
