/*
 * Checks DataCache's set, get, existence check and removal. The checks include removing an absent
 * key without error, clearing every entry, and that an absolute expiry already in the past stores
 * nothing.
 */
using System;
using Xunit;

namespace Common.Tests
{
    public class DataCacheTests
    {
        [Fact]
        public void SetGetExistsRemove()
        {
            DataCache.SetCache("dc_a", "1");
            DataCache.SetCache("dc_b", 2, TimeSpan.FromMinutes(5));
            Assert.Equal("1", DataCache.GetCache("dc_a"));
            Assert.True(DataCache.KeyExists("dc_b"));

            DataCache.RemoveCache("dc_a");
            DataCache.RemoveCache("dc_missing");
            Assert.Null(DataCache.GetCache("dc_a"));
            Assert.False(DataCache.KeyExists("dc_a"));

            DataCache.RemoveAllCache();
            Assert.False(DataCache.KeyExists("dc_b"));
        }

        [Fact]
        public void AbsoluteExpiryAlreadyPast_IsNotKept()
        {
            // Both the -1 and a moment one minute back must leave no entry behind.
            DataCache.SetCache("dc_past", "x", -1);
            DataCache.SetCache("dc_past2", "x", DateTime.Now.AddMinutes(-1));
            Assert.False(DataCache.KeyExists("dc_past"));
            Assert.False(DataCache.KeyExists("dc_past2"));
        }
    }
}
