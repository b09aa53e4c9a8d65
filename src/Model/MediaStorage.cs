/*
 * Keeps the program's pictures and videos in media/image and media/video under the program folder,
 * with in-memory lists rebuilt by scanning those folders. Each new file gets an id from the
 * current time down to the millisecond. Pictures are cropped to a centred square and saved; videos
 * are copied and get a PNG cover taken from their first frame by a bundled ffmpeg. The Create
 * methods only write files, and the Add and Remove methods update the lists and raise
 * MediaChangeEvent. There is one instance, built lazily, and it scans both folders when it is
 * built.
 */
using MiteRex.Model.Media;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;

namespace MiteRex.Model
{
    public class MediaStorage
    {
        //媒体文件监听新增或删除事件
        public event Action<string, object, int, int> MediaChangeEvent;
        List<ImageItem> _imageList;
        List<VideoItem> _videoList;

        /// <summary>
        /// Lazy builds the single instance on the first access to Instance, only once even across
        /// threads, and that construction scans both media folders.
        /// </summary>
        private static readonly Lazy<MediaStorage> instance = new Lazy<MediaStorage>(() => new MediaStorage());

        public static MediaStorage Instance => instance.Value;

        public List<ImageItem> ImageList { get => _imageList; set => _imageList = value; }
        public List<VideoItem> VideoList { get => _videoList; set => _videoList = value; }

        private MediaStorage()
        {
            Init();
        }

        /// <summary>
        /// 获得一个媒体文件的编号
        /// </summary>
        /// <returns></returns>
        private string getMediaId()
        {
            // Seventeen digits from the year down to the millisecond, so file names sort by
            // creation time; two calls in the same millisecond return the same id.
            return DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }

        /// <summary>
        /// 初始化本地视频图片文件
        /// </summary>
        public void Init()
        {
            // Fresh lists replace the old ones, so calling this again drops the in-memory items
            // and reflects only what is on disk now.
            ImageList = new List<ImageItem>();
            VideoList = new List<VideoItem>();
            DirectoryInfo di = new DirectoryInfo(getImageFolder());
            foreach (FileInfo file in di.GetFiles())
            {
                string extension = file.Extension.ToLower();
                // The extension is lower-cased first, so ".PNG" matches, but other image types
                // such as ".jpeg" or ".bmp" are left out.
                if (extension == ".jpg" || extension == ".gif" || extension == ".png")
                {
                    ImageList.Add(new ImageItem { FilePath = file.FullName,
                        Id = Path.GetFileNameWithoutExtension(file.Name)
                    });
                }
            }
            DirectoryInfo videoDi = new DirectoryInfo(getVideoFolder());
            foreach(FileInfo file in videoDi.GetFiles())
            {
                string extension = file.Extension.ToLower();
                // Only video extensions pass, so the PNG covers kept in this same folder are never
                // listed as videos.
                if (extension == ".mp4" || extension == ".avi")
                {
                    // The id comes from the file name, matching the names the Create methods
                    // write, so a rescan gives the same ids; the cover path is built from the id
                    // without checking that the PNG exists.
                    string id= Path.GetFileNameWithoutExtension(file.Name);
                    VideoList.Add(new VideoItem {
                        FilePath = file.FullName,
                        Id = id,
                        ImageCover = Path.Combine(videoDi.FullName, $"{id}.png")
                    });
                }
            }
        }

        /// <summary>
        /// 创建图片媒体的item并保存到文件中
        /// </summary>
        /// <param name="imageFile"></param>
        /// <returns></returns>
        public ImageItem CreateImageItem(FileInfo imageFile)
        {
            //图片处理位 1:1
            string id= getMediaId();
            // The saved copy keeps the source extension. The new item is not in ImageList, and no
            // event fires, until it is passed to AddImage.
            string newPath= Path.Combine(getImageFolder(), id + imageFile.Extension);
            CropToSquare(imageFile.FullName, newPath);
            return new ImageItem
            {
                FilePath = newPath,
                Id = id
            };
        }

        /// <summary>
        /// 创建视频媒体的item并保存到文件中
        /// </summary>
        /// <param name="videoFile"></param>
        /// <returns></returns>
        public VideoItem CreateVideoItem(FileInfo videoFile)
        {
            string id = getMediaId();

            //保存视频封面
            string coverPath= Path.Combine(getVideoFolder(), id + ".png");
            // The cover is taken from the source file before the copy and written next to where
            // the copied video will go.
            CreateVideoCover(videoFile, coverPath);

            //复制视频
            string newFilePath = Path.Combine(getVideoFolder(), id + videoFile.Extension);
            // If a file with this name already exists, the copy is skipped and the item points to
            // that existing file.
            if (!File.Exists(newFilePath))
                videoFile.CopyTo(newFilePath);
            return new VideoItem
            {
                FilePath = newFilePath,
                Id = id,
                ImageCover = coverPath
            };
        }

        /// <summary>
        /// 保存视频封面
        /// </summary>
        /// <param name="videoFile"></param>
        /// <param name="imageFilePath"></param>
        public void CreateVideoCover(FileInfo videoFile, string imageFilePath)
        {
            //保存视频封面
            ExtractFirstFrame(videoFile.FullName, imageFilePath);
        }

        /// <summary>
        /// 添加图片到本地
        /// </summary>
        /// <param name="item"></param>
        public void AddImage(ImageItem item)
        {
            ImageList.Add(item);
            // The event fires after the item is in the list, so handlers already see it in
            // ImageList.
            MediaChangeEvent?.Invoke("add",item,item.Width,item.Height);
        }

        /// <summary>
        /// 添加视频到本地
        /// </summary>
        /// <param name="item"></param>
        public void AddVideo(VideoItem item)
        {
            VideoList.Add(item);
            MediaChangeEvent?.Invoke("add", item, item.Width, item.Height);
        }

        public void RemoveImage(ImageItem item)
        {
            // The list and the listeners change before the file is deleted, so if the deletion
            // throws, the item is already gone from memory.
            ImageList.Remove(item);
            MediaChangeEvent?.Invoke("remove", item, 0, 0);
            File.Delete(item.FilePath);
        }

        public void RemoveVideo(VideoItem item)
        {
            VideoList.Remove(item);
            MediaChangeEvent?.Invoke("remove", item, 0, 0);
            File.Delete(item.FilePath);
            // The cover PNG is deleted along with the video; File.Delete does not throw when a
            // file is absent.
            File.Delete(item.ImageCover);
        }


        public void RemoveImageById(string id)
        {
            // Only the list changes here: no event fires and no file is deleted. When no item
            // matches, Find returns null and Remove finds nothing to take out.
            ImageItem itemFind = ImageList.Find(t => t.Id == id);
            ImageList.Remove(itemFind);
        }

        public void RemoveVideoById(string id)
        {
            VideoItem itemFind = VideoList.Find(t => t.Id == id);
            VideoList.Remove(itemFind);
        }



        /// <summary>
        /// 剪裁图片方形图
        /// </summary>
        /// <param name="imagePath"></param>
        /// <param name="savePath"></param>
        public void CropToSquare(string imagePath, string savePath)
        {
            // FromFile keeps the source file locked until the Dispose call below.
            System.Drawing.Image image = System.Drawing.Image.FromFile(imagePath);

            // For example, a 1920×1080 picture gives a side of 1080, x = 420 and y = 0, so the
            // middle 1080×1080 block is kept. With an odd difference, such as 101×100, integer
            // division gives x = 0 and the extra column is cut from the right.
            int minSideLength = Math.Min(image.Width, image.Height);
            int x = (image.Width - minSideLength) / 2;
            int y = (image.Height - minSideLength) / 2;
            System.Drawing.Rectangle cropRectangle = new System.Drawing.Rectangle(x, y, minSideLength, minSideLength);

            System.Drawing.Bitmap croppedImage = new System.Drawing.Bitmap(minSideLength, minSideLength);

            using (System.Drawing.Graphics graphics =
                System.Drawing.Graphics.FromImage(croppedImage))
            {
                // The source rectangle maps onto the whole new bitmap at the same size, so pixels
                // are copied without scaling.
                graphics.DrawImage(image,
                    new System.Drawing.Rectangle(0, 0,
                        minSideLength, minSideLength), cropRectangle,
                    System.Drawing.GraphicsUnit.Pixel);
            }
            // RawFormat carries the source's encoding, so a PNG stays PNG and a JPEG stays JPEG
            // whatever extension the save path has.
            ImageFormat format = image.RawFormat;
            // 保存图像
            croppedImage.Save(savePath, format);

            // 释放资源
            image.Dispose();
            croppedImage.Dispose();
        }

        /// <summary>
        /// 获得视频文件夹
        /// </summary>
        /// <returns></returns>
        public string getVideoFolder()
        {
            // The folder is created on demand, so Init can list it even on the first run; every
            // call checks the disk again.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "media", "video");
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }

        /// <summary>
        /// 获得图片文件夹
        /// </summary>
        /// <returns></returns>
        public string getImageFolder()
        {
            string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "media", "image");
            if (!Directory.Exists(Folder))
            {
                Directory.CreateDirectory(Folder);
            }
            return Folder;
        }

        /// <summary>
        /// 截取视频首帧
        /// </summary>
        /// <param name="inputFilePath"></param>
        /// <param name="outputFilePath"></param>
        public static void ExtractFirstFrame(string inputFilePath, string outputFilePath)
        {
            // 构建命令行参数
            string ffmpegPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Lib", "ffmpeg", "v4", "ffmpeg.exe");
            // Both paths are quoted so that spaces survive; -vframes 1 stops after one frame, and
            // ffmpeg picks the image format from the output extension.
            string arguments = $"-i \"{inputFilePath}\" -vframes 1 \"{outputFilePath}\"";

            // 创建一个 ProcessStartInfo 对象，以运行 FFmpeg
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = ffmpegPath,
                Arguments = arguments,
                RedirectStandardOutput = true,  // 重定向输出流以获取输出
                RedirectStandardError = true,   // 重定向错误流以获取错误信息
                UseShellExecute = false,        // 禁用操作系统 shell
                CreateNoWindow = true           // 不创建窗口
            };

            // 启动 FFmpeg 进程
            Process process = new Process
            {
                StartInfo = startInfo
            };

            // With UseShellExecute off, a missing ffmpeg.exe makes Start throw rather than return.
            process.Start();

            // 同时读取输出流，避免缓冲区写满导致进程阻塞
            var outputTask = process.StandardOutput.ReadToEndAsync();
            var errorTask = process.StandardError.ReadToEndAsync();

            // 等待 FFmpeg 进程结束
            process.WaitForExit();

            // 读取 FFmpeg 输出（如果需要）
            int exitCode = process.ExitCode;
            // Result blocks until each reader has reached the end of its stream.
            string output = outputTask.Result;
            string error = errorTask.Result;
            process.Dispose();
            if (exitCode != 0)
                throw new InvalidOperationException("ffmpeg: " + error);
        }

    }
}
