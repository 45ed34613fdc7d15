/*
 * Loads one XML file from App_Data and filters the rows of its first table.
 */
using System.Data;
using System.IO;
using System.Web;

namespace EvreTix.BLL
{
    /// <summary>
    /// App_Data 下的数据文件，每次调用时读取
    /// </summary>
    internal static class XmlData
    {
        /// <summary>
        /// 数据文件中符合 filter 的行
        /// </summary>
        public static DataTable Select(string fileName, string filter)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", fileName));
            // ToTable builds a new table with only the rows that pass the filter (all rows when
            // the filter is empty), so callers can remove rows without touching the file.
            return new DataView(ds.Tables[0], filter, "", DataViewRowState.CurrentRows).ToTable();
        }
    }
}
