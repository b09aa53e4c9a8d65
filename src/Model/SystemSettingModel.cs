/*
 * Holds program-wide settings such as brightness, language, startup, minimize-on-close,
 * temperature alert and version strings, with change notices for data binding. Default is a shared
 * instance made on the first read. Every construction runs Init, so the defaults come from there.
 * Serialize turns the object into XML text, leaving out the members marked XmlIgnore: connection
 * state, temperature unit and the hardware display switches. If that XML is read back with
 * XmlSerializer, the constructor runs first, so those members return with their defaults.
 */
using GalaSoft.MvvmLight;
using MiteRex.CommLibs;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace MiteRex.Model
{
    /// <summary>
    /// 系统设置的model，用于序列化为xml并本地存储，程序会加载这些配置信息
    /// </summary>
    [Serializable]
    public class SystemSettingModel : ViewModelBase
    {
        /// <summary>
        /// Backs Default; the public constructor still allows other instances beside it.
        /// </summary>
        private static SystemSettingModel _default;
        //默认亮度为50
        private int _brightness = 50;
        //关闭时最小化
        private bool isMinOrClose;
        //是否已连接设备
        private bool _isConnection;
        //是否开机自启
        private bool _isPowerBoot;
        //语言
        private int _language;
        //1为摄氏度，0为华氏度度
        private int _temperatureUnit;
        //是否提示温度
        private bool wenDuHint;
        //判断温度临界值
        private int wenDuThreshold;

        //保存设备显示的硬件参数
        private MessageDisplayModel messageDisplayModel;

        //软件更新版本
        private string softWareVersion;

        //固件版本号
        private string guJianVersion;

        //遥控器版本号
        private string terminalVersion;

        //是否静音
        private bool _MediaVolume;

        /// <summary>
        /// Made on the first read, without locking, and reused afterwards.
        /// </summary>
        public static SystemSettingModel Default
        {
            get
            {
                if (_default == null)
                    _default = new SystemSettingModel();
                return _default;
            }
        }

        public SystemSettingModel()
        {
            // Runs Init, so even an instance built by a serializer starts from the defaults before
            // any stored values are applied.
            Init();
        }

        /// <summary>
        /// 关闭时最小化
        /// </summary>
        [XmlElement(ElementName = "IsMinOrClose")]
        public bool IsMinOrClose
        {
            get => isMinOrClose; set
            {
                isMinOrClose = value;
                RaisePropertyChanged(nameof(IsMinOrClose));
            }
        }

        /// <summary>
        /// 判断是否已连接设备
        /// </summary>
        [XmlIgnore]
        public bool IsConnection
        {
            get => _isConnection; set
            {
                // Only this setter skips unchanged values; the other setters raise a notice on
                // every set.
                if (_isConnection == value) return;
                _isConnection = value;
                RaisePropertyChanged(nameof(IsConnection));
            }
        }

        /// <summary>
        /// 开机自启
        /// </summary>
        [XmlElement(ElementName = "IsPowerBoot")]
        public bool IsPowerBoot
        {
            get =>
                _isPowerBoot;
            set
            {
                _isPowerBoot = value;
                RaisePropertyChanged(nameof(IsPowerBoot));
            }
        }
        /// <summary>
        /// 语言
        /// </summary>
        [XmlElement(ElementName = "Language")]
        public int Language
        {
            get => _language;
            set
            {
                _language = value;
                RaisePropertyChanged(nameof(Language));
            }
        }

        /// <summary>
        /// 默认温度类型
        /// </summary>
        [XmlIgnore]
        public int TemperatureUnit
        {
            // Marked XmlIgnore, so the chosen unit is not written by Serialize.
            get => _temperatureUnit;
            set
            {
                _temperatureUnit = value;
                RaisePropertyChanged(nameof(TemperatureUnit));
            }
        }

        /// <summary>
        /// 默认亮度
        /// </summary>
        [XmlElement(ElementName = "Brightness")]
        public int Brightness
        {
            get => _brightness;
            set
            {
                _brightness = value;
                RaisePropertyChanged(nameof(Brightness));
            }
        }

        /// <summary>
        /// 是否提示温度
        /// </summary>
        [XmlElement(ElementName = "WenDuHint")]
        public bool WenDuHint
        {
            get => wenDuHint;
            set
            {
                wenDuHint = value;
                RaisePropertyChanged(nameof(WenDuHint));
            }
        }

        /// <summary>
        /// 温度提示临界值
        /// </summary>
        [XmlElement(ElementName = "WenDuThreshold")]
        public int WenDuThreshold
        {
            get => wenDuThreshold;
            set
            {
                wenDuThreshold = value;
                RaisePropertyChanged(nameof(WenDuThreshold));
            }
        }

        /// <summary>
        /// 硬件信息显示参数
        /// </summary>
        [XmlIgnore]
        public MessageDisplayModel MessageDisplayModel
        {
            // Init does not set this, so it stays null until assigned, and it is never written to
            // XML.
            get => messageDisplayModel; set
            {
                messageDisplayModel = value;
                RaisePropertyChanged(nameof(MessageDisplayModel));
            }
        }

        /// <summary>
        /// 软件更新版本
        /// </summary>
        [XmlElement(ElementName = "SoftWareVersion")]
        public string SoftWareVersion
        {
            get => softWareVersion; set
            {
                softWareVersion = value;
                RaisePropertyChanged(nameof(SoftWareVersion));
            }
        }



        /// <summary>
        /// 固件版本号
        /// </summary>
        [XmlElement(ElementName = "GuJianVersion")]
        public string GuJianVersion
        {
            get => guJianVersion; set
            {
                guJianVersion = value;
                RaisePropertyChanged(nameof(GuJianVersion));
            }
        }



        /// <summary>
        /// 遥控器版本号
        /// </summary>
        [XmlElement(ElementName = "TerminalVersion")]
        public string TerminalVersion { get => terminalVersion; set
            {
                terminalVersion = value;
                RaisePropertyChanged(nameof(TerminalVersion));
            }
        }

        /// <summary>
        /// 是否静音
        /// </summary>
        [XmlElement(ElementName = "MediaVolume")]
        public bool MediaVolume { 
            get => _MediaVolume;
            set
            {
                _MediaVolume = value;
                RaisePropertyChanged(nameof(MediaVolume));
            }
        }

        /// <summary>
        /// 初始化默认值
        /// </summary>
        public void Init()
        {
            //默认亮度为50
            Brightness = 50;
            //开机自启默认开
            IsPowerBoot = true;
            //关闭时最小化
            IsMinOrClose = true;
            //语言
            Language = 0;
            //默认温度类型是摄氏度
            TemperatureUnit = (int)TemperatureUnitEnum.摄氏度;
            //温度提示临界值
            WenDuHint = true;
            // Alerts are on, with a threshold of 100; the unit of that number is not fixed here.
            WenDuThreshold = 100;

            //软件版本
            SoftWareVersion = "0";
            //固件版本
            GuJianVersion = "0";
            //遥控器版本
            TerminalVersion = "0";
            //是否静音
            MediaVolume = false;
        }


        


        /// <summary>
        /// 将模型序列化为 XML 字符串
        /// </summary>
        public string Serialize()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // GetType() gives the runtime type, so the public read/write members of a derived
            // class are written too.
            XmlSerializer serializer = new XmlSerializer(this.GetType());

            // Because StringWriter reports UTF-16, the XML declaration in the result names utf-16,
            // whatever encoding the text is later saved in.
            using (StringWriter writer = new StringWriter(stringBuilder))
            {
                serializer.Serialize(writer, this);
            }

            // The text holds that declaration and the element names set by the XmlElement
            // attributes, such as Brightness and WenDuThreshold.
            return stringBuilder.ToString();
        }
    }
}
