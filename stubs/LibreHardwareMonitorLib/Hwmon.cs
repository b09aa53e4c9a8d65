/*
 * Part of the LibreHardwareMonitorLib stand-in: one chip of the Linux hwmon tree, read afresh on each
 * update. Temperatures come in millidegrees, voltages in millivolts, power in microwatts and fans in
 * RPM; they are handed on in °C, V, W and RPM.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace LibreHardwareMonitor.Hardware
{
    internal class HwmonReading
    {
        public SensorType SensorType;
        public int Index;
        public string Label;
        public float Value;
    }

    internal class HwmonChip
    {
        private static readonly Regex InputFile = new Regex(@"^(temp|fan|in|power)(\d+)_(input|average)$");
        private readonly string folder;

        private HwmonChip(string folder)
        {
            this.folder = folder;
            Name = ReadText(Path.Combine(folder, "name"));
        }

        public string Name { get; }

        public bool IsCpu => Name == "coretemp" || Name == "k10temp" || Name == "zenpower";

        public bool IsSuperIo => Name.StartsWith("it8") || Name.StartsWith("nct") || Name.StartsWith("w83") || Name.StartsWith("f71");

        public static List<HwmonChip> ReadAll()
        {
            string hwmon = Path.Combine(Computer.Root, "sys/class/hwmon");
            if (!Directory.Exists(hwmon))
                return new List<HwmonChip>();
            return Directory.GetDirectories(hwmon).OrderBy(d => d).Select(d => new HwmonChip(d)).ToList();
        }

        public List<HwmonReading> Read()
        {
            var readings = new List<HwmonReading>();
            if (!Directory.Exists(folder))
                return readings;
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f))
            {
                Match match = InputFile.Match(Path.GetFileName(file));
                float raw;
                if (!match.Success || !float.TryParse(ReadText(file), NumberStyles.Float, CultureInfo.InvariantCulture, out raw))
                    continue;
                string kind = match.Groups[1].Value;
                int index = int.Parse(match.Groups[2].Value);
                SensorType type = kind == "temp" ? SensorType.Temperature : kind == "fan" ? SensorType.Fan : kind == "in" ? SensorType.Voltage : SensorType.Power;
                if (readings.Any(r => r.SensorType == type && r.Index == index))
                    continue;
                string labelFile = Path.Combine(folder, kind + index + "_label");
                readings.Add(new HwmonReading
                {
                    SensorType = type,
                    Index = index,
                    Label = File.Exists(labelFile) ? ReadText(labelFile) : null,
                    Value = type == SensorType.Fan ? raw : type == SensorType.Power ? raw / 1000000f : raw / 1000f
                });
            }
            return readings;
        }

        private static string ReadText(string file)
        {
            return File.Exists(file) ? File.ReadAllText(file).Trim() : "";
        }
    }
}
