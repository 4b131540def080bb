namespace Common
{
    /// <summary>
    /// 公共常量
    /// </summary>
    public static class Const
    {
        /// <summary>
        /// POS上报PayCommon JSON所用的DES密钥（部署时与POS端保持一致）
        /// </summary>
        public const string DESKEY = "YOUR_DES_KEY";

        /// <summary>
        /// 本库上报的接口版本号
        /// </summary>
        public const string ApiVersion = "1.0.0";
    }
}
