/*
 * Empty view model with no state or behavior of its own.
 */
using GalaSoft.MvvmLight;
using MiteRex.Base;
using MiteRex.CommLibs;

namespace MiteRex.ViewModel
{
    public class VMVideoImage : GalaSoft.MvvmLight.ViewModelBase
    {
        public VMVideoImage()
        {

        }
    }
}
