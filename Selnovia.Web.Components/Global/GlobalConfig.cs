namespace Selnovia.Web.Global
{
    /// <summary>
    /// 全局配置
    /// </summary>
    public class GlobalConfig
    {
    }
}
