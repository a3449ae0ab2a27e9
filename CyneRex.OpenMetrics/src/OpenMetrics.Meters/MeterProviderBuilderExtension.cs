/*
 * Extension methods that subscribe an OpenTelemetry meter provider to the hardware or software
 * meter by name, returning the builder for chaining.
 */
using OpenTelemetry.Metrics;
namespace OpenMetrics.Meters
{
    public static class MeterProviderBuilderExtension
    {
        public static MeterProviderBuilder AddDiagnosticsHardwareInfoMetrics(this MeterProviderBuilder @this)
            => 
            @this.AddMeter(DiagnosticsHardwareMetrics.Meter.Name);
        public static MeterProviderBuilder AddDiagnosticsSoftwareMetrics(this MeterProviderBuilder @this)
            =>
            @this.AddMeter(DiagnosticsSoftwareMetrics.Meter.Name);
    }
}
