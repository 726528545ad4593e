/*
 * Stateless helpers for minute-truncated UTC times, splitting user@domain names, short display
 * labels for dates, and comparing folder paths against an application root.
 */
using System;
using Google.Protobuf.WellKnownTypes;

namespace Obvino.Shared.Core
{
    public class SharedUtils
    {
        public static DateTime GetDateTimeNowTruncatedToMinutes()
        {
            // Drops seconds and below, so 14:37:52.8 becomes 14:37:00; Date keeps the Utc kind of
            // UtcNow.
            var dt = DateTime.UtcNow;
            var res = dt.Date;
            res = res.AddHours(dt.Hour);
            return res.AddMinutes(dt.Minute);
        }

        public static Timestamp GetTimestampNowTruncatedToMinutes()
        {
            var dt = DateTime.UtcNow;
            var rounded = dt.Date;
            rounded = rounded.AddHours(dt.Hour);
            rounded = rounded.AddMinutes(dt.Minute);

            // Timestamp.FromDateTime accepts only Utc-kind values, which holds because the value
            // starts from UtcNow.
            return Timestamp.FromDateTime(rounded); // seconds and nanos are the seconds and nanos relative to 1/1/1970
        }



        public static bool ParseFullUserName(string fullUserName, out string userName, out string domain)
        {
            var parts = fullUserName?.Split('@');
            if(parts == null || parts.Length != 2)
            {
                userName = null;
                domain = null;
                return false;
            }

            userName = parts[0];
            domain = parts[1];
            return true;
        }


        public static string GetCreateDateString(DateTime? d)
        {
            // Dates from today onward show the time, dates earlier in the current week show
            // weekday and time, and older ones show the date; "today" is local time.
            if (d.HasValue && d.Value > DateTime.MinValue)
            {
                var now = DateTime.Now;
                if (d.Value.Date >= now.Date) return d.Value.ToString("h:mm tt");
                // Subtracting DayOfWeek moves each date back to its Sunday, so equal results mean
                // both fall in the same Sunday-started week.
                if (d.Value.Date.AddDays(-(int) d.Value.DayOfWeek) == now.Date.AddDays(-(int) now.DayOfWeek))
                    return d.Value.ToString("ddd h:mm tt");
                return d.Value.ToString("MM/dd/yyyy");
            }

            return string.Empty;
        }


        public static string GetInvariantFolderPath(string folderPath, string appRootPath)
        {
            // Both paths are trimmed, switched to '/' and lowercased, and one trailing '/' is
            // dropped. For example C:\App\Data\ under root c:/app gives /data, and the root itself
            // gives an empty string.
            folderPath = folderPath.Trim().Replace("\\", "/").ToLower();
            appRootPath = appRootPath.Trim().Replace("\\", "/").ToLower();
            if (folderPath.EndsWith("/")) folderPath = folderPath.Substring(0, folderPath.Length - 1);
            if (appRootPath.EndsWith("/")) appRootPath = appRootPath.Substring(0, appRootPath.Length - 1);

            if (string.IsNullOrWhiteSpace(appRootPath)) return folderPath;

            // The root must be the whole folder or end at a '/' in it, so root "/app" does not
            // match "/apple".
            if (folderPath != appRootPath && !folderPath.StartsWith(appRootPath + "/")) return folderPath;

            return folderPath.Substring(appRootPath.Length);
        }
    }
}
