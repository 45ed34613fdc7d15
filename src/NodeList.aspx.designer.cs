public partial class manage_Common_NodeList
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.WebControls.TreeView tvNav;
    protected System.Web.UI.HtmlControls.HtmlTableRow TreeRow;
    protected System.Web.UI.HtmlControls.HtmlTableRow nodeTBT;
    protected System.Web.UI.WebControls.Repeater nodeRepeater;
    protected System.Web.UI.HtmlControls.HtmlInputButton sureBtn;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
