// Stand-ins for the smaller parts of the CMS host that the module uses: cache settings
// (Telerik.Caching), the signed-in user (Telerik.Security), the UTC date column type
// (Telerik.DataAccess.CustomTypes) and the framework namespace (Telerik.Framework).
using System;
using System.Threading;

namespace Telerik.Caching
{
    public interface ICacheSettings
    {
        int Duration { get; }
        bool SlidingExpiration { get; }
    }

    public class CacheSettings : ICacheSettings
    {
        public CacheSettings(int duration, bool slidingExpiration)
        {
            Duration = duration;
            SlidingExpiration = slidingExpiration;
        }

        public int Duration { get; }
        public bool SlidingExpiration { get; }
    }
}

namespace Telerik.Security
{
    /// <summary>Sign-in is the host's: the current user is the thread's principal.</summary>
    public static class UserManager
    {
        public static string GetCurrentUserName()
        {
            return Thread.CurrentPrincipal?.Identity?.Name;
        }
    }
}

namespace Telerik.DataAccess.CustomTypes
{
    /// <summary>A date column stored in UTC and read back in local time; an unset date is stored as null.</summary>
    public class UtcDateTimeValueAttribute : Attribute
    {
        public static object ValueToDS(DateTime value)
        {
            return value == default ? DBNull.Value : value.ToUniversalTime();
        }

        public static DateTime ValueFromDS(object value)
        {
            return value is DateTime date ? date.ToLocalTime() : default;
        }
    }
}

namespace Telerik.Framework
{
    internal static class Namespace { }
}
