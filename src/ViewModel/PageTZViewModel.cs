/*
 * An empty view model, registered in ViewModelLocator and exposed as VMTZ.
 */
namespace MiteRex.ViewModel
{
    public class PageTZViewModel
    {
        public PageTZViewModel()
        {
            
        }
    }
}
