namespace AlvotoSaubReport.Model;

/// <summary>
/// Example for a well at UTC+5: 22:00 well time becomes 17:00 UTC, and the other method turns it
/// back.
/// </summary>
public static class DateTimeExtensions {
    /// <summary>
    /// Время скважины в UTC
    /// </summary>
    public static DateTime FromTimeZoneOffsetHours(this DateTime date, double hours)
        => DateTime.SpecifyKind(date.AddHours(-hours), DateTimeKind.Utc);

    /// <summary>
    /// UTC во время скважины
    /// </summary>
    public static DateTime ToTimeZoneOffsetHours(this DateTime date, double hours)
        => DateTime.SpecifyKind(date.AddHours(hours), DateTimeKind.Unspecified);
}
