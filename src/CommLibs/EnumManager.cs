namespace MiteRex.CommLibs
{
    /// <summary>
    /// 用于声明项目所需要的全局枚举值
    /// </summary>
    class EnumManager
    {
        public EnumManager()
        {
        }
    }
}
