/*
 * Stand-in for LibreHardwareMonitorLib, which no package registry here serves: the types the program
 * calls, reading a Linux machine (see Computer.cs).
 */
namespace LibreHardwareMonitor.Hardware
{
    public enum HardwareType
    {
        Motherboard,
        SuperIO,
        Cpu,
        Memory,
        GpuNvidia,
        GpuAmd,
        GpuIntel
    }

    /// <summary>
    /// Only part of the library's SensorType members; types the library has, such as Current or
    /// Data, are absent here.
    /// </summary>
    public enum SensorType
    {
        Voltage,
        Clock,
        Temperature,
        Load,
        Fan,
        Power
    }

    public delegate void HardwareEventHandler(IHardware hardware);

    public interface IVisitor
    {
        void VisitComputer(IComputer computer);
        void VisitHardware(IHardware hardware);
        void VisitSensor(ISensor sensor);
        void VisitParameter(IParameter parameter);
    }

    public interface IComputer
    {
        void Traverse(IVisitor visitor);
    }

    public interface IHardware
    {
        HardwareType HardwareType { get; }
        string Name { get; }
        ISensor[] Sensors { get; }
        IHardware[] SubHardware { get; }
        void Update();
        void Accept(IVisitor visitor);
    }

    public interface ISensor
    {
        SensorType SensorType { get; }
        string Name { get; }
        float? Value { get; }
    }

    public interface IParameter
    {
    }
}
