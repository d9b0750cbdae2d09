/*
 * Holds the well's names for the title page, the drilling start date, and the time zone as an id
 * plus an offset in hours.
 */
namespace AlvotoSaubReport.Model;

/// <summary>
/// Сведения о скважине для титульного листа
/// </summary>
public class WellInfoReport {
    public string Customer { get; set; } = "";
    public string Deposit { get; set; } = "";
    public string Cluster { get; set; } = "";
    public string Well { get; set; } = "";
    public DateTime DrillingStartDate { get; set; }
    public string TimeZoneId { get; set; } = "";
    public double TimeZoneOffsetTotalHours { get; set; }
}
