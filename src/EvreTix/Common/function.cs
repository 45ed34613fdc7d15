/*
 * Checks the visitor's address against the back-office allow list, which is read from Site.config
 * on every call.
 */
using System.Web;
using EvreTix.Components;

namespace EvreTix.Common
{
    public static class function
    {
        /// <summary>
        /// 访问规则：只有 SiteOption.ManageIPs 中列出的地址可以进入后台（为空则不限制），其他地址得到 403
        /// </summary>
        public static void AccessRule()
        {
            string ips = SiteConfig.SiteOption.ManageIPs;
            HttpContext context = HttpContext.Current;
            if (!string.IsNullOrEmpty(ips) && !StringHelper.FoundCharInArr(ips.Replace(" ", ""), context.Request.UserHostAddress, ","))
            {
                context.Response.StatusCode = 403;
                context.Response.End();
            }
        }
    }
}
