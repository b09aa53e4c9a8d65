/*
 * Refreshes LibreHardwareMonitor readings: passed to a computer's Accept, it walks every hardware
 * item, calls Update on it and recurses into sub-hardware, leaving sensors and parameters
 * untouched.
 */
using System.Management;
using LibreHardwareMonitor.Hardware;

namespace MiteRex.Base
{
    public class UpdateVisitor : IVisitor
    {
        public void VisitComputer(IComputer computer)
        {
            computer.Traverse(this);
        }
        public void VisitHardware(IHardware hardware)
        {
            hardware.Update();
            foreach (IHardware subHardware in hardware.SubHardware) subHardware.Accept(this);
        }
        public void VisitSensor(ISensor sensor) { }
        public void VisitParameter(IParameter parameter) { }
    }
}
