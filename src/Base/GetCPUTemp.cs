/*
 * Reads CPU, memory, motherboard fan and GPU sensors through LibreHardwareMonitor and writes them
 * as formatted text into a ShareData object. GetCpuOpen enables the hardware groups on the shared
 * static Computer and opens it. GetShareData is then called repeatedly to refresh and copy out the
 * readings, and GetCpuClose closes the Computer. All state is static: the Computer, the visitor,
 * and a cached CPU name that decides which sensor names are read on every later call. Temperatures
 * follow the unit chosen in CommLib.SystemSettingModel, and any exception during a refresh is
 * logged rather than thrown.
 */
using MiteRex.CommLibs;
using LibreHardwareMonitor.Hardware;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MiteRex.Base
{
    // 使用开源项目：https://github.com/LibreHardwareMonitor/LibreHardwareMonitor
    public class GetCPUTemp
    {
        /// <summary>
        /// Shared by every method here; GetShareData walks its Hardware collection, so GetCpuOpen
        /// is expected to run before the first GetShareData call.
        /// </summary>
        public static Computer computer = new Computer();
        /// <summary>
        /// One visitor instance, reused on every GetShareData call.
        /// </summary>
        private static UpdateVisitor _updateVisitor = new UpdateVisitor();

        /// <summary>
        /// 打开
        /// </summary>
        public static void GetCpuOpen()
        {
            // The handlers and every enable flag are set before Open is called at the end of this
            // method.
            computer.HardwareAdded += Computer_HardwareAdded;
            computer.HardwareRemoved += Computer_HardwareRemoved;
            computer.IsCpuEnabled = true;

            // Besides the CPU, the controller, GPU, memory, motherboard and PSU groups are
            // enabled. GetShareData reads only CPU, memory, motherboard and GPU hardware.
            computer.IsControllerEnabled = true;
            computer.IsGpuEnabled = true;
            computer.IsMemoryEnabled = true;
            computer.IsMotherboardEnabled = true;
            computer.IsPsuEnabled = true;

            // Opens the Computer with the groups enabled above; GetCpuClose is the matching call.
            computer.Open();
        }

        /// <summary>
        /// 硬件设备移除
        /// </summary>
        /// <param name="hardware"></param>
        private static void Computer_HardwareRemoved(IHardware hardware)
        {

        }


        /// <summary>
        /// 硬件设备添加
        /// </summary>
        /// <param name="hardware"></param>
        private static void Computer_HardwareAdded(IHardware hardware)
        {

        }

        /// <summary>
        /// 是否为AMD CPU true-是 false-不是
        /// </summary>
        /// <returns></returns>
        private static bool Is_AMD_Cpu()
        {
            // CpuType is filled by GetShareData from the first CPU it meets, so this returns false
            // until then. After that it is true only when the cached name contains the vendor
            // text, compared case-sensitively.
            if (CpuType != null && CpuType.Contains("AMD"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public static void GetCpuClose()
        {
            // Closes the shared Computer opened by GetCpuOpen.
            computer.Close();
        }

        /// <summary>
        /// Cached name of the first CPU seen; every Is_AMD_Cpu call reads it.
        /// </summary>
        private static String CpuType = null;


        /// <summary>
        /// 获取CPU温度
        /// </summary>
        /// <param name="shareData"></param>
        public static void GetShareData(ShareData shareData)
        {
            // Any exception in the refresh is caught at the end and logged, including First or
            // Last finding no match in the fan logic. Fields written before the failure keep their
            // new values and the rest keep their old ones.
            try
            {
                // Runs _updateVisitor over the opened hardware tree ahead of the sensor reads
                // below.
                computer.Accept(_updateVisitor);


                // Each hardware item is matched on its HardwareType; types not listed below are
                // skipped.
                foreach (IHardware hardware in computer.Hardware)
                {
                    //获取cpu 信息
                    if (hardware.HardwareType == HardwareType.Cpu)
                    {
                        // The displayed CPU name is rewritten on every call, while only the first
                        // name is cached.
                        shareData.CpuType.DataValue = hardware.Name;
                        if (CpuType == null)
                        {
                            // Set only while still null, so the first CPU in Hardware order picks
                            // the branch for the rest of the process.
                            CpuType = hardware.Name;
                        }
                        // The two CPU branches differ in the sensor names they match. This one
                        // matches core and CCD1 temperatures by substring and takes core voltage
                        // from the motherboard further down.
                        if (Is_AMD_Cpu())
                        {
                            foreach (ISensor sensor in hardware.Sensors)
                            {
                                if (sensor.SensorType == SensorType.Temperature)
                                {
                                    // Every temperature sensor whose name contains "Core"
                                    // overwrites CpuHxWenDu, so the last such sensor in Sensors
                                    // order is the one shown.
                                    if (sensor.Name.Contains("Core"))
                                    {
                                        // In Celsius the sensor value is rounded to a whole number
                                        // by "f0"; a null sensor value converts to 0.
                                        if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
                                        {
                                            shareData.CpuHxWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                            shareData.CpuHxWenDu.DataUnit = "℃";
                                        }
                                        else
                                        {
                                            // Fahrenheit is 32 + value × 1.8, rounded by "f0". For
                                            // example, 45.4 gives 32 + 81.72 = 113.72, which is
                                            // shown as "114".
                                            shareData.CpuHxWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("f0");
                                            shareData.CpuHxWenDu.DataUnit = "℉";
                                        }
                                        shareData.RaisePropertyChanged("CpuHxWenDu");
                                    }
                                    // The CCD1 temperature feeds CpuWenDu, separately from the
                                    // core reading above.
                                    if (sensor.Name.Contains("CCD1"))
                                    {
                                        if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
                                        {
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                            shareData.CpuWenDu.DataUnit = "℃";
                                        }
                                        else
                                        {
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("f0");
                                            shareData.CpuWenDu.DataUnit = "℉";
                                        }
                                        shareData.RaisePropertyChanged("CpuWenDu");
                                    }
                                }

                                // A zero load reading is skipped, so CpuFuZai keeps its previous
                                // value rather than dropping to "0".
                                if (sensor.SensorType == SensorType.Load && sensor.Name == "CPU Total" && Convert.ToDouble(sensor.Value) != 0)
                                {
                                    shareData.CpuFuZai.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                    shareData.RaisePropertyChanged("CpuFuZai");
                                }
                                // Clock comes from the sensor named exactly "Core #1", and no
                                // property-change notice is raised for it here.
                                if (sensor.SensorType == SensorType.Clock && sensor.Name == "Core #1")
                                {
                                    shareData.CpuSpeed.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                }

                                // Package power keeps one decimal, e.g. 65.27 becomes "65.3".
                                if (sensor.SensorType == SensorType.Power && sensor.Name == "Package")
                                {
                                    shareData.CpuPower.DataValue = Convert.ToDouble(sensor.Value).ToString("f1");
                                    shareData.RaisePropertyChanged("CpuPower");
                                }
                            }
                        }
                        else
                        {
                            foreach (ISensor sensor in hardware.Sensors)
                            {
                                if (sensor.SensorType == SensorType.Temperature)
                                {
                                    // This branch matches exact names: "CPU Core #1" feeds
                                    // CpuHxWenDu and "CPU Package" feeds CpuWenDu.
                                    if (sensor.Name == "CPU Core #1")
                                    {
                                        if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
                                        {
                                            shareData.CpuHxWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                            shareData.CpuHxWenDu.DataUnit = "℃";
                                        }
                                        else
                                        {
                                            shareData.CpuHxWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("f0");
                                            shareData.CpuHxWenDu.DataUnit = "℉";
                                        }
                                        shareData.RaisePropertyChanged("CpuHxWenDu");
                                    }

                                    if (sensor.Name == "CPU Package")
                                    {
                                        if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
                                        {
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                            shareData.CpuWenDu.DataUnit = "℃";
                                        }
                                        else
                                        {
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("f0");
                                            shareData.CpuWenDu.DataUnit = "℉";
                                        }
                                        shareData.RaisePropertyChanged("CpuWenDu");
                                    }
                                }

                                // The same zero-skip rule for load applies as in the other branch.
                                if (sensor.SensorType == SensorType.Load && sensor.Name == "CPU Total" && Convert.ToDouble(sensor.Value) != 0)
                                {
                                    shareData.CpuFuZai.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                    shareData.RaisePropertyChanged("CpuFuZai");
                                }
                                // In this branch the clock uses the exact name "CPU Core #1".
                                if (sensor.SensorType == SensorType.Clock && sensor.Name == "CPU Core #1")
                                {
                                    shareData.CpuSpeed.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                }

                                if (sensor.SensorType == SensorType.Power && sensor.Name == "CPU Package")
                                {
                                    shareData.CpuPower.DataValue = Convert.ToDouble(sensor.Value).ToString("f1");
                                    shareData.RaisePropertyChanged("CpuPower");
                                }

                                // In this branch core voltage comes from the CPU's own sensors
                                // with three decimals, e.g. 1.23456 gives "1.235".
                                if (sensor.SensorType == SensorType.Voltage && sensor.Name == "CPU Core")
                                {
                                    shareData.Voltage.DataValue = Convert.ToDouble(sensor.Value).ToString("f3");
                                    shareData.RaisePropertyChanged("Voltage");
                                }
                            }
                        }
                    }
                    else if (hardware.HardwareType == HardwareType.Memory)
                    {
                        foreach (ISensor sensor in hardware.Sensors)
                        {
                            // Only the load sensor named exactly "Memory" is read; its value
                            // passes through a string before being rounded to a whole number.
                            if (sensor.SensorType == SensorType.Load && sensor.Name == "Memory")
                            {
                                shareData.Memory.DataValue = Convert.ToDouble(sensor.Value.ToString()).ToString("f0");
                            }
                        }
                    }
                    else if (hardware.HardwareType == HardwareType.Motherboard)
                    {
                        // Records whether any earlier sub-hardware of this board had fans, so a
                        // later sub-hardware without fans does not zero speeds already written.
                        bool fanFound = false;
                        // Fan and fallback sensors are read from the board's sub-hardware, not
                        // from the board item itself.
                        foreach (IHardware subHardware in hardware.SubHardware)
                        {
                            // Rebuilt for each sub-hardware, so the picks below consider only that
                            // sub-hardware's fans. A later sub-hardware with fans overwrites the
                            // speeds chosen from an earlier one.
                            Dictionary<String, Double> fan_speed = new Dictionary<string, double>();
                            foreach (ISensor sensor in subHardware.Sensors)
                            {
                                // Only non-zero fan readings whose name contains "fan" or "pump",
                                // in any letter case, are kept. A repeated name keeps its first
                                // value.
                                if (sensor.SensorType == SensorType.Fan && Convert.ToDouble(sensor.Value) != 0)
                                {
                                    if ((sensor.Name.ToLower().Contains("fan") || sensor.Name.ToLower().Contains("pump")))
                                    {
                                        if (!fan_speed.ContainsKey(sensor.Name))
                                        {
                                            fan_speed.Add(sensor.Name, Convert.ToDouble(sensor.Value));
                                        }
                                    }
                                }
                                // When Is_AMD_Cpu is true, the motherboard also supplies CPU
                                // temperature and voltage.
                                if (Is_AMD_Cpu())
                                {
                                    // Any temperature sensor fills CpuWenDu only while CpuWenDu
                                    // still holds the empty string. Once a value is written, later
                                    // sensors here are skipped.
                                    if (sensor.SensorType == SensorType.Temperature && shareData.CpuWenDu.DataValue == "")
                                    {
                                        if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
                                        {
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                            shareData.CpuWenDu.DataUnit = "℃";
                                        }
                                        else
                                        {
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("f0");
                                            shareData.CpuWenDu.DataUnit = "℉";
                                        }
                                        shareData.RaisePropertyChanged("CpuWenDu");
                                    }
                                    // Voltage is read from the sensor named "Vcore" with three
                                    // decimals.
                                    if (sensor.SensorType == SensorType.Voltage && sensor.Name == "Vcore")
                                    {
                                        shareData.Voltage.DataValue = Convert.ToDouble(sensor.Value).ToString("f3");
                                        shareData.RaisePropertyChanged("Voltage");
                                    }
                                }
                            }
                            // When this sub-hardware had at least one fan, CpuFszs and CpuSbzs are
                            // chosen from its fans.
                            if (fan_speed.Count > 0)
                            {
                                fanFound = true;
                                // A name containing "pump fan" is preferred. FirstOrDefault
                                // returns a pair with a null key when none matches, which the next
                                // check detects.
                                var cpu_fanTorQin = fan_speed.FirstOrDefault(k => k.Key.ToLower().Contains("pump fan"));
                                if (String.IsNullOrEmpty(cpu_fanTorQin.Key))
                                {
                                    // Without such a name, one board type takes the first fan with
                                    // a positive value and every other board type takes the last.
                                    if (CommLib.BaseBoardType == BaseBoardType.汉嘉)
                                    {
                                        cpu_fanTorQin = fan_speed.First(k => k.Value > 0);
                                    }
                                    else
                                    {
                                        cpu_fanTorQin = fan_speed.Last(k => k.Value > 0);//其他主板的风扇取最后一个值
                                    }
                                }
                                // Example: fans {"Fan #1": 1200, "Fan #2": 900} with no "pump
                                // fan", on a board outside that type, give Fan #2, so CpuFszs is
                                // "900".
                                shareData.CpuFszs.DataValue = Convert.ToDouble(cpu_fanTorQin.Value.ToString()).ToString("f0");

                                // A name containing "cpu fan" is preferred for CpuSbzs. If none
                                // matches and only one fan exists, the default pair with value 0
                                // remains and CpuSbzs becomes "0".
                                var sbzs_fanTorQin = fan_speed.FirstOrDefault(k => k.Key.ToLower().Contains("cpu fan"));
                                if (String.IsNullOrEmpty(sbzs_fanTorQin.Key) && fan_speed.Count > 1)
                                {
                                    // With more than two fans, every board takes the first fan
                                    // other than the one chosen for CpuFszs. With exactly two
                                    // there is only one other entry, and the board type reaches it
                                    // through Last or First. In the example above this picks Fan
                                    // #1 (1200).
                                    if (fan_speed.Count > 2)
                                    {
                                        if (CommLib.BaseBoardType == BaseBoardType.汉嘉)
                                        {
                                            sbzs_fanTorQin = fan_speed.First(k => k.Key.ToLower() != cpu_fanTorQin.Key.ToLower() && k.Value > 0);
                                        }
                                        else
                                        {
                                            sbzs_fanTorQin = fan_speed.First(k => k.Key.ToLower() != cpu_fanTorQin.Key.ToLower() && k.Value > 0);
                                        }
                                    }
                                    else
                                    {
                                        if (CommLib.BaseBoardType == BaseBoardType.汉嘉)
                                        {
                                            sbzs_fanTorQin = fan_speed.Last(k => k.Key.ToLower() != cpu_fanTorQin.Key.ToLower() && k.Value > 0);
                                        }
                                        else
                                        {
                                            sbzs_fanTorQin = fan_speed.First(k => k.Key.ToLower() != cpu_fanTorQin.Key.ToLower() && k.Value > 0);
                                        }
                                    }
                                }
                                // Readings above 3500 are halved before display: 4000 becomes
                                // "2000", while 3500 itself is shown unchanged.
                                if (sbzs_fanTorQin.Value > 3500)
                                {
                                    shareData.CpuSbzs.DataValue = (sbzs_fanTorQin.Value / 2).ToString("f0");
                                }
                                else
                                {
                                    shareData.CpuSbzs.DataValue = Convert.ToDouble(sbzs_fanTorQin.Value.ToString()).ToString("f0");
                                }
                            }
                            else if (!fanFound)
                            {
                                // Reached only when no sub-hardware so far on this board had fans,
                                // so both speeds show "0".
                                shareData.CpuFszs.DataValue = "0";
                                shareData.CpuSbzs.DataValue = "0";
                            }
                        }
                    }
                    //获取nvidia显卡信息
                    else if (hardware.HardwareType == HardwareType.GpuNvidia)
                    {
                        foreach (ISensor sensor in hardware.Sensors)
                        {
                            // Sensors with a null value are skipped. Only sensors named "GPU Core"
                            // are read, and each feeds at most one of temperature, clock or load.
                            if (sensor.Value != null)
                            {
                                if (sensor.SensorType == SensorType.Temperature && sensor.Name == "GPU Core")
                                {
                                    if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
                                    {
                                        shareData.GpuWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                        shareData.GpuWenDu.DataUnit = "℃";
                                    }
                                    else
                                    {
                                        shareData.GpuWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("f0");
                                        shareData.GpuWenDu.DataUnit = "°F";
                                    }
                                }
                                else if (sensor.SensorType == SensorType.Clock && sensor.Name == "GPU Core")
                                {
                                    shareData.GpuSpeed.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                }
                                else if (sensor.SensorType == SensorType.Load && sensor.Name == "GPU Core")
                                {
                                    shareData.GpuFuzai.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                }
                            }
                        }
                    }
                    //获取AMD显卡信息
                    else if (hardware.HardwareType == HardwareType.GpuAmd)
                    {
                        foreach (ISensor sensor in hardware.Sensors)
                        {
                            // The same null skip and "GPU Core" matching apply as for the previous
                            // GPU type.
                            if (sensor.Value != null)
                            {
                                if (sensor.SensorType == SensorType.Temperature && sensor.Name == "GPU Core")
                                {
                                    if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
                                    {
                                        shareData.GpuWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                        shareData.GpuWenDu.DataUnit = "℃";
                                    }
                                    else
                                    {
                                        shareData.GpuWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("f0");
                                        shareData.GpuWenDu.DataUnit = "°F";
                                    }
                                }
                                else if (sensor.SensorType == SensorType.Clock && sensor.Name == "GPU Core")
                                {
                                    shareData.GpuSpeed.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                }
                                else if (sensor.SensorType == SensorType.Load && sensor.Name == "GPU Core")
                                {
                                    shareData.GpuFuzai.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                }
                            }
                        }
                    }
                    else if (hardware.HardwareType == HardwareType.GpuIntel)//获取Intel显卡信息
                    {
                        foreach (ISensor sensor in hardware.Sensors)
                        {
                            if (sensor.Value != null)
                            {
                                // This GPU type also reads power from the sensor named "GPU
                                // Power", kept to one decimal.
                                if (sensor.SensorType == SensorType.Power && sensor.Name == "GPU Power")
                                {
                                    shareData.GpuPower.DataValue = Convert.ToDouble(sensor.Value).ToString("f1");
                                }
                                if (sensor.SensorType == SensorType.Load && sensor.Name == "D3D 3D")
                                {

                                }
                                else if (sensor.SensorType == SensorType.Temperature && sensor.Name == "GPU Core")
                                {
                                    if (CommLib.SystemSettingModel.TemperatureUnit == (int)TemperatureUnitEnum.摄氏度)
                                    {
                                        shareData.GpuWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                        shareData.GpuWenDu.DataUnit = "℃";
                                    }
                                    else
                                    {
                                        shareData.GpuWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("f0");
                                        shareData.GpuWenDu.DataUnit = "°F";
                                    }

                                }
                                else if (sensor.SensorType == SensorType.Clock && sensor.Name == "GPU Core")
                                {
                                    shareData.GpuSpeed.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                }
                                else if (sensor.SensorType == SensorType.Load && sensor.Name == "GPU Core")
                                {
                                    shareData.GpuFuzai.DataValue = Convert.ToDouble(sensor.Value).ToString("f0");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the message together with the exception and returns, so callers see no
                // exception.
                LogHelper.Error($"获取硬件数据发生错误GetCPUTemp.GetShareData获取硬件信息:{ex.Message}", ex);
            }
        }
    }
}
