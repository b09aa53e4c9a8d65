/*
 * Keeps one lazily created instance of each page for the application's lifetime and swaps the
 * content of a shared Frame on the UI thread; MainFrame must be assigned before SetCurPage has any
 * effect.
 */
using System.Windows;



namespace MiteRex.Pages
{
    public class PageHelper
    {
        public static System.Windows.Controls.Frame MainFrame;

        private static PageHardWare pageHardWare = null;
        private static PageVideoImage pageVideoImage = null;
        private static PageSetting pageSetting = null;
        /// <summary>
        /// Reusing the cached page keeps its selection and the CommLib delegate registered by its
        /// constructor.
        /// </summary>
        public static PageHardWare GetPageHardWare()
        {
            if (pageHardWare == null)
                pageHardWare = new PageHardWare();

            return pageHardWare;
        }

        public static PageVideoImage GetPageVideoImage()
        {
            if (pageVideoImage == null)
                pageVideoImage = new PageVideoImage();

            return pageVideoImage;
        }

        public static PageSetting GetPageSetting()
        {
            if (pageSetting == null)
                pageSetting = new PageSetting();

            return pageSetting;
        }

        /// <summary>
        /// Dispatcher.Invoke runs synchronously on the UI thread, so a caller waits until the
        /// content is set; a null page or frame is ignored.
        /// </summary>
        public static void SetCurPage(object page)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (MainFrame != null && page != null)
                {
                    MainFrame.Content = page;
                }
            });
        }

    }
}
