public partial class manage_Common_ThumbnailUpload
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.WebControls.FileUpload FupFile;
    protected System.Web.UI.WebControls.Button BtnUpload;
    protected System.Web.UI.WebControls.RequiredFieldValidator ValFile;
    protected System.Web.UI.WebControls.HiddenField CategoryIdField;
    protected System.Web.UI.WebControls.HiddenField HdnType;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
