using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace MiteRex.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        private static ViewModelLocator _default;
        public static ViewModelLocator Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new ViewModelLocator();
                }
                return _default;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<VMHardWare>();
            SimpleIoc.Default.Register<PageTZViewModel>();
        }

        /// <summary>
        /// 依赖注入的MainViewModel
        /// </summary>
        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }
        /// <summary>
        /// 依赖注入的HardWare
        /// </summary>
        public VMHardWare VMHardWare
        {
            get
            {
                return ServiceLocator.Current.GetInstance<VMHardWare>();
            }
        }

        public PageTZViewModel VMTZ
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PageTZViewModel>();
            }
        }

        public static void Cleanup()
        {
        }
    }
}
