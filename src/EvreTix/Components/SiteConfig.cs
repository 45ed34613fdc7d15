/*
 * Deserializes the XML settings files under Config with XmlSerializer. SiteConfig exposes the
 * SiteInfo and SiteOption sections of Site.config, and WaterModuleConfig uses Read for
 * Water.config. Nothing is cached, so every property read opens and parses its file again.
 */
using System.IO;
using System.Web;
using System.Xml.Serialization;

namespace EvreTix.Components
{
    /// <summary>
    /// 网站配置：Config/Site.config，每次使用时读取，修改后下一个请求即生效
    /// </summary>
    public static class SiteConfig
    {
        public static SiteInfo SiteInfo { get { return Read<SiteConfigFile>("Site.config").SiteInfo; } }
        /// <summary>
        /// Reading SiteInfo and then SiteOption parses the file twice. Keep one section in a local
        /// when several values must come from the same read.
        /// </summary>
        public static SiteOption SiteOption { get { return Read<SiteConfigFile>("Site.config").SiteOption; } }

        internal static T Read<T>(string fileName)
        {
            // File.OpenRead throws if the file is missing, so a missing settings file fails the
            // caller.
            using (FileStream stream = File.OpenRead(Path.Combine(HttpRuntime.AppDomainAppPath, "Config", fileName)))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// The root element is &lt;SiteConfig&gt;, and its public fields map to child elements with the
    /// same names.
    /// </summary>
    [XmlRoot("SiteConfig")]
    public class SiteConfigFile
    {
        public SiteInfo SiteInfo;
        public SiteOption SiteOption;
    }

    public class SiteInfo
    {
        public string SiteName;
    }

    public class SiteOption
    {
        public string UploadDir;
        public string AdvertisementDir;
        public bool EnableUploadFiles;
        /// <summary>
        /// 允许访问后台的IP，逗号分隔，为空则不限制
        /// </summary>
        public string ManageIPs;
    }
}
