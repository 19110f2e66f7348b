/*
 * Resolves a timezone id to TimeZoneInfo, using UTC when null or empty.
 */
namespace Data.Helper
{
    public static class TimezoneHelper
    {
        public static TimeZoneInfo Find(string? timezone)
        {
            return string.IsNullOrEmpty(timezone) ? TimeZoneInfo.Utc : TimeZoneInfo.FindSystemTimeZoneById(timezone);
        }
    }
}
