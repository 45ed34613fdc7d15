namespace EvreTix.WebSite.Manage.Common
{
    public partial class DocUpload
    {
        protected System.Web.UI.WebControls.FileUpload FupFile;
        protected System.Web.UI.WebControls.Button BtnUpload;
        protected System.Web.UI.WebControls.HiddenField HiddenField1;
    }
}
