/*
 * Walks one company and area through the channel circuit breaker. It lists the available channels,
 * trips them one at a time and prints what is left each time. With all three open it asks twice to
 * show rotation, then records a success and reverse-geocodes one point.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Common;
using Common.Enums;

namespace Example
{
    /// <summary>
    /// 示例：前置机选择支付渠道、熔断、轮换、恢复，再做一次坐标逆解析。外部服务由 stubs/StubServer 代替。
    /// </summary>
    internal class Program
    {
        private static void Main(string[] args)
        {
            string cpnId = "C0001";
            string area = "GD";
            var candidates = new List<Enum_ChannelType> { Enum_ChannelType.WxPay, Enum_ChannelType.AliPay, Enum_ChannelType.SybWxPay };

            Print("可用渠道", ChannelCircuitBreaker.GetAvailableChannels(cpnId, area, candidates));

            // The fourth argument is the port and the fifth the reason; the card test checks that
            // both appear in the alert card.
            ChannelCircuitBreaker.TripChannel(cpnId, area, Enum_ChannelType.WxPay, "8080", "渠道返回超时");
            Print("熔断 WxPay 后", ChannelCircuitBreaker.GetAvailableChannels(cpnId, area, candidates));

            ChannelCircuitBreaker.TripChannel(cpnId, area, Enum_ChannelType.AliPay, "8081", "渠道返回错误");
            ChannelCircuitBreaker.TripChannel(cpnId, area, Enum_ChannelType.SybWxPay, "8082", "渠道返回错误");
            Print("全部熔断，轮换", ChannelCircuitBreaker.GetAvailableChannels(cpnId, area, candidates));
            // With every candidate open, this second call yields the next channel in turn rather
            // than the same one again.
            Print("全部熔断，轮换", ChannelCircuitBreaker.GetAvailableChannels(cpnId, area, candidates));

            ChannelCircuitBreaker.RecordSuccess(cpnId, area, Enum_ChannelType.AliPay);
            Console.WriteLine("AliPay 成功后状态: " + ChannelCircuitBreaker.GetChannelState(cpnId, area, Enum_ChannelType.AliPay));

            Console.WriteLine("113.324520,23.099994 所在城市: " + AmapUtil.GetLocationByLngLat("113.324520,23.099994"));

            // 熔断告警是异步发送的，退出前稍等
            Thread.Sleep(5000);
        }

        /// <summary>
        /// string.Join prints each enum value by name; an empty list leaves nothing after the
        /// colon.
        /// </summary>
        private static void Print(string title, List<Enum_ChannelType> channels)
        {
            Console.WriteLine(title + ": " + string.Join(", ", channels));
        }
    }
}
