/*
 * Declares the data shapes of a sales upload. A PayRoot header carries identifiers, totals and
 * points, plus lists of sale rows, payment records and promotion pay, sale, sell and send lines,
 * and one promotion record and one MD5 record. The classes hold values only and define no
 * behaviour, so all conversion and checking happens in the code that reads them.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// SumAmt and SumDisc are strings while SumIntg and SedIntg are decimals. The totals must be
    /// parsed before any arithmetic, and the points fields read 0 when not set.
    /// </summary>
    public class PayRoot
    {
        public string CpnID { get; set; }
        public string AppID { get; set; }
        public string OrgID { get; set; }
        public string DBType { get; set; }
        public string BizDt { get; set; }
        public string BizTm { get; set; }
        public string VipID { get; set; }
        public string CrdFc { get; set; }
        public string VipType { get; set; }
        public string PosID { get; set; }
        public string RcptID { get; set; }
        public string SumAmt { get; set; }
        public string SumDisc { get; set; }
        public decimal SumIntg { get; set; }
        public decimal SedIntg { get; set; }
        public string TrdType { get; set; }
        public string RcvID { get; set; }
        /// <summary>
        /// Each list property is null until it is assigned, so code walking these rows must handle
        /// a missing list as well as an empty one.
        /// </summary>
        public List<AliPayItem> AliPay { get; set; }
        public List<Sell_Waste_DayItemItem> Sell_Waste_Day { get; set; }
        /// <summary>
        /// Promotion_Waste and Sell_Waste_Md5 are single objects, not lists, so a PayRoot carries
        /// at most one of each.
        /// </summary>
        public Promotion_Waste Promotion_Waste { get; set; }
        public List<Promotion_Waste_PayItem> Promotion_Waste_Pay { get; set; }
        public List<Promotion_Waste_SaleItem> Promotion_Waste_Sale { get; set; }
        public List<Promotion_Waste_SellItem> Promotion_Waste_Sell { get; set; }
        public List<Promotion_Waste_SendItem> Promotion_Waste_Send { get; set; }
        public Sell_Waste_Md5 Sell_Waste_Md5 { get; set; }
    }
    /// <summary>
    /// Selldate is a nullable DateTime while Selltime stays a string. Amount, Sum_sell, Sum_disc,
    /// Agio and Price are decimals, and the int fields read 0 when not set.
    /// </summary>
    public class Sell_Waste_DayItemItem
    {
        public string Cpnid { get; set; }
        public string Organ { get; set; }
        public DateTime? Selldate { get; set; }
        public string Selltime { get; set; }
        public string Class { get; set; }
        public string Posid { get; set; }
        public string Receid { get; set; }
        public string Receipt { get; set; }
        public string Code { get; set; }
        public decimal Amount { get; set; }
        public decimal Sum_sell { get; set; }
        public decimal Sum_disc { get; set; }
        public decimal Agio { get; set; }
        public decimal Price { get; set; }
        public string Type { get; set; }
        public string Payment { get; set; }
        public string Region { get; set; }
        public string Cardid { get; set; }
        public string Barcode { get; set; }
        public int Selltype { get; set; }
        public int Billtype { get; set; }
        public string Guest_type { get; set; }
        public int State { get; set; }
        public string Nd { get; set; }
        public decimal Intg { get; set; }
        public decimal SedIntg { get; set; }
    }
    /// <summary>
    /// Sum_price and State are strings here, unlike the decimal amounts and int codes on the other
    /// row types.
    /// </summary>
    public class AliPayItem
    {
        public string Cpnid { get; set; }
        public string Nd { get; set; }
        public string Organ { get; set; }
        public DateTime? Selldate { get; set; }
        public string Posid { get; set; }
        public string Receiver { get; set; }
        public string Receipt { get; set; }
        public string Resume { get; set; }
        public string Sum_price { get; set; }
        public string State { get; set; }
        public string Orderid { get; set; }
        public string Id { get; set; }
        public string Statu { get; set; }
        public string Recoed_msg { get; set; }
    }
    /// <summary>
    /// Billtype is a string here, while Sell_Waste_DayItemItem holds Billtype as an int, so
    /// comparing the two needs a conversion.
    /// </summary>
    public class Promotion_Waste
    {
        public string Cpnid { get; set; }
        public string Nd { get; set; }
        public string Organ { get; set; }
        public DateTime? Selldate { get; set; }
        public string Selltime { get; set; }
        public string Posid { get; set; }
        public string Receid { get; set; }
        public string Receipt { get; set; }
        public string Cardid { get; set; }
        public string Billtype { get; set; }
        public decimal Sum_sell { get; set; }
        public decimal Sum_disc { get; set; }
        public decimal Sum_Integral { get; set; }
        public decimal Sum_sedIntg { get; set; }
    }
    /// <summary>
    /// Pay_type and Integral_rate are non-nullable ints, so an unset value cannot be told apart
    /// from 0.
    /// </summary>
    public class Promotion_Waste_PayItem
    {
        public string Cpnid { get; set; }
        public string Receipt { get; set; }
        public int Line_no { get; set; }
		public string Nd { get; set; }
		public DateTime? Selldate { get; set; }
		public string Bill_nd { get; set; }
        public string Code { get; set; }
        public string Payment { get; set; }
        public decimal Sum_sell { get; set; }
        public string Region { get; set; }
        public int Pay_type { get; set; }
        public int Integral_rate { get; set; }

    }
    /// <summary>
    /// Present_type and Fee_bl are ints and Present_id is a string; the quantity and money fields
    /// are decimals.
    /// </summary>
    public class Promotion_Waste_SaleItem
    {
        public string Cpnid { get; set; }
        public string Receipt { get; set; }
        public string Nd { get; set; }
        public DateTime? Selldate { get; set; }
        public string Bill_nd { get; set; }
        public string Code { get; set; }
        public decimal Amount { get; set; }
        public decimal Sum_sell { get; set; }
        public int Present_type { get; set; }
        public string Present_id { get; set; }
        public decimal Present_sell { get; set; }
        public int Fee_bl { get; set; }
    }
    /// <summary>
    /// Unlike the other promotion rows, this one uses a string Busdate instead of a nullable
    /// Selldate. It keeps both old and current sum and Agio values as decimals.
    /// </summary>
    public class Promotion_Waste_SellItem
    {
        public string Cpnid { get; set; }
        public string Nd { get; set; }
        public string Busdate { get; set; }
        public string Organ { get; set; }
        public int Billid { get; set; }
        public string Posid { get; set; }
        public string Receid { get; set; }
        public string Cardid { get; set; }
        public string Code { get; set; }
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
        public decimal Sum_sell_old { get; set; }
        public decimal Sum_sell { get; set; }
        public decimal Discount { get; set; }
        public decimal Agio_old { get; set; }
        public decimal Agio { get; set; }
        public string Promotion_id { get; set; }
        public string Provider { get; set; }
        public int Line_no { get; set; }
    }
    /// <summary>
    /// Holds both a nullable Selldate and a string Busdate. Sale_price is a string while Amount and
    /// Sum_sell are decimals.
    /// </summary>
    public class Promotion_Waste_SendItem
    {
        public string Cpnid { get; set; }
        public string Receipt { get; set; }
        public string Nd { get; set; }
        public DateTime? Selldate { get; set; }
        public string Bill_nd { get; set; }
        public string Present_id { get; set; }
        public decimal Amount { get; set; }
        public decimal Sum_sell { get; set; }
        public int Present_type { get; set; }
        public string Sale_price { get; set; }
        public int State { get; set; }
        public string Acc_list { get; set; }
        public int Exchange_type { get; set; }
        public string Opr_name { get; set; }
        public string Busdate { get; set; }
    }
    /// <summary>
    /// One record per PayRoot holding an Md5 string and an int Rdx; nothing in these classes
    /// computes or checks the value.
    /// </summary>
    public class Sell_Waste_Md5
    {
        public string Cpnid { get; set; }
        public string Organ { get; set; }
        public DateTime? Selldate { get; set; }
        public int Rdx { get; set; }
        public string Selltime { get; set; }
        public string Posid { get; set; }
        public string Receid { get; set; }
        public string Receipt { get; set; }
        public string Md5 { get; set; }
        public string Nd { get; set; }
    }
}
