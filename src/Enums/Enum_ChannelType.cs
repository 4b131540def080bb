using System.ComponentModel;

namespace Common.Enums
{
    /// <summary>
    /// 支付渠道类型
    /// </summary>
    public enum Enum_ChannelType
    {
        /// <summary>
        /// 未指定
        /// </summary>
        [Description("未指定")]
        NotChannel = 0,
        /// <summary>
        /// 西联支付渠道
        /// </summary>
        [Description("西联支付")]
        AliPayOrWxPay = 0x01,
        /// <summary>
        /// 好码齐支付渠道
        /// </summary>
        [Description("好码齐")]
        HaoMaqiPay = 2,
        /// <summary>
        /// 翼支付渠道
        /// </summary>
        [Description("翼支付")]
        BestPay = 3,
        /// <summary>
        /// 商云客支付渠道
        /// </summary>
        [Description("商云客支付")]
        XFPay = 4,
        /// <summary>
        /// 首展渠道
        /// </summary>
        [Description("首展支付")]
        FshowsPay = 5,
        /// <summary>
        /// 中软支付渠道
        /// </summary>
        [Description("中软支付")]
        FwchuangPay = 6,

        /// <summary>
        /// 快办商户通渠道
        /// </summary>
        [Description("快办商户通")]
        _51byodPay = 7,
        /// <summary>
        /// 通联微信条码支付
        /// </summary>
        [Description("通联支付")]
        SybWxPay = 8,
        /// <summary>
        /// 支付宝直连渠道
        /// </summary>
        [Description("支付宝直连")]
        AliPay = 9,
        /// <summary>
        /// 微信直连渠道
        /// </summary>
        [Description("微信直连")]
        WxPay = 10,
        /// <summary>
        /// 米亚支付渠道
        /// </summary>
        [Description("米亚支付")]
        MiYaPay = 11,
        /// <summary>
        /// 莱米支付渠道
        /// </summary>
        [Description("莱米支付")]
        LamicPay = 12,
        /// <summary>
        /// 哆啦宝
        /// </summary>
        [Description("哆啦宝")]
        DoraBao = 13,
        /// <summary>
        /// 京东支付
        /// </summary>
        [Description("京东支付")]
        JDPay = 14,
        /// <summary>
        /// 联拓富支付
        /// </summary>
        [Description("联拓富支付")]
        Liantuofu = 15,
        /// <summary>
        /// 青芒支付
        /// </summary>
        [Description("青芒支付")]
        Qmpay = 16,
        /// <summary>
        /// 工商二维码支付
        /// </summary>
        [Description("工商二维码支付")]
        QrCodePayICBC = 17,
        /// <summary>
        /// 天府银行
        /// </summary>
        [Description("天府银行")]
        TFBankPay = 18,
        /// <summary>
        /// 蜀信e支付
        /// </summary>
        [Description("蜀信e支付")]
        ShuLetterPay = 19,
        /// <summary>
        /// 提货卡支付
        /// </summary>
        [Description("提货卡支付")]
        WucrmPosCard = 20,
        /// <summary>
        /// 威富通支付（旺汇财）
        /// </summary>
        [Description("威富通V2（旺汇财）")]
        SwiftpassV2 = 21,
        /// <summary>
        /// 联通沃支付
        /// </summary>
        [Description("UnionWest")]
        UnionWest = 22,
        /// <summary>
        /// AwardNum
        /// </summary>
        [Description("UWAwardNum")]
        UWAwardNum = 23,
        /// <summary>
        /// 微众支付
        /// </summary>
        [Description("微众支付")]
        BaiduWallet = 24,
        /// <summary>
        /// Member with a Description only; the number 25 follows BaiduWallet.
        /// </summary>
        [Description("厦门银行支付")]
        XMEasyPay = 25,
        /// <summary>
        /// 微众支付
        /// </summary>
        [Description("WeBankPay(微众支付)")]
        WeBankPay = 26,
        /// <summary>
        /// 纽格因支付
        /// </summary>
        [Description("纽格因支付")]
        NewGreen = 27,
        /// <summary>
        /// 银联支付
        /// </summary>
        [Description("UnionPay银联支付")]
        UnionPay = 28,
        /// <summary>
        /// 亲管家支付
        /// </summary>
        [Description("亲管家支付")]
        QinGJPay = 29,
        /// <summary>
        /// 威富通支付2
        /// </summary>
        [Description("威富通支付2")]
        SwiftPass = 30,
        /// <summary>
        /// 银联二维码聚合支付
        /// </summary>
        [Description("银联二维码聚合支付")]
        ChinaUms = 31,
        /// <summary>
        /// 民生支付
        /// </summary>
        [Description("民生支付")]
        CmbcPay = 32,
        /// <summary>
        /// 联通沃支付
        /// </summary>
        [Description("联通沃支付")]
        UnicomPay = 33,
        /// <summary>
        /// 联通卷支付
        /// </summary>
        [Description("联通卷支付")]
        UnicomPayJuan = 34,
        /// <summary>
        /// 威富通
        /// </summary>
        [Description("威富通")]
        SwiftPassPay = 35,
        /// <summary>
        /// 中国移动和包支付
        /// </summary>
        [Description("移动和包支付")]
        ChinaMobilePay = 36,
        /// <summary>
        /// 微众银行礼品卡
        /// </summary>
        [Description("微众银行礼品卡")]
        CashsellPay = 37,
        /// <summary>
        /// 悠优宝支付
        /// </summary>
        [Description("悠优宝支付")]
        YouBabePay = 38,
        /// <summary>
        /// 翼支付
        /// </summary>
        [Description("翼支付")]
        NewBestPay = 39,
        /// <summary>
        /// 信和二维码支付
        /// </summary>
        [Description("二维码支付")]
        QrCodePay = 40,
        /// <summary>
        /// 建行龙支付
        /// </summary>
        [Description("建行龙支付")]
        CCBPay = 41,
        /// <summary>
        /// 利普图
        /// </summary>
        [Description("云卓支付")]
        PlutusPay = 42,
        /// <summary>
        /// 惠氏
        /// </summary>
        [Description("惠氏支付")]
        HsPay = 43,
        /// <summary>
        /// 广电运通
        /// </summary>
        [Description("广电运通")]
        GRGBankingPay = 44,
        /// <summary>
        /// 富友渠道
        /// </summary>
        [Description("富友支付")]
        Fuiou = 45,
        /// <summary>
        /// 扫呗支付
        /// </summary>
        [Description("扫呗支付")]
        Lcsw = 46,
        /// <summary>
        /// 天阙支付
        /// </summary>
        [Description("天阙支付")]
        TQPay = 47,
        /// <summary>
        /// 四川农信支付
        /// </summary>
        [Description("四川农信支付")]
        NXPay = 48,
        /// <summary>
        /// 瑞康工行e支付
        /// </summary>
        [Description("瑞康工行e支付")]
        RKGHPay = 49,
        /// <summary>
        /// 交通银行惠智付
        /// </summary>
        [Description("交通银行惠智付")]
        BCMHPay = 50,
        /// <summary>
        /// 河南农商支付
        /// </summary>
        [Description("河南农商支付")]
        HNNXPay = 51,
        /// <summary>
        /// 西亚会员支付
        /// </summary>
        [Description("西亚会员支付")]
        XYPay = 52,
        /// <summary>
        /// 西亚和美支付
        /// </summary>
        [Description("西亚和美支付")]
        XYHMPay = 53,
        /// <summary>
        /// 农行支付
        /// </summary>
        [Description("农行支付")]
        TrustPay = 54,
        /// <summary>
        /// 信和(南门里)支付
        /// </summary>
        [Description("信和(南门里)支付")]
        ExternalPay = 55,
        /// <summary>
        /// 云南农信支付
        /// </summary>
        [Description("云南农信支付")]
        YNNXPay = 56,
        /// <summary>
        /// 招行免密支付
        /// </summary>
        [Description("招行免密支付")]
        CmbchinaPay = 57,
        /// <summary>
        /// 和信通支付
        /// </summary>
        [Description("和信通支付")]
        HXTPay = 58,
        /// <summary>
        /// 兰州银行支付
        /// </summary>
        [Description("兰州银行支付")]
        LZBank = 59,
        /// <summary>
        /// YApi
        /// </summary>
        [Description("YApi")]
        YApi = 60,
        /// <summary>
        /// 百伦银商支付
        /// </summary>
        [Description("百伦银商支付")]
        UNBankMerchant = 61,
        /// <summary>
        /// BJCSKJ
        /// </summary>
        [Description("BJCSKJ")]
        BJCSKJ = 62,
        /// <summary>
        /// 友联(金玉科技)
        /// </summary>
        [Description("友联(金玉科技)")]
        YouLian = 64,
        /// <summary>
        /// 乐山一卡通
        /// </summary>
        [Description("乐山一卡通")]
        LSCard = 65,
        /// <summary>
        /// 招行扫码支付
        /// </summary>
        [Description("招行扫码支付")]
        CmbPayBtoC = 66,
        /// <summary>
        /// 建行MIS支付
        /// </summary>
        [Description("建行MIS支付")]
        CCBCPAYMIS = 67,
        /// <summary>
        /// 太米支付
        /// </summary>
        [Description("太米支付")]
        TaiMi = 69,
        /// <summary>
        /// 江西农商行
        /// </summary>
        [Description("江西农商行")]
        JXNSH = 68,
        /// <summary>
        /// 河南中原银行
        /// </summary>
        [Description("河南中原银行")]
        HLZYBank = 70,
        /// <summary>
        /// 石基支付
        /// </summary>
        [Description("石基支付")]
        SJZF = 71,
        /// <summary>
        /// 邮政储蓄
        /// </summary>
        [Description("邮政储蓄")]
        Platform = 72,
        /// <summary>
        /// 浦发银行
        /// </summary>
        [Description("浦发银行")]
        SwiftPassSpdb = 73,
        /// <summary>
        /// 银联新版
        /// </summary>
        [Description("ChinaUmsV2银联新版")]
        ChinaUmsV2 = 74,
        /// <summary>
        /// 创识科技API
        /// </summary>
        [Description("创识科技API(农行支付)")]
        BMPPay = 75,
        /// <summary>
        /// 酷点支付
        /// </summary>
        [Description("酷点支付")]
        KuDianVip = 76,
        /// <summary>
        /// 交通银行
        /// </summary>
        [Description("交通银行")]
        BankComm = 77,
        /// <summary>
        /// 中行支付
        /// </summary>
        [Description("中行支付")]
        HHAPAY = 78,
        /// <summary>
        /// 成都农商行
        /// </summary>
        [Description("成都农商行")]
        CDRCB = 79,
        /// <summary>
        /// 抖音券
        /// </summary>
        [Description("抖音券")]
        Douyin = 80,

        /// <summary>
        /// 信阳农商
        /// </summary>
        [Description("信阳农商")]
        XYNS = 81,

        /// <summary>
        /// 邮储云BMP
        /// </summary>
        [Description("邮储云BMP")]
        BMPPayRSA = 82,
        /// <summary>
        /// 微智付
        /// </summary>
        [Description("微智付")]
        PAYCOOPLUS = 83,
        /// <summary>
        /// 邮驿付
        /// </summary>
        [Description("邮驿付")]
        YYPay = 84,

        /// <summary>
        /// 建行轻易付
        /// </summary>
        [Description("建行轻易付")]
        CCBQYF = 85,
        /// <summary>
        /// 抖音(服务商)
        /// </summary>
        [Description("抖音(服务商)")]
        DouyinCompy = 86,
        /// <summary>
        /// 美团点评(服务商)
        /// </summary>
        [Description("抖音(服务商)")]
        MeiTuandianping = 87,
        /// <summary>
        /// 拉卡拉
        /// </summary>
        [Description("拉卡拉")]
        LKLPay = 88,
        /// <summary>
        /// 聚合支付上好通联
        /// </summary>
        [Description("聚合支付上好通联")]
        PolymerizationPay = 89,
        /// <summary>
        /// 银联一码付
        /// </summary>
        [Description("银联一码付")]
        UnionPayOCPay = 90,

        /// <summary>
        /// 长沙银行
        /// </summary>
        [Description("长沙银行")]
        CSBankPay = 91,
        /// <summary>
        /// 建行轻易付
        /// </summary>
        [Description("建行轻易付SDK")]
        CCBQYFSDK = 92,
        /// <summary>
        /// 统一收单平台(西藏)
        /// </summary>
        [Description("统一收单平台(西藏)")]
        UnifiedAP = 93,
        /// <summary>
        /// 嘉利支付
        /// </summary>
        [Description("嘉利支付")]
        CloudPos = 94,

        /// <summary>
        /// 银联天满
        /// </summary>
        [Description("银联天满")]
        ChinaTM = 95,
        /// <summary>
        /// 重庆农商行
        /// </summary>
        [Description("重庆农村商业银行")]
        CQRCB = 96,

        /// <summary>
        /// 杭州银行
        /// </summary>
        [Description("杭州银行")]
        HZPay = 97,
        /// <summary>
        /// 重庆银行
        /// </summary>
        [Description("重庆银行")]
        CQPay = 98,
        /// <summary>
        /// 嘉联银行
        /// </summary>
        [Description("嘉联银行")]
        JLPay = 99,
        /// <summary>
        /// 一卡通
        /// </summary>
        [Description("一卡通")]
        RSCard = 100,
        /// <summary>
        /// 新通联-云MIS刷卡
        /// </summary>
        [Description("新通联-云MIS刷卡")]
        PolymerizationMisPay = 101,

        /// <summary>
        /// 翼支付预发放
        /// </summary>
        [Description("翼支付")]
        BestPayYF = 102,

        /// <summary>
        /// 美团V2(服务商)
        /// </summary>
        [Description("美团V2(服务商)")]
        MeiTuandianpingV2 = 103,
        /// <summary>
        /// Members from here on mostly carry a Description only. Their numbers are explicit and
        /// must stay as they are.
        /// </summary>
        [Description("交行支付")]
        BOCPay = 104,
        [Description("民生银行")]
        MSPay = 105,

        [Description("金多多支付")]
        JDDPay = 106,

        /// <summary>
        /// 嘉鑫云（嘉联）
        /// </summary>
        [Description("嘉鑫云（嘉联）")]
        JLPayV2 = 107,
        /// <summary>
        /// 国通星驿（青岛）
        /// </summary>
        [Description("国通星驿")]
        GTXYPay = 108,
        /// <summary>
        /// 广发银行标准版
        /// </summary>
        [Description("广发银行")]
        GFPay = 109,
        /// <summary>
        /// 陕西信合支付
        /// </summary>
        [Description("陕西信合支付")]
        SXXHPay = 110,

        [Description("百益智能POS支付")]
        BYZNPos = 111,

        [Description("农业银行")]
        AgricultureBank = 112,

        /// <summary>
        /// 家园APP
        /// </summary>
        [Description("家园APP")]
        JYPay = 113,

        /// <summary>
        /// HHAPAYV2 is 115 and sits above Writeoff 114. Order in the source does not follow the
        /// numbers, so check the whole list for clashes before adding a value.
        /// </summary>
        [Description("中行支付V2")]
        HHAPAYV2 = 115,

        [Description("华润券支付")]
        Writeoff = 114,
        [Description("华瑞众福")]
        HRZF = 116,

        [Description("西亚预付卡")]
        XYYFK = 117,
        [Description("银盛支付")]
        Ysepay = 118,

        [Description("海狸")]
        HaiLi = 119,
        [Description("金花礼品卡")]
        JHGiftCard = 120,
        [Description("悦活里礼品卡")]
        YHLGiftCard = 121,
        /// <summary>
        /// Three members with numbers out of order: ZXYHPAY 124, JYMCPP 123, XinleshanPay 122.
        /// </summary>
        [Description("中信银行")]
        ZXYHPAY = 124,
        [Description("中国银行")]
        JYMCPP = 123,
        [Description("中商云(xinleshan)")]
        XinleshanPay = 122,
        [Description("平安银行")]
        PINGAN = 125,
        [Description("青衣支付")]
        QingYiPay = 126,
        /// <summary>
        /// 通联刷卡
        /// </summary>
        [Description("通联刷卡")]
        TongLianCard = 127,
        /// <summary>
        /// 天翼翼支付线上餐饮
        /// </summary>
        [Description("天翼翼支付")]
        BestpayOffline = 129,
        /// <summary>
        /// 支付宝团购券
        /// </summary>
        [Description("支付宝团购")]
        AliPayTuanGou = 130,
        /// <summary>
        /// 鲸品云
        /// </summary>
        [Description("鲸品云礼品卡")]
        JPY = 131,
        /// <summary>
        /// 百购一体
        /// </summary>
        [Description("百购一体")]
        BGYTH = 132,
        /// <summary>
        /// 广西互助券
        /// </summary>
        [Description("广西互助券")]
        GXHelpCoupon = 134,
        /// <summary>
        /// 抖音沙箱
        /// </summary>
        [Description("抖音(沙箱)")]
        DouyinCompySandbox = 135,
        /// <summary>
        /// 邺享汇积分
        /// </summary>
        [Description("邺享汇积分")]
        JiangSuTalent = 136,
        /// <summary>
        /// 收钱吧
        /// </summary>
        [Description("西亚收钱吧")]
        XYSQB = 133,
        /// <summary>
        /// 唐河农商
        /// </summary>
        [Description("农商行")]
        JHNSH = 137,
        /// <summary>
        /// 嘉联咕朵云
        /// </summary>
        [Description("嘉联咕朵云")]
        JLPayV5 = 138,

    }
}
