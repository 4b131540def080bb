using Common.Enums;
using System;

namespace Common
{
    /// <summary>
    /// 支付记录表 
    /// </summary>
    public class PayRecordHelpl
    {
        /// <summary>
        /// 数据ID
        /// </summary>
        public string Idkey { get; set; }

        /// <summary>
        /// 数据ID
        /// </summary>
        public string ID { get; set; }

        public int? H { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string PayID { get; set; }
        /// <summary>
        /// 流水号
        /// </summary>
        public string TransID { get; set; }
        /// <summary>
        /// 支付通道
        /// </summary>
        public string PayChannel { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public Common.Enums.Enum_PayStatuss Stt { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public Enum_PayTyp Typ { get; set; }
        public string Auth_type { get; set; }
        /// <summary>
        /// 付款金额(原价金额)
        /// </summary>
        public int Price { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public int Disc { get; set; }
        /// <summary>
        /// 优惠后的金额(应付金额)
        /// </summary>
        public int DerAmt { get; set; }
        /// <summary>
        /// 实际付款金额(包含优惠积分)
        /// </summary>
        public int Amt { get; set; }
        /// <summary>
        /// 实收金额(不包含优惠积分)
        /// </summary>
        public int CpnAmt { get; set; }
        /// <summary>
        /// 其他支付金额
        /// </summary>
        public int OthAmt { get; set; }
        /// <summary>
        /// 积分支付码
        /// </summary>
        public int WuAmt { get; set; }
        /// <summary>
        /// 退款单号
        /// </summary>
        public string RfundID { get; set; }
        /// <summary>
        /// 退款金额
        /// </summary>
        public int RfundAmt { get; set; }
        /// <summary>
        /// 撤销单号
        /// </summary>
        public string RvokID { get; set; }
        /// <summary>
        /// 撤销金额
        /// </summary>
        public int CancelMoney { get; set; }
        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime ReqDt { get; set; }
        /// <summary>
        /// 交易时间
        /// </summary>
        public DateTime Dt { get; set; }
        /// <summary>
        /// 订单完成时间
        /// </summary>
        public DateTime ResDt { get; set; }
        public int ResTimes { get; set; }
        /// <summary>
        /// 第三方支付方式
        /// </summary>
        public string Payment { get; set; }
        /// <summary>
        /// 是否已结账单
        /// </summary>
        public int IsLkdrw { get; set; }
        /// <summary>
        /// 单据号
        /// </summary>
        public int BllNo { get; set; }
        /// <summary>
        /// 实业与商场的差额
        /// </summary>
        public int Rdx { get; set; }
        /// <summary>
        /// 老板通的交易时间格式：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string PayDt { get; set; }
        /// <summary>
        /// 地区
        /// </summary>
        public string Area { get; set; }
        /// <summary>
        /// Auth码
        /// </summary>
        public string AuthCode { get; set; }
        /// <summary>
        /// 翼码活动配置
        /// </summary>
        public string ActCfg { get; set; }
        /// <summary>
        /// 授权类型
        /// </summary>
        public int AuthTyp { get; set; }
        /// <summary>
        /// 本地端口号
        /// </summary>
        public string LocalPort { get; set; }
        /// <summary>
        /// IP
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// Mac地址
        /// </summary>
        public string Mac { get; set; }


        /// <summary>
        /// 是否调用商品查询接口
        /// </summary>
        public bool IsUpGoods { get; set; }
        /// <summary>
        /// 购买商品(山东基础销售查询 可能返回两个值)
        /// </summary>
        public string ActGoods { get; set; }
        /// <summary>
        /// 山东返回的消费者信息
        /// </summary>
        public string Payinfo { get; set; }
        /// <summary>
        /// 商品信息
        /// </summary>
        public string GodsInfo { get; set; }

        /// <summary>
        /// These string properties default to "" instead of null. Callers such as CopyProperties
        /// then treat them as unset.
        /// </summary>
        public string CpnID { get; set; } = string.Empty;
        /// <summary>
        /// ERPCpnId
        /// </summary>
        public string ERPCpnId { get; set; } = string.Empty;

        public string OrgID { get; set; } = string.Empty;

        public string RecMan { get; set; } = string.Empty;
        public string RecDevice { get; set; } = string.Empty;
        public string PayTyp { get; set; } = string.Empty;
        public string PID { get; set; } = string.Empty;

        public string UID { get; set; } = string.Empty;

        public string Msg { get; set; } = string.Empty;

    }
}
