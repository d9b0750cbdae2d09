/*
 * Report generator contract: settable period, step and section flags, a progress event, and calls
 * that write the report, name its file and count its pages.
 */
namespace AlvotoSaubReport;

/// <summary>
/// Генератор отчета
/// </summary>
public interface IReportGenerator {
    DateTime Begin { get; set; }
    DateTime End { get; set; }
    TimeSpan Step { get; set; }
    bool WithCharts { get; set; }
    bool WithEvents { get; set; }

    event EventHandler<ProgressEventArgs> OnProgress;

    void Make(string fileName);
    string GetReportDefaultFileName();
    int GetPagesCount();
}
