using System.Windows.Media.Imaging;

namespace MiteRex.CustomerControls.ImageTZ
{
    /// <summary>
    /// 裁剪图片信息
    /// </summary>
    public class CutImgInfo
    {
        public BitmapSource Bitmap { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }
}
