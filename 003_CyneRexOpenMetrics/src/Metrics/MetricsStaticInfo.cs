using Global;

namespace OpenMetrics.Metrics
{
    public class MetricsStaticInfo : IMetricsStaticInfo
    {
        private readonly string? UserIdCache;


        public MetricsStaticInfo()
        {
            if (UserAuthInfo.GetAuthInfoFromRegistry("CyneRex", out var r_accessToken, out var r_userId))
            {
                UserIdCache = r_accessToken;
            }
        }
        public string UserId => UserIdCache;

    }
}
