/*
 * On/off switches for which hardware readings the device shows, such as CPU and GPU temperature,
 * load, fan speed, memory and water temperature. The guarded properties raise a change notice only
 * when the value really changes. CpuFuZai, CpuPower, CpuVoltage and CpuHxWenDu store their value
 * silently, so bound views do not see changes to those four. MediaDisplayModel builds on this
 * class.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MiteRex.Model
{
    /// <summary>
    /// 硬件信息显示用的类，记录是否显示的开关
    /// </summary>
    [Serializable]
    public class MessageDisplayModel : ObservableObject
    {
        //CPU负载
        private bool cpuFuZai;

        //CPU功率
        private bool cpuPower;

        //CPU电压
        private bool cpuVoltage;

        //CPU温度
        private bool _cpuTemperature;

        //核心温度
        private bool cpuHxWenDu;

        //GPU温度
        private bool _gpuTemperature;

        //GPU负载
        private bool _gpuFuZai;

        //CPU风扇转速
        public bool _cpuFszs;

        //CPU风扇转速
        private bool _cpuSpeed;

        //GPU风扇转速
        private bool _gpuSpeed;

        //内存
        private bool _ram;

        //水温
        private bool _waterTemperature;

        /// <summary>
        /// Static, so one list serves every instance; its entries are the names of bool properties
        /// below, not their values.
        /// </summary>
        public static List<string> Propertys=new List<string> { "CpuTemperature","GpuTemperature","CpuFuZai","GpuFuZai", "CpuSpeed", "GpuSpeed","Ram", "WaterTemperature" , "CpuPower" , "CpuHxWenDu", "CpuVoltage","CpuFszs"};

        /// <summary>
        /// These four setters neither compare nor notify, so a binding shows a new value only when
        /// it next reads the property.
        /// </summary>
        public bool CpuFuZai { get => cpuFuZai; set => cpuFuZai = value; }
        public bool CpuPower { get => cpuPower; set => cpuPower = value; }
        public bool CpuVoltage { get => cpuVoltage; set => cpuVoltage = value; }
        public bool CpuTemperature
        {
            get => _cpuTemperature;
            set
            {
                // Setting the same value returns at once, so no notice is raised and handlers do
                // not rerun when nothing changed.
                if (value == _cpuTemperature) return;
                _cpuTemperature = value;
                RaisePropertyChanged(nameof(CpuTemperature));
            }
        }
        public bool CpuHxWenDu { get => cpuHxWenDu; set => cpuHxWenDu = value; }
        public bool GpuTemperature
        {
            get => _gpuTemperature;
            set
            {
                if (value == _gpuTemperature) return;
                _gpuTemperature = value;
                RaisePropertyChanged(nameof(GpuTemperature));
            }
        }
        public bool GpuFuZai
        {
            get => _gpuFuZai;
            set
            {
                if (value == _gpuFuZai) return;
                _gpuFuZai = value;
                RaisePropertyChanged(nameof(GpuFuZai));
            }
        }
        //CPU风扇
        public bool CpuSpeed
        {
            get => _cpuSpeed;
            set
            {
                if (value == _cpuSpeed) return;
                _cpuSpeed = value;
                RaisePropertyChanged(nameof(CpuSpeed));
            }
        }
        //GPU风扇
        public bool GpuSpeed
        {
            get => _gpuSpeed;
            set
            {
                if (value == _gpuSpeed) return;
                _gpuSpeed = value;
                RaisePropertyChanged(nameof(GpuSpeed));
            }
        }
        //内存
        public bool Ram
        {
            get => _ram;
            set
            {
                if (value == _ram) return;
                _ram = value;
                RaisePropertyChanged(nameof(Ram));
            }
        }
        //水温
        public bool WaterTemperature
        {
            get => _waterTemperature;
            set
            {
                if (value == _waterTemperature) return;
                _waterTemperature = value;
                RaisePropertyChanged(nameof(WaterTemperature));
            }
        }
        /// <summary>
        /// Backed by _cpuFszs, which is a public field, so writes made straight to the field skip
        /// this check and the notice.
        /// </summary>
        public bool CpuFszs { 
            get => _cpuFszs;
            set
            {
                if (value == _cpuFszs) return;
                _cpuFszs = value;
                RaisePropertyChanged(nameof(CpuFszs));
            }
        }

    }
}
