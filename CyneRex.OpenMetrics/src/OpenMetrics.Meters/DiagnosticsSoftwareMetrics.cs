/*
 * Declares the software meter and seven counters for actions, tool use, browser tools and settings
 * pages. Each counter is created once as a static field, so every caller records into the same
 * instrument.
 */
using System.Diagnostics.Metrics;

namespace OpenMetrics.Meters
{
    public static class DiagnosticsSoftwareMetrics
    {
        public const string ServiceName = "Software";

        /// <summary>
        /// AddDiagnosticsSoftwareMetrics registers this exact name, so renaming it changes which
        /// provider collects these counters.
        /// </summary>
        public static readonly Meter Meter = new("CyneRex.OpenMetrics.AppRole.Software");

        public static readonly Counter<long> SelectAction = Meter.CreateCounter<long>("select_action");

        public static readonly Counter<long> RecordAction = Meter.CreateCounter<long>("record_action");

        public static readonly Counter<long> AddAction = Meter.CreateCounter<long>("add_action");

        public static readonly Counter<long> Tool = Meter.CreateCounter<long>("tool_use");

        public static readonly Counter<long> BrowserTool = Meter.CreateCounter<long>("browser_tool");

        public static readonly Counter<long> SettingsPage = Meter.CreateCounter<long>("settings_page_use");

        public static readonly Counter<long> ExecuteAction = Meter.CreateCounter<long>("execute_action");
    }
}
