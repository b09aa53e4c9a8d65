/*
 * Part of the LibreHardwareMonitorLib stand-in: the CPU, memory, motherboard and Super I/O items of a
 * Linux machine, with sensors named as the library names them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace LibreHardwareMonitor.Hardware
{
    internal class Cpu : Hardware
    {
        private readonly bool amd;
        private readonly List<HwmonChip> cpuChips;
        private readonly List<HwmonChip> boardChips;
        private long previousTotal = -1;
        private long previousIdle;

        public Cpu(List<HwmonChip> chips) : base(HardwareType.Cpu, CpuInfo("model name").FirstOrDefault() ?? "CPU")
        {
            amd = CpuInfo("vendor_id").FirstOrDefault() == "AuthenticAMD";
            cpuChips = chips.Where(c => c.IsCpu).ToList();
            boardChips = chips.Where(c => c.IsSuperIo).ToList();
        }

        public override void Update()
        {
            int core = 0;
            foreach (string mhz in CpuInfo("cpu MHz"))
                Set(SensorType.Clock, (amd ? "Core #" : "CPU Core #") + ++core, float.Parse(mhz, CultureInfo.InvariantCulture));

            string[] cpu = ReadRoot("proc/stat").Split('\n').FirstOrDefault(l => l.StartsWith("cpu "))?.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (cpu != null)
            {
                long[] ticks = cpu.Skip(1).Take(8).Select(long.Parse).ToArray();
                long total = ticks.Sum(), idle = ticks[3] + (ticks.Length > 4 ? ticks[4] : 0);
                float? load = null;
                if (previousTotal >= 0 && total > previousTotal)
                    load = 100f * (1f - (float)(idle - previousIdle) / (total - previousTotal));
                Set(SensorType.Load, "CPU Total", load);
                previousTotal = total;
                previousIdle = idle;
            }

            foreach (HwmonReading reading in cpuChips.SelectMany(c => c.Read()))
            {
                if (reading.SensorType == SensorType.Temperature)
                    Set(SensorType.Temperature, TemperatureName(reading), reading.Value);
                else if (reading.SensorType == SensorType.Power)
                    Set(SensorType.Power, amd ? "Package" : "CPU Package", reading.Value);
            }
            foreach (HwmonReading reading in boardChips.SelectMany(c => c.Read()))
            {
                if (reading.SensorType == SensorType.Voltage && reading.Label == "Vcore")
                    Set(SensorType.Voltage, "CPU Core", reading.Value);
            }
        }

        private string TemperatureName(HwmonReading reading)
        {
            string label = reading.Label ?? "Temperature #" + reading.Index;
            Match match;
            if (amd)
            {
                if (label == "Tctl" || label == "Tdie")
                    return "Core (Tctl/Tdie)";
                match = Regex.Match(label, @"^Tccd(\d+)$");
                return match.Success ? "CCD" + match.Groups[1].Value + " (Tdie)" : label;
            }
            if (label.StartsWith("Package id"))
                return "CPU Package";
            match = Regex.Match(label, @"^Core (\d+)$");
            return match.Success ? "CPU Core #" + (int.Parse(match.Groups[1].Value) + 1) : label;
        }

        private static IEnumerable<string> CpuInfo(string key)
        {
            return ReadRoot("proc/cpuinfo").Split('\n')
                .Select(l => l.Split(new[] { ':' }, 2))
                .Where(p => p.Length == 2 && p[0].Trim() == key)
                .Select(p => p[1].Trim());
        }
    }

    internal class Memory : Hardware
    {
        public Memory() : base(HardwareType.Memory, "Generic Memory")
        {
        }

        public override void Update()
        {
            var kb = new Dictionary<string, long>();
            foreach (string line in ReadRoot("proc/meminfo").Split('\n'))
            {
                string[] parts = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                long value;
                if (parts.Length >= 2 && long.TryParse(parts[1], out value))
                    kb[parts[0]] = value;
            }
            long total, available;
            if (kb.TryGetValue("MemTotal", out total) && kb.TryGetValue("MemAvailable", out available) && total > 0)
                Set(SensorType.Load, "Memory", 100f * (total - available) / total);
        }
    }

    internal class Motherboard : Hardware
    {
        private readonly IHardware[] subHardware;

        public Motherboard(List<HwmonChip> chips)
            : base(HardwareType.Motherboard, (ReadRoot("sys/class/dmi/id/board_vendor").Trim() + " " + ReadRoot("sys/class/dmi/id/board_name").Trim()).Trim())
        {
            subHardware = chips.Where(c => c.IsSuperIo).Select(c => (IHardware)new SuperIO(c)).ToArray();
        }

        public override IHardware[] SubHardware => subHardware;

        public override void Update()
        {
        }
    }

    internal class SuperIO : Hardware
    {
        private readonly HwmonChip chip;

        public SuperIO(HwmonChip chip) : base(HardwareType.SuperIO, chip.Name.ToUpperInvariant())
        {
            this.chip = chip;
        }

        public override void Update()
        {
            foreach (HwmonReading reading in chip.Read())
            {
                string name = reading.Label;
                if (name == null)
                {
                    if (reading.SensorType == SensorType.Fan)
                        name = "Fan #" + reading.Index;
                    else if (reading.SensorType == SensorType.Voltage)
                        name = "Voltage #" + (reading.Index + 1);
                    else
                        name = reading.SensorType + " #" + reading.Index;
                }
                Set(reading.SensorType, name, reading.Value);
            }
        }
    }
}
