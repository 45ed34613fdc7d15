/*
 * Takes an editor's upload into a node's folder and reports back to the parent frame through
 * startup scripts. Page_Load keeps the node, model and field query values in ViewState for the
 * button postback. BtnUpload_Click checks the file and builds its path with FileSavePath. It then
 * either watermarks an image, or saves the file, converts it to HTML with Word and deletes the
 * original. The resulting relative path goes to the editor field through GetScriptByModuleName,
 * and each message goes through ReturnManage.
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
using EvreTix.Components;
using EvreTix.Model;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Word = Microsoft.Office.Interop.Word;

namespace EvreTix.WebSite.Manage.Common
{
    public partial class DocUpload : CustomerPageAction
    {
        protected int m_MaxFileSize;

        protected B_Node bnode = new B_Node();
        protected B_ModelField bfield = new B_ModelField();
        protected B_Admin badmin = new B_Admin();
        protected string m_FileSizeField;
        /// <summary>
        /// Relative save folder, filled only by FileSavePath.
        /// </summary>
        private string m_ShowPath = string.Empty;
        /// <summary>
        /// Allowed extensions, in lowercase and separated by '|', compared against the upload's
        /// extension without its dot.
        /// </summary>
        private string m_FileExtArr = "jpg|gif|png|jpeg|bmp|doc|docx|rtf|txt";
        protected M_ModelField m_ModelField;
        protected M_Node m_NodeInfo;

        protected void BtnUpload_Click(object sender, EventArgs e)
        {
            badmin.CheckIsLogin();
            if (!FupFile.HasFile)
            {
                ReturnManage("请指定一个上传文件");
                return;
            }
            if (!SiteConfig.SiteOption.EnableUploadFiles)
            {
                ReturnManage("本站不允许上传文件！");
                return;
            }
            string uploadfileType = System.IO.Path.GetExtension(FupFile.FileName).ToLower();
            if (!CheckFilePostfix(uploadfileType.Replace(".", "")))
            {
                ReturnManage("上传的文件不是符合扩展名" + m_FileExtArr + "的文件");
                return;
            }
            string fileName = DataSecurity.MakeFileRndName();
            // Joins the application root, the upload directory with a trailing slash and
            // FileSavePath's node folder, then turns forward slashes into backslashes.
            // FileSavePath must run here because it also fills m_ShowPath and HiddenField1.
            string savePath = this.Page.Request.PhysicalApplicationPath +
                               (VirtualPathUtility.AppendTrailingSlash(SiteConfig.SiteOption.UploadDir) + FileSavePath()).Replace("/", "\\");
            string file = FileSystemObject.CreateFileFolder(savePath, HttpContext.Current) + fileName + uploadfileType;
            string imageExts = "jpg,gif,png,jpeg,bmp";
            string[] imageExtArr = imageExts.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            bool isImage = false;
            // A match anywhere in the extension counts, so ".jpeg" is found through "jpeg"; the
            // loop keeps going after a hit but the flag stays true.
            for (int i = 0; i < imageExtArr.Length; i++)
            {
                if (uploadfileType.ToLower().IndexOf(imageExtArr[i]) > -1)
                {
                    isImage = true;
                }
            }
            if (WaterModuleConfig.WaterConfig.IsUsed)
            {
                if (isImage)
                {
                    // The raw upload goes to a parallel folder in which the node directory taken
                    // from HiddenField1 is swapped for "test"; the watermarked result is then
                    // written to the real path.
                    string temppath = savePath.Replace(HiddenField1.Value, "test");
                    string filetemp = FileSystemObject.CreateFileFolder(temppath, HttpContext.Current) + fileName + uploadfileType;
                    FupFile.SaveAs(filetemp);
                    WaterImages creatPic = new WaterImages();
                    // WaterClass "1" stamps the logo image read from imgLogo under the application
                    // root; any other value draws text instead.
                    if (WaterModuleConfig.WaterConfig.WaterClass == "1")
                    {
                        string waterPath = this.Page.Request.PhysicalApplicationPath + WaterModuleConfig.WaterConfig.imgLogo;
                        creatPic.DrawImage(filetemp, waterPath, file);
                    }
                    else
                    {
                        creatPic.DrawFont(filetemp, file);
                    }
                    string showpath = m_ShowPath + fileName + uploadfileType;
                    GetScriptByModuleName(showpath);
                    ReturnManage("文件上传成功");
                    return;
                }

            }
            // Files that reach this point are saved under their random name, then opened in Word
            // and saved again beside the original as HTML with ".htm" appended, so "x.docx"
            // becomes "x.docx.htm".
            FupFile.SaveAs(file);
            string docPath = m_ShowPath + fileName + uploadfileType;
            Word.ApplicationClass WordApp = new Word.ApplicationClass();
            Type wordType = WordApp.GetType();
            Word.Documents docs = WordApp.Documents;
            Type docsType = docs.GetType();
            //打开文档
            Object Path = file;
            Object Visible = true;
            Object Unknown = true;
            try
            {
                Word.Document docu = (Word.Document)docsType.InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, docs,
            new Object[] {Path,Visible,Unknown });

                //另存为
                Type docuType = docu.GetType();

                Object htmlFile = file + ".htm";
                docuType.InvokeMember("SaveAs", System.Reflection.BindingFlags.InvokeMethod, null, docu,
                    new Object[] { htmlFile, Word.WdSaveFormat.wdFormatHTML });
            }
            finally
            {
                //结束Word进程，即退出Word应用程序
                wordType.InvokeMember("Quit", System.Reflection.BindingFlags.InvokeMethod, null, WordApp, null);
                // Both COM references are released in the finally block, so they are let go even
                // when Open or SaveAs throws.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(docs);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(WordApp);
            }
            FileSystemObject.ReadFile(file + ".htm");
            // Only the .htm copy is kept: the uploaded original is deleted and the browser is
            // given the .htm path.
            FileSystemObject.Delete(file, FsoMethod.File);
            GetScriptByModuleName(docPath + ".htm");
            ReturnManage("文件上传成功");
        }
        private bool CheckFilePostfix(string fileExtension)
        {
            // The extension is lowercased and passed with the list and its '|' separator to
            // StringHelper.FoundCharInArr, whose result decides whether the file is accepted.
            return StringHelper.FoundCharInArr(m_FileExtArr, fileExtension.ToLower(), "|");
        }
        private string FileSavePath()
        {
            string savePath = "";
            if (SiteConfig.SiteOption.EnableUploadFiles)
            {
                // NodeId comes from the ViewState filled by Page_Load; calling ToString on it
                // requires the value to be present before CLng converts it for the node lookup.
                m_NodeInfo = bnode.GetNodeXML(DataConverter.CLng(ViewState["NodeId"].ToString()));
                //保存路径中{$FileType},{$Year},{$Month} 等会被替换
                savePath = m_NodeInfo.NodeDir + "/{$FileType}/{$Year}/{$Month}/";//如果是生成静态，则以目录形式再加上年月日则可以不保存在一个文件夹中
                HiddenField1.Value = m_NodeInfo.NodeDir;
                // Tokens are filled from the upload's lowercase extension and the current year and
                // unpadded month, so node dir "news", a ".DOCX" file and month 3 give
                // "news/docx/<year>/3/"; backslashes become forward slashes.
                savePath = savePath.Replace("{$FileType}", Path.GetExtension(FupFile.FileName).ToLower().Replace(".", ""))
                    .Replace("{$Year}", DateTime.Now.Year.ToString())
                    .Replace("{$Month}", DateTime.Now.Month.ToString()).Replace(@"\", @"/");
                m_ShowPath = savePath;//获得提示化路径
            }
            return savePath;
        }
        /// <summary>
        /// 生成脚本
        /// </summary>
        /// <param name="thumbnailPath"></param>
        private void GetScriptByModuleName(string thumbnailPath)
        {
            // FieldName is JavaScript-encoded and sent twice: once joined to the file path with
            // six '|' characters, and once alone as the target field.
            string fieldName = HttpUtility.JavaScriptStringEncode(Request.QueryString["FieldName"].ToString());
            StringBuilder strJavaS = new StringBuilder();
            strJavaS.Append("<script language=\"javascript\" type=\"text/javascript\">");
            strJavaS.Append("    parent.insertAtCaret('" + fieldName + "||||||" + thumbnailPath + "','" + fieldName + "');");
            strJavaS.Append("</script>");
            Page.ClientScript.RegisterStartupScript(this.GetType(), "UpdateParents", strJavaS.ToString());
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            function.AccessRule();
            badmin.CheckIsLogin();
            this.ViewState["NodeId"] = Request.QueryString["NodeId"];
            this.ViewState["ModelId"] = Request.QueryString["ModelID"];
            this.ViewState["FieldName"] = Request.QueryString["FieldName"];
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
