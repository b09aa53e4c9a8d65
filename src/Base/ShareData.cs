using GalaSoft.MvvmLight;

namespace MiteRex.Base
{
    public class ShareData:ObservableObject
    {
        private static ShareData _default;
        public static ShareData Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new ShareData();
                }

                return _default;
            }
        }

        public CpuDate CpuWenDu
        {
            get { return _CpuWenDu; }
            set
            {
                _CpuWenDu = value;
                RaisePropertyChanged(() => CpuWenDu);
            }
        }
        private CpuDate _CpuWenDu;
        public CpuDate CpuHxWenDu
        {
            get { return _CpuHxWenDu; }
            set
            {
                _CpuHxWenDu = value;
                RaisePropertyChanged(() => CpuHxWenDu);
            }
        }
        private CpuDate _CpuHxWenDu;
        public CpuDate CpuFuZai
        {
            get { return _CpuFuZai; }
            set
            {
                _CpuFuZai = value;
                RaisePropertyChanged(() => CpuFuZai);
            }
        }
        private CpuDate _CpuFuZai;
        public CpuDate CpuPower
        {
            get { return _CpuPower; }
            set
            {
                _CpuPower = value;
                RaisePropertyChanged(() => CpuPower);
            }
        }
        private CpuDate _CpuPower;
        public CpuDate CpuFszs
        {
            get { return _CpuFszs; }
            set
            {
                _CpuFszs = value;
                RaisePropertyChanged(() => CpuFszs);
            }
        }
        private CpuDate _CpuFszs;
        public CpuDate Memory
        {
            get { return _Memory; }
            set
            {
                _Memory = value;
                RaisePropertyChanged(() => Memory);
            }
        }
        private CpuDate _Memory;
        public CpuDate CpuType
        {
            get { return _CpuType; }
            set
            {
                _CpuType = value;
                RaisePropertyChanged(() => CpuType);
            }
        }
        private CpuDate _CpuType;
        public CpuDate CpuSpeed
        {
            get { return _CpuSpeed; }
            set
            {
                _CpuSpeed = value;
                RaisePropertyChanged(() => CpuSpeed);
            }
        }
        private CpuDate _CpuSpeed;
        public CpuDate Voltage
        {
            get { return _Voltage; }
            set
            {
                _Voltage = value;
                RaisePropertyChanged(() => Voltage);
            }
        }
        private CpuDate _Voltage;
        public CpuDate AmbientNoise
        {
            get { return _AmbientNoise; }
            set
            {
                _AmbientNoise = value;
                RaisePropertyChanged(() => AmbientNoise);
            }
        }
        private CpuDate _AmbientNoise;
        public CpuDate CpuSbzs
        {
            get { return _CpuSbzs; }
            set
            {
                _CpuSbzs = value;
                RaisePropertyChanged(() => CpuSbzs);
            }
        }
        private CpuDate _CpuSbzs;
        public CpuDate CpuJxfs
        {
            get { return _CpuJxfs; }
            set
            {
                _CpuJxfs = value;
                RaisePropertyChanged(() => CpuJxfs);
            }
        }
        private CpuDate _CpuJxfs;

        public CpuDate CurrentShowData
        {
            get { return _CurrentShowData; }
            set
            {
                _CurrentShowData = value;
                RaisePropertyChanged(() => CurrentShowData);
            }
        }
        private CpuDate _CurrentShowData;
        public string SheBei
        {
            get { return _SheBei; }
            set
            {
                _SheBei = value;
                RaisePropertyChanged(() => SheBei);
            }
        }
        private string _SheBei;

        public CpuDate GpuWenDu
        {
            get { return _GpuWenDu; }
            set
            {
                _GpuWenDu = value;
                RaisePropertyChanged(() => GpuWenDu);
            }
        }
        private CpuDate _GpuWenDu;
        public CpuDate GpuFuzai
        {
            get { return _GpuFuzai; }
            set
            {
                _GpuFuzai = value;
                RaisePropertyChanged(() => GpuFuzai);
            }
        }
        private CpuDate _GpuFuzai;
        public CpuDate GpuSpeed
        {
            get { return _GpuSpeed; }
            set
            {
                _GpuSpeed = value;
                RaisePropertyChanged(() => GpuSpeed);
            }
        }
        private CpuDate _GpuSpeed;
        public CpuDate GpuPower
        {
            get { return _GpuPower; }
            set
            {
                _GpuPower = value;
                RaisePropertyChanged(() => GpuPower);
            }
        }
        private CpuDate _GpuPower;
   }
}
