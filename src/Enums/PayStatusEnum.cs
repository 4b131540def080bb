using System.ComponentModel;

namespace Common.Enums
{
    /// <summary>
    /// 订单交易状态
    /// </summary>
    public enum Enum_PayStatuss
    {
        /// <summary>
        /// 未支付的状态
        /// </summary>
        [Description("待支付")]
        StayPay = 0,
        /// <summary>
        /// 支付成功状态
        /// </summary>
        [Description("支付成功")]
        PaySuccess = 1,
        /// <summary>
        /// 订单已退款
        /// </summary>
        [Description("退款成功")]
        Refunded = 2,
        /// <summary>
        /// 订单已撤销
        /// </summary>
        [Description("撤销成功")]
        Cancel = 3,
        /// <summary>
        /// 订单已关闭
        /// </summary>
        [Description("已关闭")]
        Close = 5,
        /// <summary>
        /// 支付异常，其他状态
        /// </summary>
        [Description("非成功支付,异常订单")]
        Other = 6,
        /// <summary>
        /// 退款中
        /// </summary>
        [Description("退款中")]
        REFUNDING = 7,
        /// <summary>
        /// 退款失败
        /// </summary>
        [Description("退款失败")]
        REFUNDFAIL = 8,
        /// <summary>
        /// 用户取消的订单状态
        /// </summary>
        [Description("用户取消支付")]
        UserCancel = 4,
        /// <summary>
        /// 订单过期了
        /// </summary>
        [Description("订单过期")]
        Expire = 9,
        /// <summary>
        /// 未支付
        /// </summary>
        [Description("未支付")]
        NOTPAY = 10,
        /// <summary>
        /// 处理中
        /// </summary>
        [Description("处理中")]
        Processing = 11,
        /// <summary>
        /// 等待撤销
        /// </summary>
        [Description("等待撤销")]
        WatingCancel = 12,
        /// <summary>
        /// 超时
        /// </summary>
        [Description("超时")]
        Overtime = 13,
        /// <summary>
        /// 未知状态
        /// </summary>
        [Description("未知状态")]
        Unknown = 14,
        /// <summary>
        /// 撤销异常（包括退款）
        /// </summary>
        [Description("撤销异常(包括退款)")]
        CancelError = 15,
    }

    /// <summary>
    /// 交易类型
    /// </summary>
    public enum Enum_PayTyp
    {
        /// <summary>
        /// Implicit values 0 to 3. Pay is the default.
        /// </summary>
        [Description("支付")]
        Pay,
        [Description("查询")]
        Query,
        [Description("退款")]
        Refund,
        [Description("撤销")]
        Cancel
    }
    /// <summary>
    /// Explicit values 0 and 1. Goods is the default for an unset field.
    /// </summary>
    public enum Enum_ActPayType
    {
        //商品统一下单
        Goods = 0,
        //订单统一下单
        Orders = 1
    }
}
