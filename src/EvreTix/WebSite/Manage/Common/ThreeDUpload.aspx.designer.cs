namespace EvreTix.WebSite.Manage.Common
{
    public partial class ThreeDUpload
    {
        protected System.Web.UI.WebControls.FileUpload FupFile;
        protected System.Web.UI.WebControls.Button BtnUpload;
        protected System.Web.UI.WebControls.HiddenField HdnCID;
        protected System.Web.UI.WebControls.HiddenField HdnType;
    }
}
