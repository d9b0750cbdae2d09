using iText.Kernel.Colors;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas;

using AlvotoSaubReport.Model;

namespace DrateZa.Chart;

/// <summary>
/// designate a data serie that must be fitted around graph data
/// </summary>
public interface ISeries
{
    /// all series need color for at least title, or graph
    public Color? Color { get; set; }

    /// applicable to graph, not applicable to line or rectangle
    public int StepsCount { get; set; }

    /// applicable to graph, not applicable to line or rectangle
    public double MaxValue { get; set; }

    /// applicable to graph, not applicable to line or rectangle
    public double MinValue { get; set; }
    /// <summary>
    /// nullable, so a series may have no title; when one is set, the color comment above says it is
    /// drawn in the series color.
    /// </summary>
    public string? Title { get; set; }

    /// called per draw operation
    /// <param name="canvas">pdf canvas to draw into</param>
    public void Draw(PdfCanvas canvas,
        Rectangle rectangle,
        DateTime begin,
        TimeSpan step,
        IEnumerable<DataSaubReport> data);
}
