/*
 * Extension methods that format a DateTime with the short or long date and time patterns of the
 * current culture, read from DateTimeFormatInfo.CurrentInfo at each call, so output follows the
 * culture in effect when called.
 */
using System;
using System.Globalization;

namespace WSA
{
    public static class WSACompatibility
    {
        public static string ToShortTimeString(this DateTime date)
        {
            return date.ToString(DateTimeFormatInfo.CurrentInfo.ShortTimePattern);
        }

        public static string ToShortDateString(this DateTime date)
        {
            return date.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
        }

        public static string ToLongDateString(this DateTime date)
        {
            return date.ToString(DateTimeFormatInfo.CurrentInfo.LongDatePattern);
        }

        public static string ToLongTimeString(this DateTime date)
        {
            return date.ToString(DateTimeFormatInfo.CurrentInfo.LongTimePattern);
        }
    }
}
