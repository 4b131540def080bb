/*
 * Holds a reply's code, message and untyped data payload.
 */
namespace Common
{
    /// <summary>
    /// ERP接口统一返回结构
    /// </summary>
    public class PayRespone
    {
        public string code { get; set; }
        public string msg { get; set; }
        public object data { get; set; }
    }
}
