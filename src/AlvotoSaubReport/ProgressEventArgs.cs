/*
 * Progress event payload: the operation text, a percentage, and the current and total page
 * numbers.
 */
namespace AlvotoSaubReport;

/// <summary>
/// Ход формирования отчета
/// </summary>
public class ProgressEventArgs : EventArgs {
    public string? Operation { get; set; }
    public float Progress { get; set; }
    public int CurrentPage { get; set; }
    public int TotalPages { get; set; }
}
