/*
 * Maps payment codes to Enum_AuthType. GetAuthType reads a numeric suffix. GetPayType classifies a
 * scanned auth code by its length and two-digit prefix. Both fall back to NotPay.
 */
using Common.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace Common.Enums
{ 
    public class AuthTypeHelper
    {
        public static Common.Enums.Enum_AuthType GetAuthType(string _auth_type)
        {
            int results;
            // Only the last three characters are parsed, so "ord002" gives 2, which casts to
            // AliPay.
            if (int.TryParse(_auth_type.Substring(_auth_type.Length - 3), out results))
            {
                return (Common.Enums.Enum_AuthType)results;
            }
            return Common.Enums.Enum_AuthType.NotPay;
        }

        /// <summary>
        /// 获取支付类型，用于动态获取渠道
        /// </summary>
        /// <param name="authcode"></param>
        /// <returns></returns>
        public static Enum_AuthType GetPayType(string authcode)
        {
            // Appending a comma makes the prefix match a whole list entry, so a 19-character code
            // starting "63" returns UNPay.
            if (authcode.Length == 19 && "62,63,64,".IndexOf(authcode.Substring(0, 2) + ",") != -1)
            {
                return Enum_AuthType.UNPay;
            }
            else if (authcode.Length == 18 && "10,11,12,13,14,15,"
                .IndexOf(authcode.Substring(0, 2) + ",") != -1)
            {
                return Enum_AuthType.WxPay;
            }
            else if (authcode.Length > 15 && authcode.Length < 25 &&
                    "25,26,27,28,29,30,"
                        .IndexOf(authcode.Substring(0, 2) + ",") != -1)
            {
                // Any length from 16 to 24 with prefixes 25 to 30 is accepted here. It is tested
                // after the exact-length cases.
                return Enum_AuthType.AliPay;
            }
            else
            {
                return Enum_AuthType.NotPay;
            }

        }
    }
}
