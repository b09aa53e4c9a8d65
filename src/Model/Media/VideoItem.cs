namespace MiteRex.Model.Media
{
    /// <summary>
    /// 本地保存的一个视频及其封面
    /// </summary>
    public class VideoItem
    {
        public string Id { get; set; }
        public string FilePath { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string ImageCover { get; set; }
    }
}
