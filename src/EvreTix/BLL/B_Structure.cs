/*
 * Reads organisation units from App_Data/Structure.xml: one unit by id, the direct children of a
 * parent, and the topmost unit above an id.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 组织结构：App_Data/Structure.xml
    /// </summary>
    public class B_Structure
    {
        public M_Structure Select(int id)
        {
            M_Structure structure = new M_Structure();
            foreach (DataRow dr in XmlData.Select("Structure.xml", "ID = '" + id + "'").Rows)
            {
                structure.ID = id;
                structure.Name = dr["Name"].ToString();
                structure.ParentID = DataConverter.CLng(dr["ParentID"]);
            }
            return structure;
        }

        /// <summary>
        /// id 所在的最顶层单位
        /// </summary>
        public int GetContrarily(int id)
        {
            int parentId = Select(id).ParentID;
            // Climbs while ParentID is positive. With the chain 4, 2, 1 and unit 1's ParentID 0,
            // GetContrarily(4) returns 1. An unknown id returns itself.
            return parentId > 0 ? GetContrarily(parentId) : id;
        }

        public DataTable SelectByParentID(int pid)
        {
            return XmlData.Select("Structure.xml", "ParentID = '" + pid + "'");
        }
    }
}
