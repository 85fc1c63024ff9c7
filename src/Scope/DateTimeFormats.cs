/*
 * Provides .NET custom date-time format strings; the quoted hyphens are literals, and the time
 * part has no separators between hours, minutes and seconds.
 */
namespace Scope
{
    public static class DateTimeFormats
    {
        public static string ISO8601 = "yyyy'-'MM'-'dd'T'HHmmss.FFF";
        public static string ISO8601StrictMillis = "yyyy'-'MM'-'dd'T'HHmmss.fff";
        public static string ISO8601NoMillis = "yyyy'-'MM'-'dd'T'HHmmss";
        public static string MonthDayYearAbbrevMonth = "MMM d yyyy";
    }
}
