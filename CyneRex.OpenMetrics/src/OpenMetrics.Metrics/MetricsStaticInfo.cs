using Global;

namespace OpenMetrics.Metrics
{
    public class MetricsStaticInfo : IMetricsStaticInfo
    {
        private readonly string? UserIdCache;


        public MetricsStaticInfo()
        {
            if (UserAuthInfo.GetAuthInfoFromRegistry("CyneRex", out var r_userId, out var r_accessToken))
            {
                UserIdCache = r_userId;
            }
        }
        public string UserId => UserIdCache;

    }
}
