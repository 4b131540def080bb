/*
 * Keeps a request and a response message per thread through [ThreadStatic] fields, so each thread
 * reads only the values it set itself. The values do not follow work that continues on another
 * thread, and they stay on a pooled thread until Clear resets both to null.
 */
using System;

namespace Common
{
    /// <summary>
    /// 线程级报文传递上下文，用于在保持方法签名不变的情况下传递请求/响应报文
    /// </summary>
    public static class PayMessageContext
    {
        [ThreadStatic]
        private static string _reqMessage;

        [ThreadStatic]
        private static string _repMessage;

        /// <summary>
        /// 请求报文
        /// </summary>
        public static string ReqMessage
        {
            get => _reqMessage;
            set => _reqMessage = value;
        }

        /// <summary>
        /// 响应报文
        /// </summary>
        public static string RepMessage
        {
            get => _repMessage;
            set => _repMessage = value;
        }

        /// <summary>
        /// 清除当前线程的报文上下文
        /// </summary>
        public static void Clear()
        {
            _reqMessage = null;
            _repMessage = null;
        }
    }
}
