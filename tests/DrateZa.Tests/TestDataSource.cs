/*
 * Serves a fixed well at UTC+5, with sample dates and messages that the tests fill in; queries
 * filter on the half-open UTC range [begin, end). Mode comes from the minutes component of the
 * offset: minute 95 gives 35, so mode 3, while the first half of each hour gives 1. Depth is 1000
 * plus the total minutes.
 */
using AlvotoSaubReport.Model;

namespace DrateZa.Tests;

/// <summary>
/// A well at UTC+5 with samples a minute apart and messages, dates in UTC.
/// </summary>
class TestDataSource : IReportDataSource {
    public static readonly DateTime Utc = new(2026, 3, 1, 17, 0, 0, DateTimeKind.Utc); // 22:00 at the well

    public WellInfoReport Info { get; } = new() {
        Customer = "ООО Заказчик",
        Deposit = "Приобское",
        Cluster = "7",
        Well = "42",
        TimeZoneId = "Asia/Yekaterinburg",
        TimeZoneOffsetTotalHours = 5,
    };

    public List<DateTime> SampleDates { get; } = new();
    public List<MessageReport> Messages { get; } = new();

    /// <summary>
    /// Adds one sample per minute, excluding toMinute: AddSamples(0, 64) gives minutes 0–63.
    /// </summary>
    public TestDataSource AddSamples(int fromMinute, int toMinute) {
        for(int minute = fromMinute; minute < toMinute; ++minute)
            SampleDates.Add(Utc.AddMinutes(minute));
        return this;
    }

    public WellInfoReport GetWellInfo() => Info;

    public AnalyzeResult Analyze() => new() { MinDate = SampleDates.Min(), MaxDate = SampleDates.Max() };

    // new items each call: the report rewrites their dates
    public IEnumerable<DataSaubReport> GetDataSaubItems(DateTime begin, DateTime end) => SampleDates
        .Where(d => d >= begin && d < end)
        .Select(d => new DataSaubReport {
            Date = d,
            Mode = (d - Utc).Minutes < 30 ? 1 : 3,
            WellDepth = 1000 + (d - Utc).TotalMinutes,
            BlockPosition = 10,
            RotorTorque = 5,
        })
        .ToList();

    /// <summary>
    /// Also half-open, but the list holds the stored message objects themselves, not copies.
    /// </summary>
    public IEnumerable<MessageReport> GetMessages(DateTime begin, DateTime end)
        => Messages.Where(m => m.Date >= begin && m.Date < end).ToList();
}
