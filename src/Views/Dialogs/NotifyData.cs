namespace MiteRex.Views.Dialogs
{
    /// <summary>
    /// 提示窗口显示的标题和内容
    /// </summary>
    public class NotifyData
    {
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
