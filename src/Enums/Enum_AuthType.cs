using System.ComponentModel;

namespace Common.Enums
{
    /// <summary>
    /// Values are persisted and parsed from code suffixes by GetAuthType, so existing numbers must
    /// not change. Members are not in numeric order. New values must avoid the numbers already
    /// taken, including 45 and 996 to 998.
    /// </summary>
    public enum Enum_AuthType
    {
        /// <summary>
        /// 微信
        /// </summary>
        [Description("微信")]
        WxPay = 1,
        /// <summary>
        /// 支付宝
        /// </summary>
        [Description("支付宝")]
        AliPay = 2,
        /// <summary>
        /// 翼支付
        /// </summary>
        [Description("翼支付")]
        YiPay = 3,
        /// <summary>
        /// 京东支付
        /// </summary>
        [Description("京东支付")]
        JDPay = 4,
        /// <summary>
        /// 云闪付
        /// </summary>
        [Description("云闪付")]
        UNPay = 5,
        /// <summary>
        /// QQ钱包
        /// </summary>
        [Description("QQ钱包")]
        QQPay = 6,
        /// <summary>
        /// 提货卡
        /// </summary>
        [Description("提货卡")]
        WucrmPosCard = 7,
        /// <summary>
        /// 联通券支付
        /// </summary>
        [Description("联通券支付")]
        UnicomPayJuan = 8,
        /// <summary>
        /// 联通沃支付
        /// </summary>
        [Description("联通沃支付")]
        UnicomPay = 9,
        /// <summary>
        /// 建行龙支付
        /// </summary>
        [Description("龙支付")]
        CCBPay = 10,
        /// <summary>
        /// 华西一卡通
        /// </summary>
        [Description("华西一卡通")]
        YiKaTong = 11,
        /// <summary>
        /// 农行掌银支付
        /// </summary>
        [Description("农行掌银支付")]
        TrustPay = 12,
        /// <summary>
        /// 未指定类型
        /// </summary>
        NotPay = 0,

        /// <summary>
        /// 京东支付或银联云闪付
        /// </summary>
        [Description("京东或云闪付")]
        JDPayOrUNPay = 45,
        /// <summary>
        /// 西亚预付卡
        /// </summary>
        [Description("西亚预付卡")]
        XYCard = 13,
        /// <summary>
        /// 西亚会员消费
        /// </summary>
        [Description("西亚会员余额消费")]
        XYMem = 14,
        /// <summary>
        /// 数字货币支付
        /// </summary>
        [Description("数字货币")]
        MemberPay = 15,
        /// <summary>
        /// 招行免密支付
        /// </summary>
        [Description("招行免密支付")]
        CmbchinaPay = 16,
        /// <summary>
        /// 刷卡支付
        /// </summary>
        [Description("刷卡支付")]
        CarPay = 18,
        /// <summary>
        /// 刷卡扫码
        /// </summary>
        [Description("刷卡扫码")]
        SMCarPay = 19,
        /// <summary>
        /// 微信刷脸
        /// </summary>
        [Description("微信刷脸")]
        WXFacePay = 21,
        /// <summary>
        /// 支付宝刷脸
        /// </summary>
        [Description("支付宝刷脸")]
        AliFacePay = 22,
        /// <summary>
        /// 华润抵扣
        /// </summary>
        [Description("华润抵扣")]
        WriteoffDZ = 25,
        /// <summary>
        /// 音信云
        /// </summary>
        [Description("音信云")]
        YXCloud = 23,
        /// <summary>
        /// 酷点自助刷脸
        /// </summary>
        [Description("酷点自助刷脸")]
        KuDianVipFacePay = 998,
        /// <summary>
        /// 酷点自助扫码
        /// </summary>
        [Description("酷点自助扫码")]
        KuDianVipPay = 997,
        /// <summary>
        /// 酷点人工扫码
        /// </summary>
        [Description("酷点人工扫码")]
        KuDianVipErpPay = 996
    }
}
