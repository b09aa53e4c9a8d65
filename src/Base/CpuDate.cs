/*
 * Holds one bindable row of number, name, value and unit. Each setter stores the value and raises
 * PropertyChanged through MVVM Light's ObservableObject, even when the value is unchanged, so
 * bound views always refresh.
 */
using GalaSoft.MvvmLight;
namespace MiteRex.Base
{
    public class CpuDate:ObservableObject
    {
        private int _TNumber;
        private string _DataName;
        private string _DataValue;
        private string _DataUnit;
        public int TNumber
        {
            get => _TNumber;
            set
            {
                _TNumber = value;
                RaisePropertyChanged(() => TNumber);
            }
        }
        public string DataName
        {
            get => _DataName;
            set
            {
                _DataName = value;
                RaisePropertyChanged(() => DataName);
            }
        }
        public string DataValue
        {
            get => _DataValue;
            set 
            { _DataValue = value;
                RaisePropertyChanged(() => DataValue);
            }
        }
        public string DataUnit
        {
            get => _DataUnit;
            set 
            { 
                _DataUnit = value;
                RaisePropertyChanged(() => DataUnit);
            }
        }
    }
}
