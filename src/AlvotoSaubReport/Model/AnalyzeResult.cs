namespace AlvotoSaubReport.Model;

/// <summary>
/// Границы имеющихся данных
/// </summary>
public class AnalyzeResult {
    /// <summary>
    /// In UTC, like every date the data source gives.
    /// </summary>
    public DateTime MinDate { get; set; }
    public DateTime MaxDate { get; set; }
}
