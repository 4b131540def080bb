/*
 * Extension methods that turn enum values into text. One reads a DescriptionAttribute from the
 * value's field and falls back to its name. The other left-pads the value's numeric form with
 * zeros to a requested width.
 */
using System.ComponentModel;
using System.Reflection;

namespace Common
{
    public static class EnumHelper
    {
        #region 枚举说明

        /// <summary>
        ///     获取枚举的说明
        /// </summary>
        /// <param name="enumeration">枚举类型值</param>
        /// <returns></returns>
        public static string GetDescription(this System.Enum enumeration)
        {
            // GetMember finds nothing for a value that is not a single named member, such as an
            // undefined 42 or a flags combination whose ToString is a comma list, so such values
            // fall through to ToString.
            var mInfo = enumeration.GetType().GetMember(enumeration.ToString());
            if (mInfo != null && mInfo.Length > 0)
            {
                var attrs = mInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    // Only the first DescriptionAttribute declared directly on the member is used.
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }

            return enumeration.ToString();
        }

        #endregion 枚举说明

        /// <summary>
        ///     // 将传入的枚举值导出为一个字符串，该字符串的长度由length参数指定
        ///     // 该方法属于扩展方法，因此对于任意枚举值直接写.GetValueToString就可以使用了
        /// </summary>
        /// <param name="enumeration"></param>
        /// <param name="length"></param>
        //    // 要返回的字符串的长度，必须是一个大于最大值字符长度的正整数。
        //    // 如果该参数的值小于当前最大值字符串的最大长度，则直接返回改枚举值的字符串表示
        /// <returns></returns>
        public static string GetValueToString(this System.Enum enumeration, int length)
        {
            //    // 先将传入的枚举类型转换成字符串形式
            var enumStr = enumeration.GetHashCode().ToString();
            // enumStr comes from GetHashCode, which for an int-backed enum is its numeric value,
            // so the result is digits rather than the member name.
            var enumLength = enumStr.Length;

            //    // 求出还要添加的“0”的个数
            var addLength = length - enumLength;

            //    // 用于表示要添加的“0”字符串的字符串变量
            var temp = "";

            // When length does not exceed the digit count, addLength is zero or negative and the
            // loop never runs, so the digits come back unpadded. Example: value 7 with length 3
            // adds 2 zeros and gives "007".
            for (var i = 1; i <= addLength; i++)
            {
                temp += "0";
            }

            //    // 将要添加的“0”与枚举值的字符串表示相连接并返回
            return temp + enumStr;
        }
    }
}
