/*
 * Stand-in for LibreHardwareMonitorLib's Computer, reading a Linux machine: the CPU's name and clocks
 * from /proc/cpuinfo, its load from /proc/stat between two updates, memory load from /proc/meminfo,
 * and temperatures, fans, voltages and power from the hwmon tree under /sys/class/hwmon. The folder
 * that holds proc and sys is LIBREHARDWAREMONITOR_ROOT, "/" when it is not set, so that a test can
 * lay out a machine of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LibreHardwareMonitor.Hardware
{
    public class Computer : IComputer
    {
        private readonly List<IHardware> hardware = new List<IHardware>();

        public event HardwareEventHandler HardwareAdded;
        public event HardwareEventHandler HardwareRemoved;

        public bool IsCpuEnabled { get; set; }
        public bool IsControllerEnabled { get; set; }
        public bool IsGpuEnabled { get; set; }
        public bool IsMemoryEnabled { get; set; }
        public bool IsMotherboardEnabled { get; set; }
        public bool IsPsuEnabled { get; set; }

        public IList<IHardware> Hardware => hardware.ToArray();

        internal static string Root => Environment.GetEnvironmentVariable("LIBREHARDWAREMONITOR_ROOT") ?? "/";

        public void Open()
        {
            var chips = HwmonChip.ReadAll();
            if (IsCpuEnabled && File.Exists(Path.Combine(Root, "proc/cpuinfo")))
                Add(new Cpu(chips));
            if (IsMemoryEnabled && File.Exists(Path.Combine(Root, "proc/meminfo")))
                Add(new Memory());
            if (IsMotherboardEnabled)
                Add(new Motherboard(chips));
        }

        public void Close()
        {
            foreach (IHardware item in hardware.ToArray())
            {
                hardware.Remove(item);
                HardwareRemoved?.Invoke(item);
            }
        }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitComputer(this);
        }

        public void Traverse(IVisitor visitor)
        {
            foreach (IHardware item in hardware.ToArray())
                item.Accept(visitor);
        }

        private void Add(IHardware item)
        {
            hardware.Add(item);
            HardwareAdded?.Invoke(item);
        }
    }

    internal class Sensor : ISensor
    {
        public Sensor(SensorType sensorType, string name)
        {
            SensorType = sensorType;
            Name = name;
        }

        public SensorType SensorType { get; }
        public string Name { get; }
        public float? Value { get; set; }
    }

    internal abstract class Hardware : IHardware
    {
        private readonly List<Sensor> sensors = new List<Sensor>();

        protected Hardware(HardwareType hardwareType, string name)
        {
            HardwareType = hardwareType;
            Name = name;
        }

        public HardwareType HardwareType { get; }
        public string Name { get; }
        public ISensor[] Sensors => sensors.ToArray();
        public virtual IHardware[] SubHardware => new IHardware[0];

        public abstract void Update();

        public void Accept(IVisitor visitor)
        {
            visitor.VisitHardware(this);
        }

        /// <summary>Sets a sensor's value, adding the sensor the first time it is read.</summary>
        protected void Set(SensorType sensorType, string name, float? value)
        {
            Sensor sensor = sensors.FirstOrDefault(s => s.SensorType == sensorType && s.Name == name);
            if (sensor == null)
            {
                sensor = new Sensor(sensorType, name);
                sensors.Add(sensor);
            }
            sensor.Value = value;
        }

        protected static string ReadRoot(string path)
        {
            string file = Path.Combine(Computer.Root, path);
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }
    }
}
