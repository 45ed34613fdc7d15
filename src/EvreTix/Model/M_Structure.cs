/*
 * Holds one organisation unit. Name starts empty, so an unknown id gives no null.
 */
namespace EvreTix.Model
{
    /// <summary>
    /// 组织结构
    /// </summary>
    public class M_Structure
    {
        public int ID { get; set; }
        public string Name { get; set; } = "";
        public int ParentID { get; set; }
    }
}
