/*
 * Declares the hardware meter and its single hardware_info counter, which the builder extension
 * registers by meter name.
 */
using System.Diagnostics.Metrics;
namespace OpenMetrics.Meters
{
    public static class DiagnosticsHardwareMetrics
    {
        public const string ServiceName = "Hardware";

        public static readonly Meter Meter = new("CyneRex.OpenMetrics.AppRole.Hardware");

        public static readonly Counter<long> HardwareInfo = Meter.CreateCounter<long>("hardware_info");
    }

}
