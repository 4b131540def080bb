/*
 * Pins small helpers with fixed inputs: payment-code rules, enum descriptions and zero-padding,
 * object-to-dictionary filtering, compact JSON, goods filtering by ID, and per-thread message
 * storage.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Common.Enums;
using Xunit;

namespace Common.Tests
{
    public class HelperTests
    {
        [Fact]
        public void AuthTypeHelper_GetPayType_Rules()
        {
            // Prefix and length decide together: a 62 code is UNPay at 19 digits but NotPay at 18,
            // a 13 code is WxPay only at 18, and 28 or 25 codes are AliPay at 16 and 18 but not at
            // 15.
            Assert.Equal(Enum_AuthType.UNPay, AuthTypeHelper.GetPayType("6212345678901234567"));
            Assert.Equal(Enum_AuthType.NotPay, AuthTypeHelper.GetPayType("621234567890123456"));
            Assert.Equal(Enum_AuthType.WxPay, AuthTypeHelper.GetPayType("134567890123456789"));
            Assert.Equal(Enum_AuthType.NotPay, AuthTypeHelper.GetPayType("1345678901234567890"));
            Assert.Equal(Enum_AuthType.AliPay, AuthTypeHelper.GetPayType("2845678901234567"));
            Assert.Equal(Enum_AuthType.AliPay, AuthTypeHelper.GetPayType("254567890123456789"));
            Assert.Equal(Enum_AuthType.NotPay, AuthTypeHelper.GetPayType("284567890123456"));
            Assert.Equal(Enum_AuthType.NotPay, AuthTypeHelper.GetPayType("9945678901234567"));
        }

        [Fact]
        public void AuthTypeHelper_GetAuthType_FromLastThreeDigits()
        {
            // Only the last three characters count; x4a is not numeric and gives NotPay.
            Assert.Equal(Enum_AuthType.TrustPay, AuthTypeHelper.GetAuthType("abc012"));
            Assert.Equal(Enum_AuthType.KuDianVipFacePay, AuthTypeHelper.GetAuthType("x998"));
            Assert.Equal(Enum_AuthType.NotPay, AuthTypeHelper.GetAuthType("12x4a"));
        }

        [Fact]
        public void EnumHelper_DescriptionAndPadding()
        {
            Assert.Equal("微信直连", Enum_ChannelType.WxPay.GetDescription());
            Assert.Equal("NotPay", Enum_AuthType.NotPay.GetDescription());
            // The numeric value is left-padded to the width, so WxPay gives 010, and 998 keeps all
            // three digits when the width is 2.
            Assert.Equal("010", Enum_ChannelType.WxPay.GetValueToString(3));
            Assert.Equal("998", Enum_AuthType.KuDianVipFacePay.GetValueToString(2));
        }

        private class Sample
        {
            public string Name { get; set; }
            public string Empty { get; set; }
            public string Missing { get; set; }
            public int Count { get; set; }
            public List<int> Items { get; set; }
        }

        [Fact]
        public void DictionaryHelper_GetDictionary_Filters()
        {
            // Missing stays null, so the default call drops it; with both flags false the empty
            // string and the list drop out as well, and keys keep declaration order.
            var sample = new Sample { Name = "n", Empty = "", Count = 3, Items = new List<int> { 1 } };

            var all = DictionaryHelper.GetDictionary(sample);
            Assert.Equal(new[] { "Name", "Empty", "Count", "Items" }, all.Keys);

            var simple = DictionaryHelper.GetDictionary(sample, false, false);
            Assert.Equal(new[] { "Name", "Count" }, simple.Keys);
        }

        [Fact]
        public void Jsonhelper_JSONTrim_CompactWithoutNulls()
        {
            // The null property b is dropped and no whitespace is added between tokens, yet the
            // spaces inside c survive.
            Assert.Equal("{\"a\":1,\"c\":\"x: y, z\"}", Jsonhelper.JSONTrim(new { a = 1, b = (string)null, c = "x: y, z" }));
        }

        [Fact]
        public void GoodSHelper_Isup()
        {
            string goods = "[{\"goods_id\":\"A1\",\"price\":1},{\"goods_id\":\"B2\",\"price\":2}]";
            var helper = new GoodSHelper();
            List<PostGoods> list = null;

            // The ID list may have spaces after commas; list is replaced on every call: matched
            // goods, empty when none match, and all goods when the ID list is empty, though the
            // return is then false.
            Assert.True(helper.Isup(goods, "X9, B2", ref list));
            Assert.Equal("B2", Assert.Single(list).goods_id);

            Assert.False(helper.Isup(goods, "X9", ref list));
            Assert.Empty(list);

            Assert.False(helper.Isup(goods, "", ref list));
            Assert.Equal(2, list.Count);

            var ex = Assert.Throws<Exception>(() => helper.Isup("not json", "A1", ref list));
            Assert.Equal("当前商品信息存在特殊字符,请修改商品名称后重试", ex.Message);
        }

        [Fact]
        public void PayMessageContext_IsPerThread()
        {
            PayMessageContext.ReqMessage = "req";
            PayMessageContext.RepMessage = "rep";
            string other = "unset";
            // The second thread reads before anything is set on it, so it must see null although
            // this thread set both values.
            var thread = new Thread(() => other = PayMessageContext.ReqMessage);
            thread.Start();
            thread.Join();

            Assert.Null(other);
            Assert.Equal("req", PayMessageContext.ReqMessage);
            PayMessageContext.Clear();
            Assert.Null(PayMessageContext.RepMessage);
        }
    }
}
