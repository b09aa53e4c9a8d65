/*
 * Fan speeds of the Super I/O chips the program knows, read through the sensor library: GetData(n)
 * gives the nth fan of that chip on the motherboard in RPM, or 0 when the chip or the fan is absent.
 */
using LibreHardwareMonitor.Hardware;
using System;
using System.Linq;

namespace MiteRex.Base
{
    public class WinRingHelperite8786
    {
        public static int GetData(int n) => SuperIoFan.Read("IT8786", n);
    }

    public class WinRingHelperNCT5532D
    {
        public static int GetData(int n) => SuperIoFan.Read("NCT5532", n);
    }

    public class WinRingHelperNCT6102D
    {
        public static int GetData(int n) => SuperIoFan.Read("NCT6102", n);
    }

    internal static class SuperIoFan
    {
        public static int Read(string chip, int n)
        {
            ISensor fan = GetCPUTemp.computer.Hardware
                .Where(h => h.HardwareType == HardwareType.Motherboard)
                .SelectMany(h => h.SubHardware)
                .Where(h => h.Name.ToUpperInvariant().Contains(chip))
                .SelectMany(h => h.Sensors.Where(s => s.SensorType == SensorType.Fan))
                .ElementAtOrDefault(n - 1);
            return Convert.ToInt32(fan?.Value ?? 0);
        }
    }
}
