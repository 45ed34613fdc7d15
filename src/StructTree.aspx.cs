/*
 * Builds a TreeView of structure records for an admin page, after access and login checks.
 * Page_Load reads "nid" and "type" from the query string and keeps the node ID, its GetContrarily
 * result and the display mode in ViewState. It then adds a site-named root and calls SetTree from
 * parent 0. SetTree walks the hierarchy recursively and renders each record as checkbox markup
 * whose script call carries the path built by GetParent. GetIcon builds indented markup from depth
 * and open flags and reads ViewState "nid", so Page_Load must have stored it first.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.Components;
using EvreTix.Model;

public class manage_AddOn_StructTree : CustomerPageAction
{
    protected TreeView tvNav;
    protected HtmlTableRow NavigationRow;
    protected HtmlForm form1;
    B_Structure bn = new B_Structure();
    B_Admin admin = new B_Admin();
    /// <summary>
    /// Kept in ViewState so it survives postbacks; yields 0 when never set.
    /// </summary>
    private int NodeID
    {
        set { ViewState["nid"] = value; }
        get
        {
            if (ViewState["nid"] != null)
                return DataConverter.CLng(ViewState["nid"].ToString());
            else
                return 0;
        }
    }
    /// <summary>
    /// Holds the GetContrarily result for NodeID, also in ViewState, and is 0 when unset.
    /// </summary>
    private int BaseNodeID
    {
        set { ViewState["bnid"] = value; }
        get
        {
            if (ViewState["bnid"] != null)
                return DataConverter.CLng(ViewState["bnid"].ToString());
            else
                return 0;
        }
    }
    //操作类型：链接=link,选框=check
    private string ShowType
    {
        set { ViewState["type"] = value; }
        get { if (ViewState["type"] != null) return ViewState["type"].ToString(); else return ""; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        function.AccessRule();
        admin.CheckIsLogin();
        admin.CheckLogin();
        // The tree is built only when both parameters are present; otherwise tvNav stays empty.
        if (Request.QueryString["nid"] != null && Request.QueryString["type"] != null)
        {
            string url = Request.QueryString["nid"].ToString();
            // Only the first comma-separated value is used, so "12,30" gives NodeID 12.
            string[] myValue = url.Split(',');
            NodeID = DataConverter.CLng(myValue[0]);
            // Reads ViewState["nid"], so it must run after NodeID is assigned above, or ToString
            // on a null entry throws.
            BaseNodeID = bn.GetContrarily(DataConverter.CLng(ViewState["nid"].ToString()));
            ShowType = Request.QueryString["type"].ToString();
            TreeNode RootNode = new TreeNode();
            // Value "0" matches the ParentID passed to SetTree, so top-level records hang under
            // this root.
            RootNode.Value = "0";
            RootNode.Text = SiteConfig.SiteInfo.SiteName;
            RootNode.Target = "main_right";
            RootNode.ToolTip = "根节点";
            RootNode.ShowCheckBox = false;
            tvNav.Nodes.Add(RootNode);
            SetTree(RootNode.ChildNodes, 0, 0);
            // The root level starts expanded, so its direct children show; deeper levels start
            // collapsed.
            tvNav.ExpandDepth = 1;
            RootNode.SelectAction = TreeNodeSelectAction.Expand;
        }
    }

    /// <summary>
    /// Depth-first recursion that stops when SelectByParentID returns no rows, so it needs parent
    /// links to form a tree; t is passed down unchanged.
    /// </summary>
    private void SetTree(TreeNodeCollection Nds, int ParentID, int t)
    {
        DataTable dt = bn.SelectByParentID(ParentID);

        string disabledAttr = "";
        string checkedAttr = "";

        foreach (DataRow dr in dt.Rows)
        {
            TreeNode Nd = new TreeNode();
            Nd.Value = dr["ID"].ToString();
            string NodeStr = "";
            //如果是check的显示方式则选择框
            if (ShowType == "check")
            {
                // The onclick passes the checkbox ID, the record ID and the ancestor path, and
                // relName carries the name for client script.
                NodeStr = NodeStr + "<input name=\"Item\" id=\"Item_" + dr["ID"].ToString() + "\" type=\"checkbox\" relName=\"" + dr["Name"] + "\" onclick=\"SetNodeSelect('Item_" + dr["ID"].ToString() + "','" + dr["ID"].ToString() + "','" + GetParent(DataConverter.CLng(Nd.Value)) + "')\" " + disabledAttr + checkedAttr + " value=\"" + dr["ID"].ToString() + "\">" + "<img src=\"/Images/TreeLineImages/plus.gif\" border=\"0\" />";
                NodeStr = NodeStr + "<span>" + dr["Name"].ToString() + "</span>";
                Nd.Text = NodeStr;
            }
            //如果是link的显示方式则代表是链接
            if (ShowType == "link")
            {
                // Same markup as check mode, but it calls SetNode and has no relName attribute.
                NodeStr = NodeStr + "<input name=\"Item\" id=\"Item_" + dr["ID"].ToString() + "\" type=\"checkbox\" onclick=\"SetNode('Item_" + dr["ID"].ToString() + "','" + dr["ID"].ToString() + "','" + GetParent(DataConverter.CLng(Nd.Value)) + "')\" " + disabledAttr + checkedAttr + " value=\"" + dr["ID"].ToString() + "\">" + "<img src=\"/Images/TreeLineImages/plus.gif\" border=\"0\" />";
                NodeStr = NodeStr + "<span>" + dr["Name"].ToString() + "</span>";
                Nd.Text = NodeStr;
            }
            Nd.Target = "main_right";
            Nds.Add(Nd);
            SetTree(Nd.ChildNodes, DataConverter.CLng(Nd.Value), t);
        }
    }
    /// <summary>
    /// Despite its name, the argument is the record's own ID; the path is built from the top
    /// ancestor down. For example, record C whose parent B has ParentID 0 gives
    /// "B&amp;gt;&amp;gt;C".
    /// </summary>
    private string GetParent(int ParentID)
    {
        string s = "";
        M_Structure bm = bn.Select(ParentID);
        if (bm.ParentID > 0)
        {
            s = GetParent(bm.ParentID) + "&gt;&gt;" + bm.Name;
        }
        else
            s = bm.Name;
        return s;
    }
    /// <summary>
    /// Depth 3 yields two tree_line4 images and then t.gif. Opens values other than 0 or 1 yield
    /// indentation only.
    /// </summary>
    public string GetIcon(string Name, string NodeID, string Depth, string Opens, string ParentID)
    {
        string sIcon = "";
        int lDepth = DataConverter.CLng(Depth);
        int lOpens = DataConverter.CLng(Opens);
        int lParentID = DataConverter.CLng(ParentID);
        string disabledAttr = "";
        string checkedAttr = "";
        // This is a string comparison, so "07" does not match a stored 7; a matching node is both
        // disabled and checked.
        if (NodeID == ViewState["nid"].ToString())
        {
            disabledAttr = "disabled=\"disabled\"  ";
        }
        if (NodeID == ViewState["nid"].ToString())
        {
            checkedAttr = " checked=\"checked\"";
        }

        if (lDepth > 0)
        {
            for (int i = 1; i <= lDepth - 1; i++)
            {
                sIcon = sIcon + "<img src=\"/Images/TreeLineImages/tree_line4.gif\" border=\"0\" width=\"19\" height=\"20\" />";
            }
            sIcon = sIcon + "<img src=\"/Images/TreeLineImages/t.gif\" border=\"0\" />";
        }
        if (lOpens == 0 || lOpens == 1)
        {
            // Node "0" is the root and gets only the plus icon and its name, with no checkbox.
            if (NodeID != "0")
            {
                if (ShowType == "check")
                {
                    sIcon = sIcon + "<input name=\"Item\" id=\"Item_" + lParentID + "_" + NodeID.ToString() + "\" type=\"checkbox\" onclick=\"SetNodeSelect(this," + NodeID + ")\" " + disabledAttr + checkedAttr + " value=\"" + NodeID + "\">" + "<img src=\"/Images/TreeLineImages/plus.gif\" border=\"0\" />";
                    sIcon = sIcon + "<span>" + Name + "</span>";
                }
                if (ShowType == "link")
                {
                    sIcon = sIcon + "<img src=\"/Images/TreeLineImages/plus.gif\" border=\"0\" />" + "<a href='#' onclick=''>" + Name + "</a>";
                }
            }
            else
            {
                sIcon = sIcon + "<img src=\"/Images/TreeLineImages/plus.gif\" border=\"0\" />";
                sIcon = sIcon + "<span>" + Name + "</span>";
            }
        }
        return sIcon;
    }
}
