/*
 * Serves a file download to a logged-in back-office user. After the access and login checks, a
 * "fileadd" query value that has a file extension is passed to SafeSC.DownFile, and a value
 * without one gets a plain text reply.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.Common;
using EvreTix.BLL;
using EvreTix.Model;
using System.IO;
using EvreTix.Components;

public partial class manage_Common_DownFile :CustomerPageAction
{
    protected B_Admin admin = new B_Admin();
    protected void Page_Load(object sender, EventArgs e)
    {
        function.AccessRule();
        admin.CheckIsLogin();
        if (Request.QueryString["fileadd"] != null)
        {
            // The decoded copy is used only to find the extension; DownFile receives the query
            // value as it was read.
            string str = Server.UrlDecode(Request.QueryString["fileadd"].ToString());
            string extension = Path.GetExtension(str);
            if (!string.IsNullOrEmpty(extension))
            {
                //自定义下载处理
                SafeSC.DownFile(Request.QueryString["fileadd"].ToString(), string.Empty);
            }
            else 
            {
                Response.Write("无内容");
            }
        }
    }
    /// <summary>
    /// Reads the whole file at fileName into one byte array sized from the stream's length.
    /// </summary>
    public byte[] FileToStream(string fileName)
    {
        // 打开文件
        FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        // 读取文件的byte[]
        byte[] bytes = new byte[fileStream.Length];
        fileStream.Read(bytes, 0, bytes.Length);
        fileStream.Close();
        return bytes;
    }
}
