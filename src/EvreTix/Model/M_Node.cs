/*
 * Holds one node row. The string members start empty, so a node not found in Node.xml has no
 * nulls.
 */
namespace EvreTix.Model
{
    /// <summary>
    /// 节点
    /// </summary>
    public class M_Node
    {
        public int NodeID { get; set; }
        public string NodeName { get; set; } = "";
        public int ParentID { get; set; }
        public string NodeDir { get; set; } = "";
        public string ContentModel { get; set; } = "";
    }
}
