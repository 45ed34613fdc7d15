/*
 * Looks up a content model by id in App_Data/Model.xml and returns its ModelType. An id with no
 * row gives ModelType 0, and if several rows match, the last one wins.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 内容模型：App_Data/Model.xml
    /// </summary>
    public class B_Model
    {
        public M_Model GetModelById(int id)
        {
            M_Model model = new M_Model();
            foreach (DataRow dr in XmlData.Select("Model.xml", "ModelID = '" + id + "'").Rows)
            {
                model.ModelType = DataConverter.CLng(dr["ModelType"]);
            }
            return model;
        }
    }
}
