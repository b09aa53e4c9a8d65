/*
 * Drives the hardware page, which shows one CPU reading at a time. Four border click handlers, or
 * a delegate called through CommLib, pick the item, write its value into the center text block and
 * hand the choice to the shared VMHardWare view model. The chosen item is kept in curDisplayItem.
 * The settings border later reads it to build a (code, scaled value, unit) list from
 * CommLib.ShareData, pushes an image, sends both through ADBFileHelper and saves the operation as
 * CommLib.LastOpt.
 */
using MiteRex.Base;
using MiteRex.CommLibs;
using MiteRex.Model;
using MiteRex.ViewModel;
using System;
using System.IO.Ports;
using System.Management;
using System.Windows;
using System.Windows.Controls;

namespace MiteRex.Pages
{
    /// <summary>
    /// PageHardWare.xaml 的交互逻辑
    /// </summary>
    public partial class PageHardWare : Page
    {
        /// <summary>
        /// Starts as CPU load so it matches what PageHardWare_Loaded shows first; every selection
        /// path overwrites it, and border_Setting_MouseDown reads it when sending.
        /// </summary>
        DisplayItem curDisplayItem = DisplayItem.CpuFuZai;
        public PageHardWare()
        {
            InitializeComponent();
            this.Loaded += PageHardWare_Loaded;
            // Exposes DisplayCur through CommLib so code outside the page can change the
            // selection; each construction replaces the delegate, so only the latest page instance
            // receives those calls.
            CommLib.DisplayCurHardware = new CommLib.DisplayCurItemForHardware(DisplayCur);
        }

        /// <summary>
        /// Maps a property name to a DisplayItem. A blank name falls back to CpuFuZai. A name
        /// outside the four cases is still displayed but leaves curDisplayItem unchanged, and that
        /// previous value is pushed to the view model again. Unlike the click handlers, it does not
        /// update CurDisplayType.
        /// </summary>
        private void DisplayCur(string strPropertyName)
        {
            if (string.IsNullOrWhiteSpace(strPropertyName))
                strPropertyName = "CpuFuZai";

            CommFuns.DisplayValue(strPropertyName, tb_CenterDisplay);

            switch (strPropertyName)
            {
                case "CpuFuZai":
                    curDisplayItem = DisplayItem.CpuFuZai;
                    break;
                case "CpuWendu":
                    curDisplayItem = DisplayItem.CpuHxWenDu;
                    break;
                case "CpuVoltage":
                    curDisplayItem = DisplayItem.CpuVoltage;
                    break;
                case "CpuPower":
                    curDisplayItem = DisplayItem.CpuPower;
                    break;
                default:
                    break;
            }
            CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>().CurDisplayItem = curDisplayItem;
        }


        /// <summary>
        /// Assigns the background only when the image file exists under the base directory, then
        /// shows CPU load and its localized caption to match the field's initial value.
        /// </summary>
        private void PageHardWare_Loaded(object sender, RoutedEventArgs e)
        {
            LogHelper.Warn("Devdebug1");
            var fileName = AppDomain.CurrentDomain.BaseDirectory + "Images/硬件监控/CPUFuZai1.png";
            if (System.IO.File.Exists(fileName))
            {
                img_Background1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(fileName, UriKind.RelativeOrAbsolute));
            }
            CommFuns.DisplayValue("CpuFuZai", tb_CenterDisplay);
            CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>().CurDisplayType = CommFuns.GetCurLanguage("Txt_HardWare_CPU使用率");

            LogHelper.Warn("Devdebug2");
        }

        /// <summary>
        /// The four border handlers follow the same order: show the value, record the item, push it
        /// to the view model, then set the localized caption; this one selects CPU load.
        /// </summary>
        private void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CommFuns.DisplayValue("CpuFuZai", tb_CenterDisplay);

            curDisplayItem = DisplayItem.CpuFuZai;
            CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>().CurDisplayItem = curDisplayItem;
            CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>().CurDisplayType = CommFuns.GetCurLanguage("Txt_HardWare_CPU使用率");
        }

        /// <summary>
        /// Selects core temperature; the display name is CpuWendu while the item is CpuHxWenDu, the
        /// same pairing DisplayCur uses.
        /// </summary>
        private void Border_MouseDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CommFuns.DisplayValue("CpuWendu", tb_CenterDisplay);
            curDisplayItem = DisplayItem.CpuHxWenDu;
            CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>().CurDisplayItem = curDisplayItem;
            CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>().CurDisplayType = CommFuns.GetCurLanguage("Txt_HardWare_CPU核心温度");
        }

        private void Border_MouseDown_2(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CommFuns.DisplayValue("CpuVoltage", tb_CenterDisplay);
            curDisplayItem = DisplayItem.CpuVoltage;
            CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>().CurDisplayItem = curDisplayItem;
            CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>().CurDisplayType = CommFuns.GetCurLanguage("Txt_HardWare_CPU电压");
        }

        private void Border_MouseDown_3(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CommFuns.DisplayValue("CpuPower", tb_CenterDisplay);
            curDisplayItem = DisplayItem.CpuPower;
            CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>().CurDisplayItem = curDisplayItem;
            CommonServiceLocator.ServiceLocator.Current.GetInstance<VMHardWare>().CurDisplayType = CommFuns.GetCurLanguage("Txt_HardWare_CPU功耗");
        }

        /// <summary>
        /// Sends the current selection in a fixed order. It pushes TempDefault.png and registers
        /// its file name with index 0, then sends the first display tuple with index 1 and the same
        /// file name. Finally it records the operation in CommLib.LastOpt and saves it. Any
        /// exception, such as a parse failure in GetDisplayData, is logged and skips the remaining
        /// steps, so LastOpt is not saved.
        /// </summary>
        private void border_Setting_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                var imagefileName = string.Empty;
                var imagePath = CommLib.APP_Path + "/GifFiles/TempDefault.png";
                if (!string.IsNullOrWhiteSpace(imagePath))
                {
                    imagefileName = System.IO.Path.GetFileName(imagePath);
                    CommFuns.PushFile(imagePath);
                    ADBFileHelper.Set_ImageVideoOrDelete(0, imagefileName);
                }
                else
                {
                    LogHelper.Debug("PageHardware.下发数据：图片" + imagePath + "不存在。");
                }

                var modelData = new MessageDisplayModel();
                SetCurDisplayItem(curDisplayItem, modelData);
                // SetCurDisplayItem sets one flag from curDisplayItem, so data[0] is the tuple for
                // the selected item.
                var data = GetDisplayData(modelData);

                LogHelper.Debug("PageHardware.下发数据:" + data[0].ToString());

                ADBFileHelper.Set_BackgroundImage(1, data[0].Item1, data[0].Item2, data[0].Item3, imagefileName);

                // Model keeps the whole tuple list, while only data[0] was sent above.
                CommLib.LastOpt.DisplayType = 0;
                CommLib.LastOpt.SFile = imagePath;
                CommLib.LastOpt.Time = 0;
                CommLib.LastOpt.Model = data;
                CommFuns.SaveLastOptData();
            }
            catch (Exception exc)
            {
                LogHelper.Error("PageHardware.下发数据出错：" + exc.Message + "。", exc);
            }
        }

        /// <summary>
        /// Turns the enum into the matching boolean flag on the model; one flag is set per call,
        /// and values without a case set nothing.
        /// </summary>
        private void SetCurDisplayItem(CommLibs.DisplayItem item, MessageDisplayModel model)
        {
            switch (item)
            {
                case CommLibs.DisplayItem.CpuFuZai:
                    model.CpuFuZai = true;
                    break;
                case CommLibs.DisplayItem.CpuPower:
                    model.CpuPower = true;
                    break;
                case CommLibs.DisplayItem.CpuHxWenDu:
                    model.CpuHxWenDu = true;
                    break;
                case CommLibs.DisplayItem.CpuVoltage:
                    model.CpuVoltage = true;
                    break;
                case CommLibs.DisplayItem.CpuSpeed:
                    model.CpuSpeed = true;
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Builds one (code, value, unit) tuple per flag set on the model, in the order of the if
        /// blocks below, from the current strings in CommLib.ShareData. CPU load and core
        /// temperature are multiplied by 10, voltage by 1000 and power by 10; the other readings
        /// are used as parsed. Int32.Parse throws on a decimal string such as "37.5", and the
        /// exception reaches the caller.
        /// </summary>
        private System.Collections.Generic.List<
            (int, int, string)> GetDisplayData(MessageDisplayModel modelData)
        {
            var data = new System.Collections.Generic.List<(int, int, string)>();
            if (modelData.CpuFuZai)
            {

                var cpufuzai = CommLib.ShareData.CpuFuZai;
                // Example: a load of "37" becomes (5, 370, Unit_FuZai).
                data.Add((5, Int32.Parse(cpufuzai.DataValue) * 10, CommLib.Unit_FuZai));

            }
            if (modelData.CpuHxWenDu)
            {
                var cpuhxwendu = CommLib.ShareData.CpuHxWenDu;
                // The setting only picks the unit symbol; the number is used as read from
                // ShareData, with no conversion here.
                if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
                {
                    data.Add((1, Int32.Parse(cpuhxwendu.DataValue) * 10, "℃"));
                }
                else
                {
                    data.Add((1, Int32.Parse(cpuhxwendu.DataValue) * 10, "℉"));
                }
            }
            if (modelData.CpuVoltage)
            {
                var cpuvoltage = CommLib.ShareData.Voltage;
                // Parsed as a double so fractional readings survive: "1.25" gives 1250 after
                // Convert.ToInt32 rounds the product.
                data.Add((3, Convert.ToInt32(Convert.ToDouble(cpuvoltage.DataValue) * 1000), CommLib.Unit_DianYa));
            }
            if (modelData.CpuPower)
            {
                var cpupower = CommLib.ShareData.CpuPower;
                // Same approach with a factor of 10: "65.4" becomes 654.
                data.Add((4, Convert.ToInt32(Convert.ToDouble(cpupower.DataValue) * 10), CommLib.Unit_GongHao));
            }
            if (modelData.CpuTemperature)
            {
                var cpuwendu = CommLib.ShareData.CpuWenDu;
                if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
                {
                    // This temperature is not scaled, unlike core temperature under code 1.
                    data.Add((2, Int32.Parse(cpuwendu.DataValue), "℃"));
                }
                else
                {
                    data.Add((2, Int32.Parse(cpuwendu.DataValue), "℉"));
                }
            }
            if (modelData.GpuTemperature)
            {
                var gpuwendu = CommLib.ShareData.GpuWenDu;
                if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
                {
                    data.Add((13, Int32.Parse(gpuwendu.DataValue), "℃"));
                }
                else
                {
                    data.Add((13, Int32.Parse(gpuwendu.DataValue), "℉"));
                }
            }
            if (modelData.GpuFuZai)
            {

                var gpufuzai = CommLib.ShareData.GpuFuzai;
                data.Add((14, Int32.Parse(gpufuzai.DataValue), "%"));
            }
            if (modelData.CpuSpeed)
            {
                var cpuSpeed = CommLib.ShareData.CpuSpeed;
                data.Add((7, Int32.Parse(cpuSpeed.DataValue), "mhz"));
            }
            if (modelData.GpuSpeed)
            {
                var gpuSpeed = CommLib.ShareData.GpuSpeed;
                data.Add((15, Int32.Parse(gpuSpeed.DataValue), "mhz"));
            }
            if (modelData.Ram)
            {
                var memory = CommLib.ShareData.Memory;
                data.Add((6, Int32.Parse(memory.DataValue), "%"));

            }
            if (modelData.CpuFszs)
            {
                var cpuFszs = CommLib.ShareData.CpuFszs;
                data.Add((17, Int32.Parse(cpuFszs.DataValue), CommLib.Unit_FengShanZhuanSu));
            }
            return data;
        }

        private void Border_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }
    }
}
