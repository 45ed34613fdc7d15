namespace EvreTix.Model
{
    /// <summary>
    /// 模型字段
    /// </summary>
    public class M_ModelField
    {
    }
}
