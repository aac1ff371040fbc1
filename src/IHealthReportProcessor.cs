/// <summary>
/// Takes a health report and returns a processed health report.
/// </summary>
internal interface
    IHealthReportProcessor
{
    Microsoft.Extensions.Diagnostics.HealthChecks.HealthReport
        Process(Microsoft.Extensions.Diagnostics.HealthChecks.HealthReport report);
}
