/*
 * Keeps a circuit-breaker state in DataCache for each company, area and channel, so that failing
 * or slow payment channels are taken out of use. The settings come from GetConfig: a derived
 * per-company/area entry first, then the POS-reported configuration, then built-in defaults.
 * TripChannel opens a channel at once, and RecordSlow counts consecutive slow calls and opens the
 * channel at the threshold. RecordSuccess closes an open channel. GetAvailableChannels returns the
 * Closed candidates; when every candidate is Open, it returns one channel chosen in rotation so
 * that a success can close it again. Every state change reads, mutates and writes back the cache
 * entry under one shared lock.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Common.Enums;
using Newtonsoft.Json;

namespace Common
{
    public static class ChannelCircuitBreaker
    {
        /// <summary>
        /// A single lock shared by every state-changing method. Reads and writes of all breaker and
        /// rotation entries are therefore serialized across all companies, areas and channels.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// These fallbacks apply when no configuration is found or a field is missing. A call
        /// counts as slow at 20 seconds, three slow calls in a row open the breaker, and entries
        /// live 24*60 = 1440 minutes.
        /// </summary>
        private const int DefaultSlowThresholdSeconds = 20;
        private const int DefaultSlowThreshold = 3;
        private const int DefaultCacheExpirationMinutes = 24 * 60;

        /// <summary>
        /// 读取熔断配置：优先取渠道维护的独立配置，兜底取POS上报的配置，
        /// 最后取双方都没有则使用PayCommon内置默认值
        /// </summary>
        private static BreakerConfigValues GetConfig(string cpnId, string area)
        {
            // Any exception while reading or decrypting configuration falls through to the
            // defaults below. The defaults are not cached, so the next call repeats the whole
            // lookup.
            try
            {
                //1. 优先读渠道维护的独立配置CBCfg_，key生命周期内首次加载后缓存
                string overrideKey = "CBCfg_" + cpnId + "_" + area;
                // A hit skips the report lookup entirely. A change in the reported configuration
                // therefore takes effect only after this derived entry expires.
                var cached = DataCache.GetCache(overrideKey) as BreakerConfigValues;
                if (cached != null)
                {
                    return cached;
                }

                //2. 渠道没维护才动态取POS上报的配置
                var reportCache = DataCache.GetCache(cpnId + "_" + area);
                // The report entry is either an encrypted JSON string or a structured object. The
                // cast to string selects the first form; a non-string value goes to the reflection
                // branch below.
                var encrypted = reportCache as string;
                if (!string.IsNullOrEmpty(encrypted))
                {
                    //新格式：POS上报的是DES加密的JSON
                    var json = DESEncrypt.DecryptByDES(encrypted, Const.DESKEY);
                    if (!string.IsNullOrEmpty(json))
                    {
                        var jPayCommon = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(json);
                        var breakerCfg = jPayCommon?["CircuitBreakerConfig"];
                        // If the decrypted JSON has no CircuitBreakerConfig, or that value is
                        // null, nothing is cached and the method ends at the defaults.
                        if (breakerCfg != null && breakerCfg.Type != Newtonsoft.Json.Linq.JTokenType.Null)
                        {
                            //单字段为null则用内置默认值，不丢弃整个配置块
                            var cfg = new BreakerConfigValues
                            {
                                SlowThreshold = GetIntToken(breakerCfg, "SlowThreshold", DefaultSlowThreshold),
                                SlowThresholdSeconds = GetIntToken(breakerCfg, "SlowThresholdSeconds", DefaultSlowThresholdSeconds),
                                CacheExpirationMinutes = GetIntToken(breakerCfg, "CircuitBreakerTtlMinutes", DefaultCacheExpirationMinutes)
                            };
                            //缓存配置，10分钟过期
                            DataCache.SetCache(overrideKey, cfg, 10);
                            return cfg;
                        }
                    }
                }
                else if (reportCache != null)
                {
                    //兼容旧格式：POS上报的是结构化PayCommon对象
                    var prop = reportCache.GetType().GetProperty("CircuitBreakerConfig");
                    if (prop != null)
                    {
                        var circuitCfg = prop.GetValue(reportCache, null);
                        if (circuitCfg != null)
                        {
                            var t = circuitCfg.GetType();
                            var cfg = new BreakerConfigValues
                            {
                                SlowThreshold = GetIntProp(t, circuitCfg, "SlowThreshold", DefaultSlowThreshold),
                                SlowThresholdSeconds = GetIntProp(t, circuitCfg, "SlowThresholdSeconds", DefaultSlowThresholdSeconds),
                                CacheExpirationMinutes = GetIntProp(t, circuitCfg, "CircuitBreakerTtlMinutes", DefaultCacheExpirationMinutes)
                            };
                            DataCache.SetCache(overrideKey, cfg, 10);
                            return cfg;
                        }
                    }
                }
            }
            catch
            {
                //读取异常则使用默认值，绝不影响主流程
            }

            //3. 兜底默认配置
            return new BreakerConfigValues
            {
                SlowThreshold = DefaultSlowThreshold,
                SlowThresholdSeconds = DefaultSlowThresholdSeconds,
                CacheExpirationMinutes = DefaultCacheExpirationMinutes
            };
        }

        /// <summary>
        /// Reads one integer field with a per-field fallback. For
        /// {"SlowThreshold":null,"SlowThresholdSeconds":15}, SlowThreshold gets the default 3 and
        /// SlowThresholdSeconds gets 15. A value that ToObject&lt;int&gt; cannot convert, such as
        /// "abc", throws and also yields the default.
        /// </summary>
        private static int GetIntToken(Newtonsoft.Json.Linq.JToken token, string propName, int defaultValue)
        {
            try
            {
                var p = token != null ? token[propName] : null;
                //单字段为null或无此字段则返回默认值，不丢弃整个配置
                if (p != null && p.Type != Newtonsoft.Json.Linq.JTokenType.Null)
                    return p.ToObject<int>();
            }
            catch { }
            return defaultValue;
        }

        /// <summary>
        /// Convert.ToInt32 accepts numeric types and numeric strings. A non-numeric string, a
        /// property of another type or a getter that throws all yield the default.
        /// </summary>
        private static int GetIntProp(Type type, object obj, string propName, int defaultValue)
        {
            try
            {
                var prop = type.GetProperty(propName);
                if (prop != null)
                {
                    var val = prop.GetValue(obj, null);
                    if (val != null)
                        return Convert.ToInt32(val);
                }
            }
            catch { }
            return defaultValue;
        }

        private static string GetCacheKey(string cpnId, string area, Enum_ChannelType channel)
        {
            // The channel's numeric value is zero-padded to five digits: company "C1", area "A"
            // and a channel whose value is 7 give "CB_C1_A_00007".
            return string.Format("CB_{0}_{1}_{2:D5}", cpnId, area, (int)channel);
        }

        private static ChannelBreakerState GetOrCreateState(string key)
        {
            // A missing or expired entry yields a fresh Closed state that is not stored. Callers
            // write it back with SetCache only when they change it, so read-only checks add no
            // cache entries.
            var cached = DataCache.GetCache(key) as ChannelBreakerState;
            if (cached == null)
            {
                cached = new ChannelBreakerState();
            }
            return cached;
        }

        /// <summary>
        /// 直接将渠道置为断开（OPEN）状态，用于渠道返回错误时立即触发熔断
        /// </summary>
        public static void TripChannel(string cpnId, string area, Enum_ChannelType channel, string port, string reason)
        {
            var cacheKey = GetCacheKey(cpnId, area, channel);
            // The configuration is read before the lock is taken, so decryption and reflection run
            // outside it; only the expiry minutes are used here.
            var config = GetConfig(cpnId, area);

            lock (_lock)
            {
                var state = GetOrCreateState(cacheKey);
                // Returning early also skips the log, the alert and the cache write, so repeated
                // trips neither alert again nor store the entry again.
                if (state.State == CircuitState.Open)
                {
                    //已经是OPEN状态，不再重复操作
                    return;
                }

                state.State = CircuitState.Open;
                state.OpenedAt = DateTime.Now;
                state.LastUpdated = DateTime.Now;
                LoggerHelper.Log("CircuitBreaker", "[CircuitBreaker] OPEN | CpnId=" + cpnId + " | Area=" + area + " | Channel=" + EnumHelper.GetDescription(channel) + " | 端口=" + port + "| " + reason + "，触发熔断（恢复方式：渠道恢复后自动恢复或重启IIS）");
                // The alert runs on a background task, so this call does not wait for the webhook.
                // The threshold shown in the alert is 1, because a single error trips the channel.
                NotifyCircuitBreaker(cpnId, area, EnumHelper.GetDescription(channel), port, reason, 1);

                // The Open state lasts only as long as this entry. Once CacheExpirationMinutes
                // pass (1440 by default) with no rewrite, GetOrCreateState returns a new Closed
                // state and the channel is usable again.
                DataCache.SetCache(cacheKey, state, config.CacheExpirationMinutes);
            }
        }

        /// <summary>
        /// 记录成功：如果渠道已经是OPEN，则切换为CLOSED并重置所有计数器（轮换探测成功）
        /// 如果是CLOSED则重置所有计数器
        /// </summary>
        public static void RecordSuccess(string cpnId, string area, Enum_ChannelType channel)
        {
            var cacheKey = GetCacheKey(cpnId, area, channel);
            var config = GetConfig(cpnId, area);

            lock (_lock)
            {
                var state = GetOrCreateState(cacheKey);

                // An Open channel reaches here when a probe chosen by GetRotationChannel succeeds.
                // Closing it makes IsChannelAvailable true again on the next lookup.
                if (state.State == CircuitState.Open)
                {
                    //轮换探测成功，恢复为CLOSED
                    state.State = CircuitState.Closed;
                    state.ConsecutiveFailures = 0;
                    state.ConsecutiveSlows = 0;
                    state.OpenedAt = null;
                    state.LastUpdated = DateTime.Now;
                    DataCache.SetCache(cacheKey, state, config.CacheExpirationMinutes);
                    LoggerHelper.Log("CircuitBreaker", string.Format(
                        "[CircuitBreaker] CLOSED | CpnId={0} | Area={1} | Channel={2} | 轮换探测成功，渠道恢复正常，持续使用",
                        cpnId, area, channel));
                }
                else
                {
                    //CLOSED状态，重置所有计数
                    state.ConsecutiveFailures = 0;
                    state.ConsecutiveSlows = 0;
                    state.LastUpdated = DateTime.Now;
                    // The state is written back on every success, even when both counters were
                    // already zero.
                    DataCache.SetCache(cacheKey, state, config.CacheExpirationMinutes);
                }
            }
        }

        /// <summary>
        /// 记录慢交易：累计慢次数，达到阈值则触发OPEN熔断
        /// </summary>
        /// <param name="elapsedMs">本次调用耗时(毫秒)</param>
        public static void RecordSlow(string cpnId, string area, Enum_ChannelType channel, long elapsedMs, string port = "")
        {
            var config = GetConfig(cpnId, area);

            //未达到配置的慢交易阈值，清零后返回
            if (elapsedMs < config.SlowThresholdSeconds * 1000)
            {
                // With the default 20 seconds the limit is 20000 ms. A 19999 ms call clears the
                // slow streak, while 20000 ms or more counts as slow, so only consecutive slow
                // calls accumulate.
                ResetSlowCount(cpnId, area, channel, config);
                return;
            }

            var cacheKey = GetCacheKey(cpnId, area, channel);

            lock (_lock)
            {
                var state = GetOrCreateState(cacheKey);

                //已经是OPEN状态，不累计慢次数（避免重复告警）
                if (state.State == CircuitState.Open)
                {
                    return;
                }

                state.ConsecutiveSlows++;
                state.LastUpdated = DateTime.Now;

                // With SlowThreshold 3, the third slow call in a row opens the channel, provided
                // no fast call or success came between them. A threshold of 0 or 1 opens it on the
                // first slow call.
                if (state.ConsecutiveSlows >= config.SlowThreshold)
                {
                    state.State = CircuitState.Open;
                    state.OpenedAt = DateTime.Now;
                    LoggerHelper.Log("CircuitBreaker", string.Format(
                        "[CircuitBreaker] OPEN | CpnId={0} | Area={1} | Channel={2} | 连续{3}笔慢交易(>{4}s)，触发熔断（阈值:{5}，需重启恢复）",
                        cpnId, area, channel, state.ConsecutiveSlows, config.SlowThresholdSeconds, config.SlowThreshold));
                    NotifyCircuitBreaker(cpnId, area, EnumHelper.GetDescription(channel), port,
                        string.Format("连续{0}笔慢交易(>{1}s)", state.ConsecutiveSlows, config.SlowThresholdSeconds),
                        config.SlowThreshold);
                }

                // Written on every counted slow call, so the growing count survives between calls.
                // A state opened here expires the same way as one set by TripChannel.
                DataCache.SetCache(cacheKey, state, config.CacheExpirationMinutes);
            }
        }

        /// <summary>
        /// 获取渠道当前状态
        /// 返回CLOSED表示渠道可正常使用
        /// 返回OPEN表示渠道已故障，必须切换到其他渠道
        /// </summary>
        public static CircuitState GetChannelState(string cpnId, string area, Enum_ChannelType channel)
        {
            // This read takes no lock, so it sees the last state written to the cache; an unknown
            // channel reports Closed.
            var state = GetOrCreateState(GetCacheKey(cpnId, area, channel));
            return state.State;
        }

        /// <summary>
        /// 判断渠道是否可用
        /// </summary>
        public static bool IsChannelAvailable(string cpnId, string area, Enum_ChannelType channel)
        {
            return GetChannelState(cpnId, area, channel) == CircuitState.Closed;
        }

        /// <summary>
        /// 从候选渠道列表中获取可用渠道
        /// 优先返回CLOSED状态的渠道
        /// 如果全部渠道都是OPEN，则轮换探测（来回切换测试被断渠道），成功后自动恢复
        /// </summary>
        public static List<Enum_ChannelType> GetAvailableChannels(string cpnId, string area, List<Enum_ChannelType> candidateChannels)
        {
            // A null or empty candidate list gives an empty list and touches no cache entries.
            if (candidateChannels == null || candidateChannels.Count == 0)
            {
                return new List<Enum_ChannelType>();
            }

            // Duplicates are removed, so each channel is checked once and the rotation index
            // cycles over distinct channels.
            var distinctChannels = candidateChannels.Distinct().ToList();
            var availableChannels = distinctChannels
                .Where(ch => IsChannelAvailable(cpnId, area, ch))
                .ToList();

            if (availableChannels.Count > 0)
            {
                // All Closed candidates are returned together, and every Open candidate is left
                // out.
                return availableChannels;
            }

            // Reached only when every candidate is Open; the result then holds exactly one channel
            // to probe.
            return GetRotationChannel(cpnId, area, distinctChannels);
        }

        /// <summary>
        /// 所有渠道都处于OPEN状态时，进行轮换探测
        /// 按顺序循环缓存中记录的渠道列表，每次交易切换下一个渠道尝试
        /// 一旦某个渠道在探测中成功（RecordSuccess），该渠道自动恢复为CLOSED
        /// </summary>
        private static List<Enum_ChannelType> GetRotationChannel(string cpnId, string area, List<Enum_ChannelType> allChannels)
        {
            // A single Open channel is returned as it is, so it is probed on every call without a
            // rotation entry.
            if (allChannels.Count <= 1)
            {
                return allChannels;
            }

            // The rotation entry is keyed by company and area only, so different candidate lists
            // for the same pair share one index.
            var rotationKey = "CB_Rotation_" + cpnId + "_" + area;

            lock (_lock)
            {
                var rotationState = DataCache.GetCache(rotationKey) as ChannelRotationState;
                if (rotationState == null)
                {
                    // The first time every channel is Open, index 0 is stored and the first
                    // distinct candidate is probed. This entry uses the fixed 1440-minute default,
                    // not the configured expiry.
                    rotationState = new ChannelRotationState
                    {
                        CurrentIndex = 0,
                        LastRotationTime = DateTime.Now
                    };
                    DataCache.SetCache(rotationKey, rotationState, DefaultCacheExpirationMinutes);

                    var firstTarget = allChannels[0];
                    LoggerHelper.Log("CircuitBreaker", string.Format(
                        "[CircuitBreaker] ROTATION | CpnId={0} | Area={1} | 所有渠道熔断，开始来回检测渠道:{2}（索引:0/{3}）",
                        cpnId, area, firstTarget, allChannels.Count));
                    return new List<Enum_ChannelType> { firstTarget };
                }

                // Each later call advances the index modulo the current list length, so with three
                // channels the probes go 0, 1, 2, 0 and so on. If the list shrinks from three to
                // two while the index is 2, the next index is (2+1)%2 = 1.
                rotationState.CurrentIndex = (rotationState.CurrentIndex + 1) % allChannels.Count;
                rotationState.LastRotationTime = DateTime.Now;
                // The entry is removed and stored again, so the cache holds the advanced index
                // with the same default expiry.
                DataCache.RemoveCache(rotationKey);
                DataCache.SetCache(rotationKey, rotationState, DefaultCacheExpirationMinutes);

                var target = allChannels[rotationState.CurrentIndex];
                LoggerHelper.Log("CircuitBreaker", string.Format(
                    "[CircuitBreaker] ROTATION | CpnId={0} | Area={1} | 所有渠道熔断，来回检测切换至渠道:{2}（索引:{3}/{4}）",
                    cpnId, area, target, rotationState.CurrentIndex, allChannels.Count));

                return new List<Enum_ChannelType> { target };
            }
        }

        /// <summary>
        /// Ends a slow streak after a fast call and leaves Open states untouched. The cache is
        /// written only when there was a streak to clear, so fast calls on a healthy channel cause
        /// no writes.
        /// </summary>
        private static void ResetSlowCount(string cpnId, string area, Enum_ChannelType channel, BreakerConfigValues config)
        {
            var cacheKey = GetCacheKey(cpnId, area, channel);

            lock (_lock)
            {
                var state = GetOrCreateState(cacheKey);
                //OPEN状态下不重置，保持熔断
                if (state.State == CircuitState.Open)
                {
                    return;
                }

                if (state.ConsecutiveSlows > 0)
                {
                    state.ConsecutiveSlows = 0;
                    state.LastUpdated = DateTime.Now;
                    DataCache.SetCache(cacheKey, state, config.CacheExpirationMinutes);
                }
            }
        }

        /// <summary>
        /// Posts an interactive card to a webhook on a thread-pool task. Any failure, including the
        /// 5-second timeout, is only logged and never reaches the breaker or its caller.
        /// </summary>
        private static void NotifyCircuitBreaker(string cpnId, string area, string channel, string port, string reason, int threshold)
        {
            Task.Run(() => {
                try
                {
                    // The FeishuWebhook app setting is used when it is present; otherwise the
                    // built-in address is used.
                    string feishuWebhook = string.IsNullOrEmpty(ConfigurationManager.AppSettings["FeishuWebhook"]) ? "https://open.feishu.cn/open-apis/bot/v2/hook/YOUR_HOOK_ID" : ConfigurationManager.AppSettings["FeishuWebhook"];
                    if (string.IsNullOrEmpty(feishuWebhook))
                    {
                        return;
                    }

                    string ip = IPHelper.getIPAddr(null);
                    string markdown = "**⚠️ 渠道熔断告警**\n" +
                        "- 企业编号: " + cpnId + "\n" +
                        "- 区域: " + area + "\n" +
                        "- 渠道: " + channel + "\n" +
                        "- 端口: " + port + "\n" +
                        "- 原因: " + reason + "\n" +
                        $"- 阈值: {threshold}\n" +
                        "- 前置机IP: " + ip + "\n" +
                        $"- 时间: {DateTime.Now:yyyy-MM-dd HH:mm:ss}\n" +
                        "- 恢复方式: 渠道恢复后自动恢复或重启IIS";

                    // The anonymous object serializes to the card JSON with these exact member
                    // names, so renaming a member changes the message the webhook receives.
                    var cardPayload = new
                    {
                        msg_type = "interactive",
                        card = new
                        {
                            config = new { wide_screen_mode = true },
                            header = new
                            {
                                title = new { tag = "plain_text", content = "⚠️ 渠道熔断告警 - " + cpnId },
                                template = "red"
                            },
                            elements = new object[]
                            {
                                new { tag = "markdown", content = markdown }
                            }
                        }
                    };

                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(cardPayload);
                    byte[] data = Encoding.UTF8.GetBytes(json);

                    var request = (HttpWebRequest)WebRequest.Create(feishuWebhook);
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    request.Timeout = 5000;
                    // ContentLength is the UTF-8 byte count, not the character count, because the
                    // text contains non-ASCII characters.
                    request.ContentLength = data.Length;

                    using (var postStream = request.GetRequestStream())
                    {
                        postStream.Write(data, 0, data.Length);
                    }

                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        //释放响应，避免连接池资源泄漏
                    }
                }
                catch (Exception ex)
                {
                    LoggerHelper.Log("CircuitBreaker", "[CircuitBreaker] 飞书通知发送失败: " + ex.Message);
                }
            });
        }
    }

    /// <summary>
    /// 熔断配置值（同时用于渠道维护的独立配置和POS上报的配置）
    /// </summary>
    internal class BreakerConfigValues
    {
        /// <summary>
        /// Number of consecutive slow calls that opens the breaker.
        /// </summary>
        public int SlowThreshold { get; set; }
        /// <summary>
        /// Duration in seconds at or above which a call counts as slow.
        /// </summary>
        public int SlowThresholdSeconds { get; set; }
        /// <summary>
        /// Minutes a breaker state entry stays in DataCache; an expired Open state reads back as
        /// Closed.
        /// </summary>
        public int CacheExpirationMinutes { get; set; }
    }

    /// <summary>
    /// 渠道熔断状态（缓存于DataCache）
    /// </summary>
    internal class ChannelBreakerState
    {
        /// <summary>
        /// A new state starts Closed, and GetOrCreateState relies on this for unknown channels.
        /// </summary>
        public CircuitState State { get; set; } = CircuitState.Closed;
        public int ConsecutiveFailures { get; set; }
        public int ConsecutiveSlows { get; set; }
        /// <summary>
        /// Set to the time the channel opens and cleared to null when RecordSuccess closes it.
        /// </summary>
        public DateTime? OpenedAt { get; set; }
        public DateTime LastUpdated { get; set; }
    }

    /// <summary>
    /// 全部渠道熔断时的轮换探测状态（缓存于DataCache）
    /// </summary>
    internal class ChannelRotationState
    {
        /// <summary>
        /// Position, within the distinct candidate list, of the channel probed last.
        /// </summary>
        public int CurrentIndex { get; set; }
        public DateTime LastRotationTime { get; set; }
    }
}
