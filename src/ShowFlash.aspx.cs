/*
 * Lets a page run only after the access rule passes and an administrator login check succeeds;
 * nothing else is done on load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvreTix.Common;
using EvreTix.Components;
using EvreTix.Model;
using EvreTix.BLL;

public class manage_Common_ShowFlash : CustomerPageAction
{
    protected TextBox txtBL;
    protected HtmlForm form1;
    protected void Page_Load(object sender, EventArgs e)
    {
        function.AccessRule();
        B_Admin badmin = new B_Admin();
        badmin.CheckIsLogin();
    }  
}
