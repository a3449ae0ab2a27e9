/*
 * Maps one health check report to another HealthReport through one method.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;

internal interface IHealthReportFilter
{
    HealthReport Filter(HealthReport report);
}
