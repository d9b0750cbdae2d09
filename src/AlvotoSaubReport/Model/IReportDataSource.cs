namespace AlvotoSaubReport.Model;

/// <summary>
/// Источник данных отчета, его даты в UTC. Его передает вызывающий код.
/// </summary>
public interface IReportDataSource {
    WellInfoReport GetWellInfo();
    AnalyzeResult Analyze();
    /// <summary>
    /// Begin and end are in UTC; the test source includes begin and excludes end.
    /// </summary>
    IEnumerable<DataSaubReport> GetDataSaubItems(DateTime begin, DateTime end);
    IEnumerable<MessageReport> GetMessages(DateTime begin, DateTime end);
}
