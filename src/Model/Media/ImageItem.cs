namespace MiteRex.Model.Media
{
    /// <summary>
    /// 本地保存的一张图片
    /// </summary>
    public class ImageItem
    {
        public string Id { get; set; }
        public string FilePath { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
