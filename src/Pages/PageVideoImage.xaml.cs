using MiteRex.Base;
using MiteRex.CommLibs;
using MiteRex.CustomerControls.ImageTZ;
using MiteRex.Model;
using MiteRex.Model.Media;
using MiteRex.Utils;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MiteRex.Pages
{
    /// <summary>
    /// 图片视频界面：本地图片视频的列表、添加、预览、删除和下发到屏幕
    /// </summary>
    public partial class PageVideoImage : Page
    {
        /// <summary>
        /// 列表右键的删除菜单
        /// </summary>
        public static MenuItem deleteMenu;

        public PageVideoImage()
        {
            InitializeComponent();
            iv_Preview.MyWidth = CommLib.DefaultCenterImageWidth;
            iv_Preview.MyHeight = CommLib.DefaultCenterHeight;

            deleteMenu = new MenuItem { Header = CommFuns.GetCurLanguage("Txt_删除") };
            deleteMenu.Click += DeleteMenu_Click;
            lb_Media.ContextMenu = new ContextMenu();
            lb_Media.ContextMenu.Items.Add(deleteMenu);

            foreach (ImageItem item in MediaStorage.Instance.ImageList)
                AddMediaItem(item);
            foreach (VideoItem item in MediaStorage.Instance.VideoList)
                AddMediaItem(item);
            MediaStorage.Instance.MediaChangeEvent += MediaStorage_MediaChangeEvent;

            CommLib.DisplayCurImage = DisplayImage;
        }

        private static string GetFilePath(object item) => (item as ImageItem)?.FilePath ?? (item as VideoItem)?.FilePath;

        private void AddMediaItem(object item)
        {
            string thumbnail = (item as VideoItem)?.ImageCover ?? GetFilePath(item);
            var image = new Image { Width = CommLib.DefaultImageWidth, Height = CommLib.DefaultImageHeight };
            try
            {
                image.Source = FileHelper.CreateBitmapImage(thumbnail);
            }
            catch (Exception ex)
            {
                LogHelper.Error("PageVideoImage:加载缩略图失败:" + thumbnail, ex);
            }
            lb_Media.Items.Add(new ListBoxItem { Content = image, Tag = item, ToolTip = Path.GetFileName(GetFilePath(item)) });
        }

        private void MediaStorage_MediaChangeEvent(string action, object item, int width, int height)
        {
            Dispatcher.Invoke(() =>
            {
                if (action == "add")
                    AddMediaItem(item);
                else if (action == "remove")
                    lb_Media.Items.Remove(lb_Media.Items.Cast<ListBoxItem>().FirstOrDefault(i => i.Tag == item));
            });
        }

        /// <summary>
        /// 添加图片或视频
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            string types = string.Join(";", CommLib.ImageTypes.Concat(CommLib.VideoType).Select(t => "*" + t.ToLower()));
            var dialog = new OpenFileDialog { Filter = types + "|" + types };
            if (dialog.ShowDialog() != true || !CommFuns.CompareFileSize(dialog.FileName, 10))
                return;

            var pageTZ = new PageTZ(dialog.FileName) { Owner = Window.GetWindow(this) };
            if (pageTZ.ShowDialog() != true)
                return;
            try
            {
                var file = new FileInfo(System.Windows.Forms.Application.StartupPath + pageTZ.ImageVideoUrl);
                if (file.Extension.ToLower() == ".mp4" || file.Extension.ToLower() == ".avi")
                    MediaStorage.Instance.AddVideo(MediaStorage.Instance.CreateVideoItem(file));
                else
                    MediaStorage.Instance.AddImage(MediaStorage.Instance.CreateImageItem(file));
            }
            catch (Exception ex)
            {
                LogHelper.Error("PageVideoImage.btnAdd_Click:添加文件失败:" + ex.Message, ex);
            }
        }

        private void lb_Media_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string sFile = GetFilePath((lb_Media.SelectedItem as ListBoxItem)?.Tag);
            if (sFile == null)
                return;
            string ext = Path.GetExtension(sFile).ToLower();
            iv_Preview.SourceUrl = sFile.Substring(System.Windows.Forms.Application.StartupPath.Length);
            iv_Preview.ImgType = ext == ".mp4" || ext == ".avi" ? ImageVideo.ImageType.Video : ImageVideo.ImageType.Image;
        }

        /// <summary>
        /// 显示指定文件和时钟选项（由设备连接线程调用）
        /// </summary>
        private void DisplayImage(string sFile, int time)
        {
            Dispatcher.Invoke(() =>
            {
                cb_ShowTime.IsChecked = time == 1;
                lb_Media.SelectedItem = lb_Media.Items.Cast<ListBoxItem>().FirstOrDefault(i => GetFilePath(i.Tag) == sFile);
            });
        }

        private void DeleteMenu_Click(object sender, RoutedEventArgs e)
        {
            object item = (lb_Media.SelectedItem as ListBoxItem)?.Tag;
            // 先停止预览，释放正在播放的文件
            iv_Preview.SourceUrl = "";
            iv_Preview.ImgType = ImageVideo.ImageType.Image;
            try
            {
                if (item is ImageItem)
                    MediaStorage.Instance.RemoveImage((ImageItem)item);
                else if (item is VideoItem)
                    MediaStorage.Instance.RemoveVideo((VideoItem)item);
            }
            catch (Exception ex)
            {
                LogHelper.Error("PageVideoImage.DeleteMenu_Click:删除文件失败:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 下发到屏幕，并记录为最后一次操作
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            string sFile = GetFilePath((lb_Media.SelectedItem as ListBoxItem)?.Tag);
            if (sFile == null)
                return;
            CommLib.LastOpt.DisplayType = 1;
            CommLib.LastOpt.SFile = sFile;
            CommLib.LastOpt.Time = cb_ShowTime.IsChecked == true ? 1 : 0;
            CommFuns.SaveLastOptData();
            Task.Run(() => CommFuns.SetDefaultGIF_LastOptData());
        }
    }
}
