/*
 * Reads the node tree from App_Data/Node.xml through XmlData, which reloads the file on every
 * call. Nodes point to their parent by ParentID. GetNodeListXML walks down from a parent, and
 * GetContrarily walks up with one GetNodeXML lookup per level.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 节点：App_Data/Node.xml
    /// </summary>
    public class B_Node
    {
        public M_Node GetNodeXML(int id)
        {
            M_Node node = new M_Node();
            // When no row matches, the defaults stay: NodeID 0, ParentID 0 and empty strings.
            foreach (DataRow dr in XmlData.Select("Node.xml", "NodeID = '" + id + "'").Rows)
            {
                node.NodeID = id;
                node.NodeName = dr["NodeName"].ToString();
                node.ParentID = DataConverter.CLng(dr["ParentID"]);
                node.NodeDir = dr["NodeDir"].ToString();
                node.ContentModel = dr["ContentModel"].ToString();
            }
            return node;
        }

        /// <summary>
        /// Tables[0] 为 pid 的子节点
        /// </summary>
        public DataSet GetNodeListContainByParentIDXML(int pid)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(GetNodeListXML(pid, false));
            return ds;
        }

        /// <summary>
        /// pid 下的节点，all 为 true 时包括所有下级
        /// </summary>
        public DataTable GetNodeListXML(int pid, bool all)
        {
            DataTable dt = XmlData.Select("Node.xml", "ParentID = '" + pid + "'");
            if (all)
            {
                // Loops over a snapshot of the direct children, so rows merged in later are not
                // visited again here. Each child's whole subtree is appended after all the direct
                // children.
                foreach (DataRow dr in dt.Select())
                {
                    dt.Merge(GetNodeListXML(DataConverter.CLng(dr["NodeID"]), true));
                }
            }
            return dt;
        }

        /// <summary>
        /// ContentModel 中含有 modelId 的节点
        /// </summary>
        public DataTable SelNodeByModel(int modelId)
        {
            DataTable dt = XmlData.Select("Node.xml", "");
            foreach (DataRow dr in dt.Select())
            {
                // The match is on whole items of the comma list. For modelId 1, "1,11" is kept,
                // but "11" and "2, 1" (with the space) are removed.
                if (!StringHelper.FoundCharInArr(dr["ContentModel"].ToString(), modelId.ToString(), ","))
                {
                    dt.Rows.Remove(dr);
                }
            }
            return dt;
        }

        /// <summary>
        /// 从 id 往上找父节点为 p 的祖先（p 为 0 时即最顶层的祖先）
        /// </summary>
        public int GetContrarily(int id, int p)
        {
            int parentId = GetNodeXML(id).ParentID;
            // Example: with the chain 5, 4, 1 and node 1's ParentID 0, GetContrarily(5, 0) returns
            // 1 and GetContrarily(5, 1) returns 4. An unknown id has ParentID 0, so it returns
            // itself.
            return parentId == p || parentId == 0 ? id : GetContrarily(parentId, p);
        }
    }
}
