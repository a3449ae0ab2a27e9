/*
 * Reads the user id from the registry once, during construction; if that lookup reports false,
 * UserId stays null.
 */
using Global;

namespace OpenMetrics.Metrics
{
    public class MetricsStaticInfo : IMetricsStaticInfo
    {
        private readonly string? UserIdCache;


        public MetricsStaticInfo()
        {
            if (UserAuthInfo.GetAuthInfoFromRegistry("CyneRex", out var userId, out _))
            {
                UserIdCache = userId;
            }
        }
        public string UserId => UserIdCache;

    }
}
