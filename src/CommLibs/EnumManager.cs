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

    /// <summary>
    /// 硬件界面当前显示的数据项
    /// </summary>
    public enum DisplayItem
    {
        CpuFuZai,
        CpuHxWenDu,
        CpuVoltage,
        CpuPower,
        CpuSpeed,
        CpuFszs
    }

    /// <summary>
    /// 主板厂商
    /// </summary>
    public enum BaseBoardType
    {
        Other,
        ASUSTeK,
        汉嘉
    }

    /// <summary>
    /// 温度单位：1为摄氏度，0为华氏度
    /// </summary>
    public enum TemperatureUnitEnum
    {
        华氏度 = 0,
        摄氏度 = 1
    }
}
