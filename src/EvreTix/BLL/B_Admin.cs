/*
 * Sends a visitor who is not signed in with Forms authentication to the login page, with the
 * requested URL in ReturnUrl so that login can send them back to it.
 */
using System.Web;
using System.Web.Security;

namespace EvreTix.BLL
{
    /// <summary>
    /// 管理员：以 Forms 身份验证登录
    /// </summary>
    public class B_Admin
    {
        /// <summary>
        /// 未登录时转到登录页并结束本页
        /// </summary>
        public void CheckIsLogin()
        {
            if (!HttpContext.Current.Request.IsAuthenticated)
            {
                // With endResponse set to true the request stops here, so nothing after the check
                // runs for an anonymous visitor.
                HttpContext.Current.Response.Redirect(FormsAuthentication.LoginUrl + "?ReturnUrl=" + HttpUtility.UrlEncode(HttpContext.Current.Request.RawUrl), true);
            }
        }

        public void CheckLogin()
        {
            CheckIsLogin();
        }
    }
}
