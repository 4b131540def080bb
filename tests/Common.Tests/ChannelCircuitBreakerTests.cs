/*
 * Pins down the circuit breaker's behaviour against the shared StubServer fixture. Tripping a
 * channel opens it once and posts one alert card to the test hook, and a run of slow calls opens
 * it. A success closes it again. The available list drops open and repeated channels and rotates
 * once all are open. Each test uses its own company id so cached state never crosses tests, sets
 * how many alert cards its trips send, and Dispose waits for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Enums;
using Xunit;

namespace Common.Tests
{
    /// <summary>
    /// xUnit runs the test classes of one collection one after another, never in parallel with each
    /// other.
    /// </summary>
    [Collection("StubServer")]
    public class ChannelCircuitBreakerTests : IDisposable
    {
        private static readonly string Area = "A";

        private readonly StubServer.StubServer server;
        // Each test's company, and how many alerts its trips send.
        private readonly string cpn = TestUtil.NewId();
        private int alerts;

        public ChannelCircuitBreakerTests(StubServerFixture fixture)
        {
            server = fixture.Server;
        }

        private List<StubServer.ReceivedRequest> Cards()
        {
            // Only posts to the test hook whose body names this company in the alert title count,
            // so cards from other tests on the shared server are ignored.
            return server.Requests.Where(r => r.Path == "/open-apis/bot/v2/hook/test" && r.Body.Contains("渠道熔断告警 - " + cpn)).ToList();
        }

        /// <summary>
        /// Each alert runs on the thread pool. Waits for this test's alerts: under Mono the test
        /// AppDomain's unload hangs on a web request still in flight.
        /// </summary>
        public void Dispose()
        {
            // Uses >= so a stray extra card does not fail here; with alerts left at 0 the wait is
            // met at once.
            Assert.True(TestUtil.WaitFor(() => Cards().Count >= alerts));
        }

        [Fact]
        public void TripChannel_OpensOnce()
        {
            alerts = 1;
            Assert.True(ChannelCircuitBreaker.IsChannelAvailable(cpn, Area, Enum_ChannelType.WxPay));

            ChannelCircuitBreaker.TripChannel(cpn, Area, Enum_ChannelType.WxPay, "8080", "渠道返回错误");
            Assert.Equal(CircuitState.Open, ChannelCircuitBreaker.GetChannelState(cpn, Area, Enum_ChannelType.WxPay));
            // Reads the raw cached state by a key that embeds the company and area "A", so
            // OpenedAt can be compared through reflection after the second trip.
            object state = DataCache.GetCache("CB_" + cpn + "_A_00010");
            object openedAt = state.GetType().GetProperty("OpenedAt").GetValue(state);

            ChannelCircuitBreaker.TripChannel(cpn, Area, Enum_ChannelType.WxPay, "8080", "再次错误");
            Assert.Equal(openedAt, state.GetType().GetProperty("OpenedAt").GetValue(DataCache.GetCache("CB_" + cpn + "_A_00010")));
            Assert.False(ChannelCircuitBreaker.IsChannelAvailable(cpn, Area, Enum_ChannelType.WxPay));
        }

        [Fact]
        public void TripChannel_PostsOneAlertCard()
        {
            alerts = 1;
            ChannelCircuitBreaker.TripChannel(cpn, "GD", Enum_ChannelType.SybWxPay, "9001", "渠道超时");
            Assert.True(TestUtil.WaitFor(() => Cards().Count == 1));
            string card = Cards()[0].Body;
            foreach (string part in new[] { "企业编号: " + cpn, "区域: GD", "渠道: " + EnumHelper.GetDescription(Enum_ChannelType.SybWxPay), "端口: 9001", "原因: 渠道超时", "前置机IP: " + IPHelper.getIPAddr() })
            {
                Assert.Contains(part, card);
            }

            // Tripping an already open channel must send no new card; the one-second sleep gives a
            // stray asynchronous post time to land before Assert.Single.
            ChannelCircuitBreaker.TripChannel(cpn, "GD", Enum_ChannelType.SybWxPay, "9001", "再次超时");
            Thread.Sleep(1000);
            Assert.Single(Cards());
        }

        [Fact]
        public void RecordSlow_OpensAfterThresholdInARow_FastCallResets()
        {
            alerts = 1;
            var ch = Enum_ChannelType.AliPay;
            ChannelCircuitBreaker.RecordSlow(cpn, Area, ch, 20000);
            ChannelCircuitBreaker.RecordSlow(cpn, Area, ch, 20000);
            // 19999 ms is under the 20-second limit, so this fast call resets the run of slow
            // calls; the next two bring the run back to only two.
            ChannelCircuitBreaker.RecordSlow(cpn, Area, ch, 19999);
            ChannelCircuitBreaker.RecordSlow(cpn, Area, ch, 20000);
            ChannelCircuitBreaker.RecordSlow(cpn, Area, ch, 20000);
            Assert.Equal(CircuitState.Closed, ChannelCircuitBreaker.GetChannelState(cpn, Area, ch));

            // This is the third slow call in a row since the reset, which reaches the threshold of
            // three and opens the channel.
            ChannelCircuitBreaker.RecordSlow(cpn, Area, ch, 25000);
            Assert.Equal(CircuitState.Open, ChannelCircuitBreaker.GetChannelState(cpn, Area, ch));
        }

        [Fact]
        public void RecordSuccess_ClosesOpenChannel()
        {
            alerts = 1;
            ChannelCircuitBreaker.TripChannel(cpn, Area, Enum_ChannelType.SybWxPay, "", "错误");
            ChannelCircuitBreaker.RecordSuccess(cpn, Area, Enum_ChannelType.SybWxPay);
            Assert.True(ChannelCircuitBreaker.IsChannelAvailable(cpn, Area, Enum_ChannelType.SybWxPay));
        }

        [Fact]
        public void GetAvailableChannels_DropsOpenAndDuplicates_RotatesWhenAllOpen()
        {
            // Three trips below, so three alert cards are awaited in Dispose.
            alerts = 3;
            // WxPay is listed twice; the expected result keeps it once and keeps first-seen order.
            var candidates = new List<Enum_ChannelType> { Enum_ChannelType.WxPay, Enum_ChannelType.AliPay, Enum_ChannelType.WxPay, Enum_ChannelType.SybWxPay };
            ChannelCircuitBreaker.TripChannel(cpn, Area, Enum_ChannelType.AliPay, "", "错误");
            Assert.Equal(new List<Enum_ChannelType> { Enum_ChannelType.WxPay, Enum_ChannelType.SybWxPay }, ChannelCircuitBreaker.GetAvailableChannels(cpn, Area, candidates));

            ChannelCircuitBreaker.TripChannel(cpn, Area, Enum_ChannelType.WxPay, "", "错误");
            ChannelCircuitBreaker.TripChannel(cpn, Area, Enum_ChannelType.SybWxPay, "", "错误");
            var rotation = new List<Enum_ChannelType>();
            for (int i = 0; i < 4; i++)
            {
                rotation.AddRange(ChannelCircuitBreaker.GetAvailableChannels(cpn, Area, candidates));
            }
            // With every candidate open, each call returns one channel, stepping through WxPay,
            // AliPay and SybWxPay and wrapping to WxPay on the fourth call.
            Assert.Equal(new List<Enum_ChannelType> { Enum_ChannelType.WxPay, Enum_ChannelType.AliPay, Enum_ChannelType.SybWxPay, Enum_ChannelType.WxPay }, rotation);
            // A null candidate list gives an empty list rather than an exception.
            Assert.Empty(ChannelCircuitBreaker.GetAvailableChannels(cpn, Area, null));
        }

        [Fact]
        public void Config_FromEncryptedPosReport_NullFieldFallsBackToDefault()
        {
            alerts = 1;
            string json = "{\"CpnID\":\"" + cpn + "\",\"CircuitBreakerConfig\":{\"SlowThreshold\":1,\"SlowThresholdSeconds\":null}}";
            // Stores the report as DES-encrypted JSON under company_area. SlowThreshold 1 lets one
            // slow call open the channel, and null seconds must fall back to 20, hence 19999
            // passes and 20000 opens.
            DataCache.SetCache(cpn + "_" + Area, TestUtil.EncryptByDES(json, Const.DESKEY));

            ChannelCircuitBreaker.RecordSlow(cpn, Area, Enum_ChannelType.WxPay, 19999);
            Assert.True(ChannelCircuitBreaker.IsChannelAvailable(cpn, Area, Enum_ChannelType.WxPay));
            ChannelCircuitBreaker.RecordSlow(cpn, Area, Enum_ChannelType.WxPay, 20000);
            Assert.False(ChannelCircuitBreaker.IsChannelAvailable(cpn, Area, Enum_ChannelType.WxPay));
        }

        [Fact]
        public void Config_FromOldObjectReport()
        {
            alerts = 1;
            // A plain object under the same key must be read too: two calls of at least one second
            // in a row open the channel, so two 1000 ms calls suffice.
            DataCache.SetCache(cpn + "_" + Area, new { CircuitBreakerConfig = new { SlowThreshold = 2, SlowThresholdSeconds = 1 } });

            ChannelCircuitBreaker.RecordSlow(cpn, Area, Enum_ChannelType.AliPay, 1000);
            Assert.True(ChannelCircuitBreaker.IsChannelAvailable(cpn, Area, Enum_ChannelType.AliPay));
            ChannelCircuitBreaker.RecordSlow(cpn, Area, Enum_ChannelType.AliPay, 1000);
            Assert.False(ChannelCircuitBreaker.IsChannelAvailable(cpn, Area, Enum_ChannelType.AliPay));
        }
    }
}
