namespace EvreTix.Components
{
    /// <summary>
    /// 后台页面基类
    /// </summary>
    public class CustomerPageAction : System.Web.UI.Page
    {
    }
}
