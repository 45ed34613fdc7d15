namespace EvreTix.Model
{
    /// <summary>
    /// 内容模型
    /// </summary>
    public class M_Model
    {
        public int ModelType { get; set; }
    }
}
