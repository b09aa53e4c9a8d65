/*
 * Copies a chosen picture or video into the LocalVideo folder under the program directory and
 * previews the copy with a live sensor value laid over it. For pictures, a 400x400 box lets the
 * user pan by dragging, zoom with the wheel and rotate in 90° steps. Each change re-renders the
 * box into cutImgInfo. TbOk_Click writes that last capture to a new PNG, deletes the previous copy
 * and points the preview at the PNG. Save hands back the relative path in ImageVideoUrl. Cancel
 * deletes whatever file is current.
 */
using MiteRex.Base;
using MiteRex.CommLibs;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace MiteRex.CustomerControls.ImageTZ
{
    /// <summary>
    /// PageTZ.xaml 的交互逻辑
    /// </summary>
    public partial class PageTZ : Window
    {
        /// <summary>
        /// 裁剪图片信息
        /// </summary>
        private CutImgInfo cutImgInfo;

        /// <summary>
        /// 调整次数
        /// </summary>
        public long TiaoZhengTimes;

        /// <summary>
        /// 旋转角度
        /// </summary>
        public int JiaoDu;

        /// <summary>
        /// 修改完成后的文件地址
        /// </summary>
        public string ImageVideoUrl;

        /// <summary>
        /// 临时图片地址
        /// </summary>
        private string strTempUrl = AppDomain.CurrentDomain.BaseDirectory.Replace(@"\", "/") + @"Temp/";

        public PageTZ()
        {
            InitializeComponent();
        }

        public PageTZ(string ShowFileName)
        {
            try
            {
                // The handler touches myImg, so it depends on InitializeComponent having run by
                // the time a change is raised.
                CommLib.ShareData.PropertyChanged += ShareData_PropertyChanged;
                Closed += (s, e) => CommLib.ShareData.PropertyChanged -= ShareData_PropertyChanged;
                InitializeComponent();
                // The extension is lower-cased so that the later EndsWith checks on SourceUrl
                // match upper-case extensions too. The new name is a twelve-digit timestamp to the
                // second plus that extension.
                var TypeFileMake = Path.GetExtension(ShowFileName).ToLower();
                string fileName = DateTime.Now.ToString("yyMMddHHmmss") + TypeFileMake;
                string savePathLocalVideo = AppDomain.CurrentDomain.BaseDirectory.Replace(@"\", "/") + "LocalVideo/";
                // CreateDirectory is only reached when the folder is missing, so the first copy in
                // a fresh install does not fail.
                if (!Directory.Exists(savePathLocalVideo))
                {
                    Directory.CreateDirectory(savePathLocalVideo);
                }
                string SaveFilePathName = AppDomain.CurrentDomain.BaseDirectory.Replace(@"\", "/") + "LocalVideo/" + fileName;
                // File.Copy does not overwrite, so a second copy within the same second throws on
                // the name clash; the catch below logs it and the dialog stays without a source.
                File.Copy(ShowFileName, SaveFilePathName);
                // SourceUrl is kept relative with a leading slash; other methods prefix it with
                // StartupPath to get the absolute file path.
                myImg.SourceUrl = "/LocalVideo/" + fileName;
                // Only mp4 and avi are treated as video; every other extension goes to the image
                // branch, even if it is not a picture.
                if (TypeFileMake.EndsWith(".mp4") || TypeFileMake.EndsWith(".avi"))
                {
                    myImg.ImgType = ImageVideo.ImageType.Video;
                    myImg.DataType = ImageVideo.ShowType.NONE;
                    Tb_顺时针旋转90度.IsEnabled = true;
                    Tb_逆时针旋转90度.IsEnabled = true;
                }
                else
                {
                    Tb_顺时针旋转90度.IsEnabled = true;
                    Tb_逆时针旋转90度.IsEnabled = true;
                    myImg.ImgType = ImageVideo.ImageType.Image;
                }
                myImg.Stretch = ImageVideo.StretchType.Fill;
                // Value and unit are copied once here; afterwards ShareData_PropertyChanged
                // refreshes only the value.
                if (CommLib.ShareData.CurrentShowData != null)
                {
                    myImg.DataVaule = CommLib.ShareData.CurrentShowData.DataValue;
                    myImg.DataUnit = CommLib.ShareData.CurrentShowData.DataUnit;
                }
                // For these picture types, the crop box replaces the preview straight away and
                // loads the copied file, so the user starts in crop mode.
                if (myImg.SourceUrl.EndsWith(".jpg") || myImg.SourceUrl.EndsWith(".png") || myImg.SourceUrl.EndsWith(".bmp") || myImg.SourceUrl.EndsWith(".gif"))
                {
                    myImg.Visibility = Visibility.Hidden;
                    ImageCut.Visibility = Visibility.Visible;
                    SoureceImage.Source = Utils.FileHelper.CreateBitmapImage(System.Windows.Forms.Application.StartupPath + myImg.SourceUrl);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.StackTrace);
            }
        }
        private void ShareData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only these four shared properties refresh the overlay. The value is always read
                // from CurrentShowData, whichever of the four changed.
                if (e.PropertyName == "CpuWenDu" || e.PropertyName == "Voltage" || e.PropertyName == "CpuFuZai" || e.PropertyName == "CpuPower")
                {
                    if (CommLib.ShareData.CurrentShowData != null)
                    {
                        myImg.DataVaule = CommLib.ShareData.CurrentShowData.DataValue;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.ToString());
            }
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 完成时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtSaveSZ_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult closes a window opened with ShowDialog, so the caller reads
                // ImageVideoUrl afterwards.
                ImageVideoUrl = myImg.SourceUrl;
                DialogResult = true;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtCancelSZ_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The deleted file is whichever SourceUrl points at now: the original copy, or the
                // latest cropped PNG.
                DialogResult = false;
                if (File.Exists(System.Windows.Forms.Application.StartupPath + myImg.SourceUrl))
                {
                    File.Delete(System.Windows.Forms.Application.StartupPath + myImg.SourceUrl);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 点击时进入裁剪层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbCaiJian_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Re-enters crop mode on the current file and reloads it from disk, so earlier
                // crops become the new starting image; the zoom, pan and rotation start afresh.
                if (myImg.SourceUrl.EndsWith(".jpg") || myImg.SourceUrl.EndsWith(".png") || myImg.SourceUrl.EndsWith(".bmp") || myImg.SourceUrl.EndsWith(".gif"))
                {
                    myImg.Visibility = Visibility.Hidden;
                    ImageCut.Visibility = Visibility.Visible;
                    scaler.ScaleX = scaler.ScaleY = 1;
                    transer.X = transer.Y = 0;
                    rotater.Angle = 0;
                    //显示原始图片
                    SoureceImage.Source = Utils.FileHelper.CreateBitmapImage(System.Windows.Forms.Application.StartupPath + myImg.SourceUrl);
                }
                else
                {
                    Message.Show((string)Application.Current.FindResource("Txt_该文件格式不支持裁剪"));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.StackTrace);
            }
        }
        /// <summary>
        /// 获取图片裁剪信息
        /// </summary>
        /// <param name="cut"></param>
        private void MyImageDealer_OnCutImaging(CutImgInfo cut)
        {
            // Keeps only the latest capture; TbOk_Click encodes whatever was stored last.
            this.cutImgInfo = cut;
        }

        /// <summary>
        /// 点击完成剪切
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Does nothing to the files unless the crop box is showing, so a second click
                // after saving only shows a message.
                if (ImageCut.Visibility == Visibility.Visible)
                {
                    // Unlike the checks that open the crop box, gif is absent here, so a gif can
                    // be panned but reaches the unsupported-format message.
                    if (myImg.SourceUrl.EndsWith(".jpg") || myImg.SourceUrl.EndsWith(".png") || myImg.SourceUrl.EndsWith(".bmp"))
                    {
                        ImageCut.Visibility = Visibility.Hidden;
                        //保存裁剪后图片
                        string fileName = DateTime.Now.ToString("yyMMddHHmmss") + ".png";
                        // The PNG gets a new timestamp name, so it does not overwrite the copy it
                        // replaces.
                        using (FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory.Replace(@"\", "/") + "/LocalVideo/" + fileName, FileMode.Create))
                        {
                            //PNG编码器
                            PngBitmapEncoder encoder = new PngBitmapEncoder();
                            //将截图放入
                            encoder.Frames.Add(BitmapFrame.Create(this.cutImgInfo.Bitmap));
                            //保存截图
                            encoder.Save(fs);
                        }

                        //删除之前的原文件
                        if (File.Exists(System.Windows.Forms.Application.StartupPath + myImg.SourceUrl))
                        {
                            try
                            {
                                // A failed delete is logged but does not stop the switch to the
                                // new PNG.
                                File.Delete(System.Windows.Forms.Application.StartupPath + myImg.SourceUrl);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error("裁剪图片后,删除原文件失败:" + ex.Message, ex);
                            }
                        }
                        // The preview now shows the cropped PNG as a plain image without the data
                        // overlay. Rotation is disabled until crop mode is entered again.
                        myImg.SourceUrl = "/LocalVideo/" + fileName;
                        myImg.ImgType = ImageVideo.ImageType.Image;
                        myImg.Visibility = Visibility.Visible;
                        myImg.CornerRadius = 0;
                        myImg.DataType = ImageVideo.ShowType.NONE;
                        Tb_顺时针旋转90度.IsEnabled = false;
                        Tb_逆时针旋转90度.IsEnabled = false;
                    }
                    else
                    {
                        Message.Show((string)Application.Current.FindResource("Txt_该文件格式不支持裁剪"));
                        ImageCut.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    Message.Show((string)Application.Current.FindResource("Txt_未对文件进行裁剪"));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// 按右转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbShun_Click(object sender, RoutedEventArgs e)
        {
            // The centre is half the laid-out size of the image box, so each click turns the view
            // a quarter turn about the middle of the box. The capture is then refreshed.
            this.rotater.CenterX = SoureceImage.ActualWidth / 2;
            this.rotater.CenterY = SoureceImage.ActualHeight / 2;
            this.rotater.Angle += 90;
            this.CutImage();
        }

        /// <summary>
        /// 按左旋转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbNi_Click(object sender, RoutedEventArgs e)
        {
            this.rotater.CenterX = SoureceImage.ActualWidth / 2;
            this.rotater.CenterY = SoureceImage.ActualHeight / 2;
            this.rotater.Angle -= 90;
            this.CutImage();
        }

        /// <summary>
        /// 按取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbCancel_Click(object sender, RoutedEventArgs e)
        {
            ImageCut.Visibility = Visibility.Hidden;
            myImg.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// moveStart holds the last cursor position in ImageCut coordinates. mouseDown marks a drag
        /// in progress.
        /// </summary>
        Point moveStart;
        bool mouseDown = false;

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SoureceImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing keeps MouseMove events coming to the box while the button is held.
            ImageCut.CaptureMouse();
            this.mouseDown = true;
            moveStart = e.GetPosition(ImageCut);
            Console.WriteLine(string.Format("x={0},y={1}", this.moveStart.X, this.moveStart.Y));
        }

        /// <summary>
        /// 鼠标移出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SoureceImage_MouseLeave(object sender, MouseEventArgs e)
        {
            this.mouseDown = false;
            ImageCut.ReleaseMouseCapture();
            Console.WriteLine("[SoureceImage_MouseLeave]");
        }

        /// <summary>
        /// 图片移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SoureceImage_MouseMove(object sender, MouseEventArgs e)
        {
            // Without capture, no button press began in the box, so nothing is panned or
            // re-rendered.
            if (!ImageCut.IsMouseCaptured)
            {
                return;
            }
            Point cursor = e.GetPosition(ImageCut);
            if (this.mouseDown && e.LeftButton == MouseButtonState.Pressed)
            {
                // Both points are mapped into the image's own coordinates, which undoes the
                // current scale and translation.
                Point start = ImageCut.TranslatePoint(moveStart, SoureceImage);
                Point end = ImageCut.TranslatePoint(cursor, SoureceImage);
                Console.WriteLine("moveStart=(" + moveStart.X.ToString("F2") + "," + moveStart.Y.ToString("F2") + "),mouseEnd=(" + cursor.X.ToString("F2") + "," + cursor.Y.ToString("F2") + "),start=(" + start.X.ToString("F2") + "," + start.Y.ToString("F2") + "),end=(" + end.X.ToString("F2") + "," + end.Y.ToString("F2") + ")");
                // The local delta is multiplied back by the scale to get screen pixels. For
                // example, a 10 px drag at scale 2 maps to 5 local units, times 2 gives 10, so the
                // image follows the cursor. The Y step also uses ScaleX, which equals ScaleY
                // because the wheel changes both by the same amount.
                transer.X += (end.X - start.X) * scaler.ScaleX;
                transer.Y += (end.Y - start.Y) * scaler.ScaleX;

                // Resetting the start point each move makes each step add only the distance since
                // the last event.
                moveStart = cursor;
            }
            CutImage();
        }
        /// <summary>
        /// 鼠标滚轮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SoureceImage_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // One standard wheel notch has a Delta of 120, which gives a zoom step of 0.12.
            // Scrolling down gives a negative step.
            double val = e.Delta * 0.001;
            TransformGroup group = SoureceImage.RenderTransform as TransformGroup;
            ScaleTransform scale = group.Children[0] as ScaleTransform;

            Point cursor = e.GetPosition(SoureceImage);

            // A step that would take the scale below 0.1 is ignored as a whole, so the scale never
            // drops below that.
            if (scale.ScaleX + val < 0.1)
                return;

            scale.ScaleX += val;
            scale.ScaleY += val;
            TranslateTransform trans = group.Children[1] as TranslateTransform;
            // Scale is applied before translation, so a local point p is drawn at p*s+t. Raising s
            // by val moves it by p*val, and subtracting cursor*val keeps the point under the
            // cursor in place.
            trans.X = trans.X + -1 * cursor.X * val;
            trans.Y = trans.Y + -1 * cursor.Y * val;
            CutImage();
        }
        /// <summary>
        /// 鼠标左键弹起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SoureceImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing capture makes further moves return early; a final capture is taken after
            // the drag.
            ImageCut.ReleaseMouseCapture();
            this.mouseDown = false;
            CutImage();
        }
        /// <summary>
        /// 图片加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SoureceImage_Loaded(object sender, RoutedEventArgs e)
        {
            CutImage();
        }
        /// <summary>
        /// Renders the image element at its declared 400x400 size into a bitmap and stores it as
        /// the current crop through MyImageDealer_OnCutImaging. Any failure is logged and the
        /// previous capture is kept.
        /// </summary>
        public void CutImage()
        {
            if (SoureceImage.Source == null) return;
            try
            {
                // The size comes from Width and Height, not the actual size, so every capture is
                // 400x400 at 96 DPI.
                RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)SoureceImage.Width, (int)SoureceImage.Height, 96, 96, PixelFormats.Default);
                renderBitmap.Render(SoureceImage);

                // The rectangle covers the whole bitmap, so the crop has the same size as the
                // render, and X and Y are always 0.
                CroppedBitmap bitmap = new CroppedBitmap(renderBitmap, new Int32Rect(0, 0, (int)SoureceImage.Width, (int)SoureceImage.Height));
                CutImgInfo info = new CutImgInfo();
                info.Bitmap = bitmap;
                info.Width = SoureceImage.Width;
                info.Height = SoureceImage.Height;
                info.X = 0;
                info.Y = 0;
                MyImageDealer_OnCutImaging(info);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }
    }
}
