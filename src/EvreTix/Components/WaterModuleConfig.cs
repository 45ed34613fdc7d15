/*
 * Maps the watermark settings file onto WaterConfig through SiteConfig.Read.
 */
using System.Xml.Serialization;

namespace EvreTix.Components
{
    /// <summary>
    /// 水印配置：Config/Water.config，每次使用时读取
    /// </summary>
    public static class WaterModuleConfig
    {
        /// <summary>
        /// Each access parses the file again. DrawFont keeps one copy in a local so that all its
        /// values come from the same read.
        /// </summary>
        public static WaterConfig WaterConfig { get { return SiteConfig.Read<WaterConfig>("Water.config"); } }
    }

    [XmlRoot("WaterConfig")]
    public class WaterConfig
    {
        public bool IsUsed;
        /// <summary>
        /// 1 为图片水印，其他为文字水印
        /// </summary>
        public string WaterClass;
        public string imgLogo;
        public string WaterWord;
        /// <summary>
        /// 字体：System.Drawing.Text.GenericFontFamilies 的值
        /// </summary>
        public int WaterWordType;
        /// <summary>
        /// 水印位置：1-9，从左上到右下
        /// </summary>
        public int lopostion;
    }
}
