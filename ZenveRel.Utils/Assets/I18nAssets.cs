namespace Assets
{
    /// <summary>
    /// 标记嵌入资源（i18n）所在的程序集
    /// </summary>
    public class I18nAssets
    {
    }
}
