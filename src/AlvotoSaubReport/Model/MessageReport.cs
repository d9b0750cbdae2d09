namespace AlvotoSaubReport.Model;

/// <summary>
/// Сообщение журнала событий
/// </summary>
public class MessageReport {
    public DateTime Date { get; set; }
    public string Text { get; set; } = "";
    /// <summary>
    /// Text is never null by default; User may be null.
    /// </summary>
    public string? User { get; set; }
}
