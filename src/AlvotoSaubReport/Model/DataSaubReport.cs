/*
 * Holds one timestamped sample: a date, a nullable integer mode and eleven nullable double
 * readings, so a reading that is absent stays null rather than becoming zero.
 */
namespace AlvotoSaubReport.Model;

/// <summary>
/// Один замер САУБ
/// </summary>
public class DataSaubReport {
    public DateTime Date { get; set; }
    public int? Mode { get; set; }
    public double? WellDepth { get; set; }
    public double? BlockPosition { get; set; }
    public double? BlockSpeed { get; set; }
    public double? HookWeight { get; set; }
    public double? AxialLoad { get; set; }
    public double? Flow { get; set; }
    public double? RotorSpeed { get; set; }
    public double? RotorTorque { get; set; }
    public double? Pressure { get; set; }
    public double? PressureSp { get; set; }
    public double? PressureSpDevelop { get; set; }
}
