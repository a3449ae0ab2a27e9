using System;

/// <summary>
/// Таблица строк обфускатора: id -> строка.
/// </summary>
internal static class StringResolver
{
    public static string ResolveString(int id) => id switch
    {
        1648621711 => "user",
        1648621741 => "",
        1648621754 => "CyneRex.OpenMetrics.Properties.ResourceStrings.resources",
        1648622592 => "AmplitudeCounter",
        1648622696 => "Amplitude",
        1648622733 => "https://api2.amplitude.com/2/httpapi",
        1648622752 => "5c3b8d1f0e7a4c2b9d6f1a3e8b7c4d20",
        1648622861 => "realms/",
        1648622904 => "/protocol/openid-connect/token",
        1648622951 => "CyneRex.OpenMetrics.Properties.ResourceStrings",
        1648622995 => "cynerex-metrics",
        1648623082 => "OtlpMetricExporter",
        1648623101 => "IdPTokenGetter",
        1648623432 => "product_locale",
        1648623453 => "product_name",
        1648623477 => "$remote",
        1648623535 => "product_id",
        1648623604 => "sub",
        _ => throw new ArgumentOutOfRangeException(nameof(id)),
    };
}
