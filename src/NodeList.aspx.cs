/*
 * Builds a node picker page that works in one of two query-string modes. With "nid" and "type" it
 * fills a TreeView from node 0 downward through recursive SetTree calls, and each node's HTML
 * checkbox calls a client-side script with the node id and a breadcrumb path built by GetParent.
 * With "ModelID" it binds a repeater to the nodes returned for that model and shows the confirm
 * button. The tree mode keeps its selected node id, base id and display type in ViewState, so
 * GetIcon relies on Page_Load having stored "nid" first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.Components;
using EvreTix.Model;

public partial class manage_Common_NodeList : CustomerPageAction
{
    /// <summary>
    /// Node data access shared by page load, tree building, breadcrumb building and per-node
    /// lookups.
    /// </summary>
    private  B_Node bn=new B_Node();
    private B_Model bm = new B_Model();//内容模型
    #region Property
    /// <summary>
    /// 定位节点ID
    /// </summary>
    private int NodeID
    {
        // Stored in ViewState so the value survives postbacks of this page.
        set
        {
            ViewState["nid"] = value;
        }
        get
        {
            if (ViewState["nid"] != null)
            {
                return DataConverter.CLng(ViewState["nid"].ToString());

            }
            else
            {
                // Falls back to 0, the same id the tree uses for its site root.
                return 0;
            }

        }
    }
    /// <summary>
    /// 获取标记位置节点的祖父ID
    /// </summary>
    private int BaseNodeID
    {
        set
        {
            ViewState["bnid"] = value;
        }
        get
        {
            if (ViewState["bnid"] != null)
            {
                return DataConverter.CLng(ViewState["bnid"].ToString());
            }
            else
            {
                // Falls back to 0 when the tree mode has not set a base node.
                return 0;
            }
        }
    }
    /// <summary>
    /// 树形列表显示类型
    /// </summary>
    private string ShowType
    {
        set
        {
            ViewState["type"] = value;
        }
        get
        {
            if (ViewState["type"] != null)
            {
                return ViewState["type"].ToString();
            }
            else
            {
                // An empty type matches neither "check" nor "link", so SetTree and GetIcon add no
                // checkbox markup.
                return "";
            }
        }
    }
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["nid"] != null && Request.QueryString["type"] != null)
        {
            nodeTBT.Visible = false;
            // Only the first of a comma-separated list is used, so nid=5,7 selects node 5.
            string[] a = Request.QueryString["nid"].ToString().Split(',');
            NodeID = DataConverter.CLng(a[0]);
            // This reads back the value just stored through NodeID.
            BaseNodeID = bn.GetContrarily(DataConverter.CLng(this.ViewState["nid"].ToString()), 0);
            ShowType = Request.QueryString["type"].ToString();
            // Root node with value 0 and the site name; real nodes are attached beneath it by
            // SetTree(…, 0, 0).
            TreeNode node1 = new TreeNode();
            node1.Value = "0";
            node1.Text = SiteConfig.SiteInfo.SiteName;
            node1.Target = "main_right";
            node1.ToolTip = "根节点";
            node1.ShowCheckBox = false;
            tvNav.Nodes.Add(node1);
            this.SetTree(node1.ChildNodes, 0, 0);
            tvNav.ExpandDepth = 1;
            // Clicking the root only expands or collapses it instead of selecting it.
            node1.SelectAction = TreeNodeSelectAction.Expand;
            bn.GetNodeListXML(0, true);
        }
        else if(!string.IsNullOrEmpty(Request.QueryString["ModelID"]))
        {
            
            // Convert.ToInt32 throws FormatException on a non-numeric ModelID, unlike the
            // DataConverter.CLng conversions used elsewhere.
            DataTable dt=bn.SelNodeByModel(Convert.ToInt32( Request.QueryString["ModelID"]));
            this.nodeRepeater.DataSource = dt;
            this.nodeRepeater.DataBind();
            this.sureBtn.Visible = true;
        }


    }
    /// <summary>
    /// Adds one TreeNode per child row of ParentID to Nds and recurses into each child whose
    /// NodeType is 1, so the whole subtree is built depth first in one pass.
    /// </summary>
    private void SetTree(TreeNodeCollection Nds, int ParentID, int t)
    {
        DataSet ds = bn.GetNodeListContainByParentIDXML(ParentID);
        string opt_str = "";
        foreach (DataRow Dr in ds.Tables[0].Rows)
        {
            // Checkboxes start disabled, so a node with no ContentModel can never be ticked.
            string disabledAttr = "disabled=\"disabled\" ";
            // The list row lacks ContentModel, so the full node record is loaded for each row.
            M_Node nmodel = bn.GetNodeXML(DataConverter.CLng(Dr["NodeID"].ToString()));
            if (!string.IsNullOrEmpty(nmodel.ContentModel))
            {
                string[] modelId = nmodel.ContentModel.Split(',');
                // Each id overwrites disabledAttr, so the last id in ContentModel decides.
                // ModelType 1 enables the checkbox, anything else disables it.
                for (int i = 0; i < modelId.Length; i++)
                {
                    if (bm.GetModelById(DataConverter.CLng(modelId[i])).ModelType == 1)
                    {
                        disabledAttr = "";
                    }
                    else
                    {
                        disabledAttr = "disabled=\"disabled\"  ";
                    }
                } 
            }



            TreeNode tnd = new TreeNode();
            tnd.Value = Dr["NodeID"].ToString();
            string info = "";
            if (ShowType == "check")
            {
                // Check mode adds an HTML-encoded relName holding the node name and calls
                // SetNodeSelect with the checkbox id, node id and breadcrumb path.
                info = info + "<input name=\"Item\" id=\"Item_" + Dr["NodeID"].ToString() + "\" type=\"checkbox\" relName=\"" + HttpUtility.HtmlEncode(Dr["NodeName"].ToString()) + "\" onclick=\"SetNodeSelect('Item_" + Dr["NodeID"].ToString() + "','" + Dr["NodeID"].ToString() + "','" + GetParent(DataConverter.CLng(tnd.Value)) + "')\" " + disabledAttr + opt_str + " value=\"" + Dr["NodeID"].ToString() + "\"><img src=\"/Images/TreeLineImages/plus.gif\" border=\"0\" />";
                info = info + "<span>" + HttpUtility.HtmlEncode(Dr["NodeName"].ToString()) + "</span>";

                tnd.Text = info;
            }

            if (ShowType == "link")
            {
                // Link mode builds the same checkbox without relName and calls SetNode instead.
                info = info + "<input name=\"Item\" id=\"Item_" + Dr["NodeID"].ToString() + "\" type=\"checkbox\" onclick=\"SetNode('Item_" + Dr["NodeID"].ToString() + "','" + Dr["NodeID"].ToString() + "','" + GetParent(DataConverter.CLng(tnd.Value)) + "')\" " + disabledAttr + opt_str + " value=\"" + Dr["NodeID"].ToString() + "\"><img src=\"/Images/TreeLineImages/plus.gif\" border=\"0\" />";
                info = info + "<span>" + HttpUtility.HtmlEncode(Dr["NodeName"].ToString()) + "</span>";

                tnd.Text = info;
            }


            tnd.Target = "main_right";
            Nds.Add(tnd);

            // For integer NodeType this holds only for 1, so nodes of other types appear as leaves
            // with no children loaded.
            if (DataConverter.CLng(Dr["NodeType"]) > 0 && DataConverter.CLng(Dr["NodeType"]) < 2)
            {
                this.SetTree(tnd.ChildNodes, DataConverter.CLng(tnd.Value), t);
            }
        }
    }


    /// <summary>
    /// Returns the encoded name path from the top ancestor down to the given node itself. For node
    /// 12 under node 5, whose ParentID is 0, the result is "Name5&amp;gt;&amp;gt;Name12".
    /// </summary>
    private string GetParent(int ParentID)
    {
        string Result = "";
        EvreTix.Model.M_Node nmodel = bn.GetNodeXML(ParentID);
        if (nmodel.ParentID > 0)
        {
            // JavaScript encoding comes first and HTML encoding second because the text ends up
            // inside a JS string literal that is itself inside an HTML onclick attribute.
            Result = GetParent(nmodel.ParentID) + "&gt;&gt;" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(nmodel.NodeName));
        }
        else
        {

            Result = HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(nmodel.NodeName));
        }

        return Result;
    }
    /// <summary>
    /// 根据参数的不同获取要显示的HTML
    /// </summary>
    public string GetIcon(string NodeName, string NodeID, string Depth, string NodeType, string ParentID)
    {
        string tt = "";
        // Depth 3 gives two tree_line4 spacer images followed by t.gif, while depth 0 gives no
        // indentation at all.
        int Dep = DataConverter.CLng(Depth);
        int NodeTy = DataConverter.CLng(NodeType);
        int ParentI = DataConverter.CLng(ParentID);
        string disabledAttr = "";
        string checkedAttr = "";
        // The node equal to the ViewState "nid" is rendered both disabled and pre-checked, so it
        // shows as selected but cannot be unticked.
        if (NodeID == this.ViewState["nid"].ToString())
        {
            disabledAttr = "disabled=\"disabled\"  ";
        }
        if (NodeID == this.ViewState["nid"].ToString())
        {
            checkedAttr = " checked=\"checked\"";
        }
        if (Dep > 0)
        {
            for (int i = 1; i <= Dep - 1; i++)
            {

                tt = tt + "<img src=\"/Images/TreeLineImages/tree_line4.gif\" border=\"0\" width=\"19\" height=\"20\" />";
            }
            tt = tt + "<img src=\"/Images/TreeLineImages/t.gif\" border=\"0\" />";
        }
        // Only NodeType 0 or 1 gets an icon and name, so other types return just the indentation.
        if (NodeTy == 0 || NodeTy == 1)
        {


            if (NodeID != "0")
            {
                if (ShowType == "check")
                {
                    // The checkbox id joins parent and node ids, so node 12 under 5 becomes
                    // Item_5_12.
                    tt = tt + "<input name=\"Item\" id=\"Item_" + ParentI + "_" + NodeID.ToString() + "\" type=\"checkbox\" onclick=\"SetNodeSelect(this," + NodeID + ")\" " + disabledAttr + checkedAttr + " value=\"" + NodeID + "\"><img src=\"/Images/TreeLineImages/plus.gif\" border=\"0\" />";
                    tt = tt + "<span>" + HttpUtility.HtmlEncode(NodeName) + "</span>";
                }
                if (ShowType == "link")
                {
                    tt = tt + "<img src=\"/Images/TreeLineImages/plus.gif\" border=\"0\" /><a href='#' onclick=''>" + HttpUtility.HtmlEncode(NodeName) + "</a>";
                }

            }
            else
            {
                // Node "0" gets the icon and name with no checkbox in either mode.
                tt = tt + "<img src=\"/Images/TreeLineImages/plus.gif\" border=\"0\" />";
                tt = tt + "<span>" + HttpUtility.HtmlEncode(NodeName) + "</span>";
            }

        }
        return tt;
    }
}
