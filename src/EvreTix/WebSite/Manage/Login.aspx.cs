/*
 * Checks the posted name and password and, on success, issues the Forms authentication cookie and
 * sends the browser back.
 */
using System;
using System.Web.Security;
using System.Web.UI.WebControls;
using EvreTix.Components;

/// <summary>
/// 后台登录，管理员在 web.config 的 credentials 中
/// </summary>
public class manage_Login : CustomerPageAction
{
    protected TextBox TxtUserName;
    protected TextBox TxtPassword;
    protected Label LblMessage;

    protected void BtnLogin_Click(object sender, EventArgs e)
    {
        if (FormsAuthentication.Authenticate(TxtUserName.Text, TxtPassword.Text))
        {
            // false makes the cookie last only for the browser session. The redirect goes to
            // ReturnUrl when one is given, otherwise to the default page.
            FormsAuthentication.RedirectFromLoginPage(TxtUserName.Text, false);
        }
        else
        {
            LblMessage.Text = "用户名或密码错误";
        }
    }
}
