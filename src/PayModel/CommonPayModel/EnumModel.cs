using System.ComponentModel;
 
namespace PayModel.CommonPayModel
{
    /// <summary>
    /// Implicit numbering: WeChat 0, AliPay 1. Unlike Enum_AuthType, where WxPay is 1.
    /// </summary>
    public enum PayTyp
    {
        [Description("微信")]
        WeChat,
        [Description("支付宝")]
        AliPay
    }

    /// <summary>
    /// Implicit numbering from 0 in declaration order. Inserting a member shifts all later values.
    /// </summary>
    public enum AlipaySource
    {
        /// <summary>
        /// 支付宝红包(余额宝)
        /// </summary>
        [Description("支付宝红包")]
        COUPON,
        /// <summary>
        /// 支付宝账户余额
        /// </summary>
        [Description("支付宝账户")]
        ALIPAYACCOUNT,
        /// <summary>
        /// 支付宝积分
        /// </summary>
        [Description("集分宝")]
        POINT,
        /// <summary>
        /// 支付宝优惠券
        /// </summary>
        [Description("折扣券")]
        DISCOUNT,
        /// <summary>
        /// 预付费卡，疫情元宝
        /// </summary>
        [Description("预付卡")]
        PCARD,
        /// <summary>
        /// 储值卡
        /// </summary>
        [Description("商家储值卡")]
        MCARD,
        /// <summary>
        /// 商户优惠券
        /// </summary>
        [Description("商户优惠券")]
        MDISCOUNT,
        /// <summary>
        /// 商户红包
        /// </summary>
        [Description("商户红包")]
        MCOUPON,
        /// <summary>
        /// 支付宝花呗
        /// </summary>
        [Description("蚂蚁花呗")]
        PCREDIT
    }
    /// <summary>
    /// Implicit values 0 to 2. Descriptions are the display text.
    /// </summary>
    public enum ErrorSource
    {
        /// <summary>
        /// 系统异常
        /// </summary>
        [Description("系统异常")]
        System,
        /// <summary>
        /// 数据异常
        /// </summary>
        [Description("数据异常")]
        Data,
        /// <summary>
        /// 网络异常
        /// </summary>
        [Description("网络异常")]
        Web
    }

    /// <summary>
    /// System and Data share names and order with ErrorSource, so they hold the same numbers 0 and
    /// 1 in both enums.
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// 系统异常
        /// </summary>
        [Description("系统异常")]
        System,
        /// <summary>
        /// 数据异常
        /// </summary>
        [Description("数据异常")]
        Data,
        /// <summary>
        /// 支付记录
        /// </summary>
        [Description("支付数据记录错误")]
        Pay,
        /// <summary>
        /// 查询记录
        /// </summary>
        [Description("查询数据记录错误")]
        Query,
        /// <summary>
        /// 退款记录
        /// </summary>
        [Description("退款数据记录错误")]
        Refund
    }
}
