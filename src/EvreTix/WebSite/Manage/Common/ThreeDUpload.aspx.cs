/*
 * Accepts an image upload, or a swf upload unless the page was opened with ftype 1, into a dated
 * folder under the upload directory, and tells the parent frame where the file was saved.
 * Page_Load copies the CID and ftype query values into hidden fields so they come back on the
 * button postback. BtnUpload_Click picks the allowed extensions from ftype, checks the file, then
 * watermarks or saves it. It sends the path to the parent through GetScriptByModuleName and a
 * message through ReturnManage.
 */
using EvreTix.Common;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.BLL;
using EvreTix.Model;
using System.Text;
using System.IO;
using EvreTix.Components;

namespace EvreTix.WebSite.Manage.Common
{
    public partial class ThreeDUpload : CustomerPageAction
    {
        protected B_Admin badmin = new B_Admin();
        private string m_ShowPath = string.Empty;
        /// <summary>
        /// Set on each upload click before CheckFilePostfix runs, because that method calls ToLower
        /// on it.
        /// </summary>
        private string m_FileExtArr;
        protected void Page_Load(object sender, EventArgs e)
        {
            function.AccessRule();
            badmin.CheckIsLogin();
            HdnCID.Value = Request.QueryString["CID"];
            HdnType.Value = Request.QueryString["ftype"];
        }
        private string FileSavePath()
        {
            // The folder name is the year followed directly by the unpadded month, so month 3
            // appends "3" and month 12 appends "12"; the result is also kept in m_ShowPath.
            string savePath = SiteConfig.SiteOption.UploadDir + "/3D/{$Year}{$Month}/";
            savePath = savePath.Replace("{$Year}", DateTime.Now.Year.ToString())
                    .Replace("{$Month}", DateTime.Now.Month.ToString()).Replace(@"\", @"/");
            m_ShowPath = savePath;
            return savePath;
        }


        protected void BtnUpload_Click(object sender, EventArgs e)
        {
            if (!FupFile.HasFile)
            {
                ReturnManage("请指定一个上传文件");
                return;
            }
            var ftype = DataConverter.CLng(HdnType.Value);
            // ftype 1 limits uploads to gif, jpg and png; any other converted value also allows
            // swf.
            if (ftype == 1)
            {
                m_FileExtArr = "gif|jpg|png";//图片文件类型
            }
            else
            {
                m_FileExtArr = "swf|gif|jpg|png"; //all
            }
            string uploadfileType = Path.GetExtension(FupFile.FileName).ToLower();
            if (!CheckFilePostfix(uploadfileType.Replace(".", "")))
            {
                ReturnManage("上传的文件不是符合扩展名" + m_FileExtArr + "的文件");
                return;
            }
            string fileName = DataSecurity.MakeFileRndName();
            string savePath = this.Page.Request.PhysicalApplicationPath + FileSavePath().Replace(@"/", @"\");
            string file = FileSystemObject.CreateFileFolder(savePath, HttpContext.Current) + fileName + uploadfileType;
            // swf files are never watermarked. With watermarking on, other files are first saved
            // to a temp folder where "3D" in the path becomes "test", and the stamped copy goes to
            // the real path.
            if (WaterModuleConfig.WaterConfig.IsUsed && uploadfileType != ".swf")
            {
                string temppath = savePath.Replace("3D", "test");
                string filetemp = FileSystemObject.CreateFileFolder(temppath, HttpContext.Current) + fileName + uploadfileType;
                FupFile.SaveAs(filetemp);
                WaterImages creatPic = new WaterImages();
                // The logo watermark needs WaterClass "1" and an image extension found in the
                // listed string; otherwise text is drawn.
                if (WaterModuleConfig.WaterConfig.WaterClass == "1" && ".jpg|.gif|.png|.jpeg|.bmp".IndexOf(uploadfileType) > -1)
                {
                    string waterPath = this.Page.Request.PhysicalApplicationPath + WaterModuleConfig.WaterConfig.imgLogo;
                    creatPic.DrawImage(filetemp, waterPath, file);
                }
                else
                {
                    creatPic.DrawFont(filetemp, file);
                }
            }
            else
            {
                FupFile.SaveAs(file);
            }
            string showPath = m_ShowPath + fileName + uploadfileType;
            GetScriptByModuleName(showPath);
            ReturnManage("文件上传成功");
        }
        /// <summary>
        /// 生成脚本
        /// </summary>
        /// <param name="thumbnailPath"></param>
        private void GetScriptByModuleName(string thumbnailPath)
        {
            string controlId = HttpUtility.JavaScriptStringEncode(HdnCID.Value);
            StringBuilder strJavaS = new StringBuilder();
            strJavaS.Append("<script language=\"javascript\" type=\"text/javascript\">");
            // The control id is JavaScript-encoded and prefixed with "txt" to name the parent's
            // target text box.
            strJavaS.Append("  parent.DealwithUploadPic(\"" + thumbnailPath + "\",\"txt" + controlId + "\");");
            strJavaS.Append("</script>");
            // Its key differs from ReturnManage's "UpdateParent", so both the path script and the
            // success message reach the page.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "UpdateParents", strJavaS.ToString());
        }
        private bool CheckFilePostfix(string fileExtension)
        {
            return StringHelper.FoundCharInArr(m_FileExtArr.ToLower(), fileExtension.ToLower(), "|");
        }
        private void ReturnManage(string manage)
        {
            if (!string.IsNullOrEmpty(manage))
            {
                StringBuilder strJava = new StringBuilder();
                strJava.Append("<script language=\"javascript\" type=\"text/javascript\">");
                strJava.Append("   parent.DealwithUploadErrMessage(\"" + manage + "\");");
                strJava.Append("</script>");
                Page.ClientScript.RegisterStartupScript(this.GetType(), "UpdateParent", strJava.ToString());
            }
        }
    }
}
