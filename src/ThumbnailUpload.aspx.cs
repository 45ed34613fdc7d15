/*
 * Uploads an image, or a swf when the hidden type is 1, into a folder named after the current year
 * and month under the upload directory. The extension is checked against a pipe-separated
 * whitelist and the file is stored under a random name. When watermarking is enabled for image
 * extensions, the raw file is written to a second path and the watermarked copy is written to the
 * final path. Results reach the parent window through startup scripts: DealwithUploadPic receives
 * the web path, and DealwithUploadErrMessage receives every status message.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.Components;

public partial class manage_Common_ThumbnailUpload : CustomerPageAction
{
    private string m_ShowPath;
    /// <summary>
    /// Pipe-separated extension whitelist, set in BtnUpload_Click before CheckFilePostfix reads it.
    /// </summary>
    private string m_FileExtArr;
    protected B_Admin badmin = new B_Admin();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, including the upload postback.
        function.AccessRule(); badmin.CheckIsLogin();
        // Copies CID and ftype from the query string into hidden fields so they are still there on
        // the postback.
        CategoryIdField.Value = Request.QueryString["CID"];
        HdnType.Value = Request.QueryString["ftype"];
    }

    #region 其他方法


    /// <summary>
    /// 获取保存路径
    /// </summary>
    private string FileSavePath()
    {
        string savePath = SiteConfig.SiteOption.UploadDir + "/{$Year}{$Month}/";
        // Year and month are joined with no separator or padding, so month 3 gives the year digits
        // followed by "3".
        savePath = savePath.Replace("{$Year}", DateTime.Now.Year.ToString()).Replace("{$Month}", DateTime.Now.Month.ToString()).Replace("\\", "/");
        // BtnUpload_Click builds the browser path from m_ShowPath, so FileSavePath runs first.
        m_ShowPath = savePath;
        return savePath;
    }

    #endregion

    protected void BtnUpload_Click(object sender, EventArgs e)
    {
        if (!FupFile.HasFile)
        {
            ReturnManage("请指定一个上传文件");
            return;
        }
        int type = DataConverter.CLng(HdnType.Value);
        if (type==1)
        {
            m_FileExtArr = "swf|gif|jpg|png|ani";
        }
        else
        {
            m_FileExtArr = "gif|jpg|png|ani";
        }
        string fileExtension = Path.GetExtension(FupFile.FileName).ToLower();

        // The extension keeps its dot and is lowercased, so ".JPG" is tested as "jpg".
        if (!CheckFilePostfix(fileExtension.Replace(".", "")))
        {
            ReturnManage("上传的文件不是符合扩展名" + m_FileExtArr + "的文件");
            return;
        }
        string rndStrForName = DataSecurity.MakeFileRndName();
        string uploadPhysicsPath = this.Request.PhysicalApplicationPath + FileSavePath().Replace("/", "\\");
        string filePath = FileSystemObject.CreateFileFolder(uploadPhysicsPath, System.Web.HttpContext.Current) + rndStrForName + fileExtension;
        // This is a substring test on the dotted extension, and it applies only to files that
        // already passed the whitelist.
        if (WaterModuleConfig.WaterConfig.IsUsed && ".jpg|.gif|.png|.jpeg|.bmp|.ani".IndexOf(fileExtension) > -1)
        {
            // The raw upload goes to a copy of the path where the advertisement directory segment
            // is replaced by "test", so the watermark step can read it and write its result to
            // filePath.
            string sourcepath = uploadPhysicsPath.Replace(SiteConfig.SiteOption.AdvertisementDir, "test");
            string downpath = FileSystemObject.CreateFileFolder(sourcepath, System.Web.HttpContext.Current) + rndStrForName + fileExtension;
            FupFile.SaveAs(downpath);
            WaterImages wimg = new WaterImages();
            // WaterClass "1" stamps a logo image, and any other value draws a text watermark.
            if (WaterModuleConfig.WaterConfig.WaterClass == "1")
            {
                string LogoPath = this.Request.PhysicalApplicationPath + WaterModuleConfig.WaterConfig.imgLogo; //水印图片路径
                wimg.DrawImage(downpath, LogoPath, filePath);
            }
            else
            {
                wimg.DrawFont(downpath, filePath);
            }
        }
        else
        {
            FupFile.SaveAs(filePath);
        }

        // Built from the forward-slash path saved by FileSavePath rather than the backslashed
        // physical path.
        string virtualpath = m_ShowPath + rndStrForName + fileExtension;
        GetScriptByModuleName(virtualpath);

        // The scripts are registered under different keys, "UpdateParents" and "UpdateParent", so
        // both the path script and this message script are emitted.
        ReturnManage("文件上传成功");
    }

    #region 其他
    //得到的脚本不同
    private void GetScriptByModuleName(string thumbnailPath)
    {
        // The id is JavaScript-encoded because it is placed inside a quoted JS string that names
        // the parent's "txt"+id field.
        string id = HttpUtility.JavaScriptStringEncode(CategoryIdField.Value);
        StringBuilder stBuilder = new StringBuilder();
        //更新缩略图
        stBuilder.Append("<script language=\"javascript\" type=\"text/javascript\">");
        stBuilder.Append("  parent.DealwithUploadPic(\"" + thumbnailPath + "\",\"txt" + id + "\");");
        stBuilder.Append("</script>");
        Page.ClientScript.RegisterStartupScript(this.GetType(), "UpdateParents", stBuilder.ToString());
    }

    //验证文件类型
    private bool CheckFilePostfix(string fileExtension)
    {
        return StringHelper.FoundCharInArr(m_FileExtArr.ToLower(), fileExtension.ToLower(), "|");

    }

    //返回信息
    private void ReturnManage(string manage)
    {
        // An empty message registers no script.
        if (!string.IsNullOrEmpty(manage))
        {
            StringBuilder stBuilder = new StringBuilder();
            stBuilder.Append("<script language=\"javascript\" type=\"text/javascript\">");
            stBuilder.Append("   parent.DealwithUploadErrMessage(\"" + manage + "\");");
            stBuilder.Append("</script>");
            Page.ClientScript.RegisterStartupScript(this.GetType(), "UpdateParent", stBuilder.ToString());
        }
    }
    #endregion
}
