/*
 * Static helpers that format byte counts, pack dates and times into integers laid out as yyyyMMdd,
 * HHmmss or yyyyMMddHHmmss and unpack them, and test or convert strings to numeric, boolean and
 * date types. The Is* methods report whether parsing succeeds, and the ConvertTo* methods return
 * the parsed value or a caller-supplied default. Both rely on the framework's Parse methods under
 * the current culture and treat any exception, a null argument included, as failure.
 */
#region 引用
using System;

#endregion
namespace BraraTia.Utils
{
    public class TypeHelper
    {
        #region 根据存储块个数给出存储大小
        /// <summary>
        /// 根据存储块个数给出存储大小
        /// </summary>
        /// <param name="tSize"></param>
        /// <returns></returns>
        public static string GetStorageSize(decimal tSize)
        {
            // Powers of 1024 are checked from largest down, so the first match picks the unit;
            // "#.##" keeps at most two decimals and drops trailing zeros, so 1536 gives 1536/1024
            // = 1.5, shown as "1.5 KB", and 1048576 gives "1 MB".
            if (tSize >= 1024 * 1024 * 1024)
                return ((tSize / (1024 * 1024 * 1024)) * 1000 / 1000).ToString("#.##") + " GB";
            if (tSize >= 1024 * 1024)
                return ((tSize / (1024 * 1024)) * 1000 / 1000).ToString("#.##") + " MB";
            if (tSize >= 1024)
                return ((tSize / 1024) * 1000 / 1000).ToString("#.##") + " KB";
            // Zero and negative sizes print as "0" because "#.##" renders zero as an empty string;
            // a fraction such as 0.5 prints as ".5" since the format has no required leading
            // digit.
            return (tSize > 0 ? tSize.ToString("#.##") : "0") + " 字节";
        }
        #endregion

        #region 日期转换为int,和int转换为日期
        /// <summary>
        /// 日期转换为int yyyyMMdd
        /// </summary>
        public static int YmdToInt(DateTime dt)
        {
            // Year fills the digits above ten thousand, month the hundreds and day the units, so
            // the integers sort in date order; month 7 and day 4 contribute 704.
            return dt.Year*10000+dt.Month*100+dt.Day;
        }
        /// <summary>
        /// int转换为Date yyyyMMdd
        /// </summary>
        public static DateTime IntToYmd(int ymd)
        {
            // Reverses YmdToInt: ymd/10000 is the year, ymd/100%100 the month and ymd%100 the day;
            // parts that form no real date, such as month 13 or 0, make the DateTime constructor
            // throw ArgumentOutOfRangeException.
            return new DateTime(ymd/10000,ymd/100%100,ymd%100);
        }
        #endregion

        #region 时间转换为int
        /// <summary>
        /// 日期转换为int hhmmss
        /// </summary>
        public static int TimeToInt(DateTime time)
        {
            // For 13:05:09 the result is 130509; hours below 10 give fewer digits, so 00:05:09
            // yields 509.
            return time.Hour*10000+time.Minute*100+time.Second;
        }
        #endregion

        #region 日期转换为long,和long转换为日期
        /// <summary>
        /// 日期转换为int yyyyMMddHHmmss
        /// </summary>
        public static long DateToInt(DateTime dt)
        {
            long val = 0;
            // The multiplier does not fit in an int, so it is a long literal and the product is
            // computed as long; the sum has the layout yyyyMMddHHmmss, 14 digits for four-digit
            // years.
            val += dt.Year * 10000000000;
            // Month and day products are int arithmetic but stay within int range, at most
            // 1,200,000,000 and 31,000,000, before being added to the long.
            val += dt.Month * 100000000;
            val += dt.Day * 1000000;

            val += dt.Hour * 10000;
            val += dt.Minute * 100;
            val += dt.Second;
            return val;
        }
        /// <summary>
        /// int转换为Date yyyyMMddHHmmss
        /// </summary>
        public static DateTime IntToDate(long iDate)
        {
            DateTime dt;
            // Each field is cut out by dividing down to its two digits and taking the remainder by
            // 100; for a time part of 130509, /10000%100 is 13, /100%100 is 5 and %100 is 9.
            var year = (int)(iDate / 10000000000);//A-year  
            var month = (int)(iDate / 100000000 % 100);//B-month 
            var day = (int)(iDate / 1000000 % 100);//C - day  
            var hour = (int)(iDate / 10000 % 100);//D - hour  
            var minute = (int)(iDate / 100 % 100);//E - minute  
            var second = (int)(iDate % 100);//F - second  
            // Parts out of range, such as day 32 or hour 24, throw ArgumentOutOfRangeException;
            // nothing here catches it.
            dt = new DateTime(year, month, day, hour, minute, second);
            return dt;
        }
        #endregion

        #region 是否 为整数
        /// <summary>
        /// 是否 为整数
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static bool IsInteger(string Value)
        {
            try
            {
                // int.Parse accepts surrounding whitespace and a leading sign, and throws on null,
                // non-digits or values beyond int range such as "2147483648", all of which end in
                // the catch.
                int.Parse(Value);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 是否为 Double
        /// <summary>
        /// 是否为 Double
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static bool IsDouble(string Value)
        {
            try
            {
                // The decimal separator follows the current culture, and the default style also
                // accepts thousands separators and exponents.
                double.Parse(Value);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 是否为 Bool
        /// <summary>
        /// 是否为 Bool
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static bool IsBool(string Value)
        {
            try
            {
                // bool.Parse accepts "true" or "false" in any letter case with surrounding
                // whitespace; "1", "yes" or null are rejected.
                bool.Parse(Value);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 是否为 Int64
        /// <summary>
        /// 是否为 Int64
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static bool IsInt64(string Value)
        {
            try
            {
                // Same rules as IsInteger, over the long range.
                long.Parse(Value);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 是否为 Decimal
        /// <summary>
        /// 是否为 Decimal
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static bool IsDecimal(string Value)
        {
            try
            {
                // decimal.Parse uses the current culture and its default style has no exponent, so
                // "1e5" fails here while IsDouble accepts it.
                decimal.Parse(Value);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 是否为 DateTime
        /// <summary>
        /// 是否为 DateTime
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static bool IsDateTime(string Value)
        {
            try
            {
                // DateTime.Parse reads many formats under the current culture, so the same string
                // can pass on one machine and fail on another.
                DateTime.Parse(Value);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 转换为 Int
        /// <summary>
        /// 转换为 Int,若字符串不合法返回 DefaultValue 值
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="DefaultValue"></param>
        /// <returns></returns>
        public static int ConvertToInt(string Value, int DefaultValue)
        {
            try
            {
                // Any failure, including null, returns DefaultValue, so a caller cannot tell a
                // valid input equal to DefaultValue from a failed one.
                var intValue = int.Parse(Value);
                return intValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion

        #region 转换为 Bool
        /// <summary>
        /// 转换为 Bool
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="DefaultValue"></param>
        /// <returns></returns>
        public static bool ConvertToBool(string Value, bool DefaultValue)
        {
            try
            {
                // Same acceptance rules as IsBool; anything else returns DefaultValue.
                var boolValue = bool.Parse(Value);
                return boolValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion

        #region 转换为 Int64
        /// <summary>
        /// 转换为 Int64
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="DefaultValue"></param>
        /// <returns></returns>
        public static long ConvertToInt64(string Value, long DefaultValue)
        {
            try
            {
                // Same parsing as ConvertToInt, over the long range.
                var int64Value = long.Parse(Value);
                return int64Value;
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion

        #region 转换为 Double
        /// <summary>
        /// 转换为 Double
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="DefaultValue"></param>
        /// <returns></returns>
        public static double ConvertToDouble(string Value, double DefaultValue)
        {
            try
            {
                // An empty or whitespace-only string fails and returns DefaultValue.
                var doubleValue = double.Parse(Value);
                return doubleValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion

        #region 转换为 Decimal
        /// <summary>
        /// 转换为 Decimal
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="DefaultValue"></param>
        /// <returns></returns>
        public static decimal ConvertToDecimal(string Value, decimal DefaultValue)
        {
            try
            {
                // Exponent notation fails here and returns DefaultValue.
                var decimalValue = decimal.Parse(Value);
                return decimalValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion

        #region 转换为 DateTime
        /// <summary>
        /// 转换为 DateTime
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="DefaultValue"></param>
        /// <returns></returns>
        public static DateTime ConvertToDateTime(string Value, DateTime DefaultValue)
        {
            try
            {
                // Day and month order in ambiguous strings follows the current culture, like
                // IsDateTime.
                var dateValue = DateTime.Parse(Value);
                return dateValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion
    }
}
