/*
 * Tests GetCPUTemp against a fake machine written to a temporary folder: proc files and
 * sys/class/hwmon chips, found through the LIBREHARDWAREMONITOR_ROOT variable, become the strings
 * stored in CommLib.ShareData. Each test calls ZhongWen, GetCpuOpen and GetShareData, then in
 * finally calls GetCpuClose, clears the variable and deletes the folder. Parallel tests are off
 * for the assembly because these tests share static settings and a process-wide variable.
 */
using MiteRex.Base;
using MiteRex.CommLibs;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SensorTests
{
    /// <summary>
    /// Creates any missing folders before writing.
    /// </summary>
    private static void Write(string root, string path, string text)
    {
        string file = Path.Combine(root, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    [Fact]
    public void ReadingsOfTheMachineLandInShareData()
    {
        string root = Path.Combine(Path.GetTempPath(), "miterex-machine-" + Guid.NewGuid());
        Write(root, "proc/cpuinfo", "processor\t: 0\nvendor_id\t: GenuineIntel\nmodel name\t: Intel(R) Core(TM) i7-9700K CPU @ 3.60GHz\ncpu MHz\t\t: 3600.000\n\n" +
                                    "processor\t: 1\nvendor_id\t: GenuineIntel\nmodel name\t: Intel(R) Core(TM) i7-9700K CPU @ 3.60GHz\ncpu MHz\t\t: 4700.000\n");
        Write(root, "proc/stat", "cpu  100 0 100 800 0 0 0 0 0 0\ncpu0 50 0 50 400 0 0 0 0 0 0\n");
        Write(root, "proc/meminfo", "MemTotal:       16000000 kB\nMemFree:         1000000 kB\nMemAvailable:    4000000 kB\n");
        Write(root, "sys/class/hwmon/hwmon0/name", "coretemp\n");
        Write(root, "sys/class/hwmon/hwmon0/temp1_label", "Package id 0\n");
        Write(root, "sys/class/hwmon/hwmon0/temp1_input", "55000\n");
        Write(root, "sys/class/hwmon/hwmon0/temp2_label", "Core 0\n");
        Write(root, "sys/class/hwmon/hwmon0/temp2_input", "52000\n");
        Write(root, "sys/class/hwmon/hwmon0/power1_input", "35500000\n");
        Write(root, "sys/class/hwmon/hwmon1/name", "nct6798\n");
        Write(root, "sys/class/hwmon/hwmon1/in0_label", "Vcore\n");
        Write(root, "sys/class/hwmon/hwmon1/in0_input", "1200\n");
        Write(root, "sys/class/hwmon/hwmon1/fan1_input", "1200\n");
        Write(root, "sys/class/hwmon/hwmon1/fan2_input", "800\n");
        Write(root, "sys/class/hwmon/hwmon1/fan3_input", "0\n");
        Environment.SetEnvironmentVariable("LIBREHARDWAREMONITOR_ROOT", root);
        try
        {
            CommFuns.ZhongWen();
            GetCPUTemp.GetCpuOpen();
            GetCPUTemp.GetShareData(CommLib.ShareData);
            // Load comes from the change between two samples: total 1000→2000, idle 800→1500, so
            // 300 of 1000 ticks were busy, 30 %.
            Write(root, "proc/stat", "cpu  300 0 200 1500 0 0 0 0 0 0\n");
            GetCPUTemp.GetShareData(CommLib.ShareData);

            ShareData data = CommLib.ShareData;
            Assert.Equal("Intel(R) Core(TM) i7-9700K CPU @ 3.60GHz", data.CpuType.DataValue);
            Assert.Equal("30", data.CpuFuZai.DataValue);
            // 3600 is the first processor's MHz, not the second's 4700.
            Assert.Equal("3600", data.CpuSpeed.DataValue);
            // Core 0's 52000 millidegrees give the core temperature, the package's 55000 the CPU
            // temperature.
            Assert.Equal("52", data.CpuHxWenDu.DataValue);
            Assert.Equal("℃", data.CpuHxWenDu.DataUnit);
            Assert.Equal("55", data.CpuWenDu.DataValue);
            // 1200 mV shows as volts with three decimals; 35500000 µW shows as 35.5 W.
            Assert.Equal("1.200", data.Voltage.DataValue);
            Assert.Equal("35.5", data.CpuPower.DataValue);
            // Memory use counts MemAvailable: (16000000 − 4000000) / 16000000 = 75 %, where
            // MemFree would give 93.75.
            Assert.Equal("75", data.Memory.DataValue);
            // no pump fan and no "cpu fan": the last fan drives the CPU, the other one is the pump
            Assert.Equal("800", data.CpuFszs.DataValue);
            Assert.Equal("1200", data.CpuSbzs.DataValue);

            CommLib.SystemSettingModel.TemperatureUnit = (int)TemperatureUnitEnum.华氏度;
            GetCPUTemp.GetShareData(CommLib.ShareData);
            // Fahrenheit rounds to whole degrees: 52 × 9/5 + 32 = 125.6 → 126, and 55 → 131.
            Assert.Equal("126", data.CpuHxWenDu.DataValue);
            Assert.Equal("131", data.CpuWenDu.DataValue);
            Assert.Equal("℉", data.CpuHxWenDu.DataUnit);
        }
        finally
        {
            // The unit is a shared setting, so it goes back to Celsius for later tests.
            CommLib.SystemSettingModel.TemperatureUnit = (int)TemperatureUnitEnum.摄氏度;
            GetCPUTemp.GetCpuClose();
            Environment.SetEnvironmentVariable("LIBREHARDWAREMONITOR_ROOT", null);
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void ThePumpFanDrivesTheCpuFanReadingAndAFastCpuFanIsHalved()
    {
        string root = Path.Combine(Path.GetTempPath(), "miterex-machine-" + Guid.NewGuid());
        Write(root, "sys/class/hwmon/hwmon0/name", "it8786\n");
        Write(root, "sys/class/hwmon/hwmon0/fan1_label", "CPU Fan\n");
        Write(root, "sys/class/hwmon/hwmon0/fan1_input", "4000\n");
        Write(root, "sys/class/hwmon/hwmon0/fan2_label", "Pump Fan\n");
        Write(root, "sys/class/hwmon/hwmon0/fan2_input", "2500\n");
        Write(root, "sys/class/hwmon/hwmon0/fan3_input", "900\n");
        // a second chip of the board without fans leaves the readings of the first
        Write(root, "sys/class/hwmon/hwmon1/name", "nct6102\n");
        Write(root, "sys/class/hwmon/hwmon1/in0_input", "1200\n");
        Environment.SetEnvironmentVariable("LIBREHARDWAREMONITOR_ROOT", root);
        try
        {
            CommFuns.ZhongWen();
            GetCPUTemp.GetCpuOpen();
            GetCPUTemp.GetShareData(CommLib.ShareData);
            // The fan labelled Pump Fan gives the CPU fan reading, and the CPU Fan's 4000 shows
            // halved, 2000, as the pump speed; fan3's 900 is used for neither.
            Assert.Equal("2500", CommLib.ShareData.CpuFszs.DataValue);
            Assert.Equal("2000", CommLib.ShareData.CpuSbzs.DataValue);
        }
        finally
        {
            GetCPUTemp.GetCpuClose();
            Environment.SetEnvironmentVariable("LIBREHARDWAREMONITOR_ROOT", null);
            Directory.Delete(root, true);
        }
    }
}
