using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas;

using AlvotoSaubReport.Model;
using static AlvotoSaubReport.Utils.FloatManipulation;

namespace DrateZa.Chart;

// create text serie, to display around graph
internal class TableSeries : ISeries
{
    /// applicable, title of series
    public string? Title { get; set; }

    /// applicable, series function to create numeric
    public Func<DataSaubReport, float?>? Accessor { get; set; }

    /// applicable, number of step on one axis
    public int StepsCount { get; set; }

    /// applicable, font for series values
    public PdfFont? FontBase { get; set; }

    /// applicable, color to use for the texts of TableSeries
    public Color? Color { get; set; }

    /// not applicable
    public double MinValue { get; set; }

    /// not applicable
    public double MaxValue { get; set; } = 100;

    public void Draw(PdfCanvas canvas, Rectangle rectangle, DateTime begin, TimeSpan step, IEnumerable<DataSaubReport> data)
    {
        // Nothing is drawn for empty data, a rectangle under 0.01 point wide or high, or a zero
        // step.
        if (!data.Any() 
            || rectangle.GetWidth() < .01 
            || rectangle.GetHeight() < .01 
            || step.Ticks == 0)
        {
            return;
        }

        int fontSize = 8;

        // Row height, e.g. a height of 650 with 65 steps gives 10 points a row.
        float y_step = rectangle.GetHeight() / StepsCount;

        // Y of graph max side, we start writing timestamps just after
        float topY = rectangle.GetY() + rectangle.GetHeight() - (fontSize - 4) / 2f;

        // left X of where to write time values (need to be written backward)
        float startTimeStampX = rectangle.GetX() + rectangle.GetWidth() - 30;

        // X where we write more data
        float infoTextX = rectangle.GetX();

        float currentPlacement = y_step;

        canvas.SetFontAndSize(FontBase!, fontSize).SetFillColor(Color!);

        // Time between rows, e.g. a 65-minute step over 65 steps gives one minute.
        var stepsSize = step / StepsCount;
        // Starts at 1 and stops before StepsCount, so the labels at begin and at begin + step are
        // not written: 65 steps give 64 rows.
        for (int stepNumber = 1; stepNumber < StepsCount; ++stepNumber)
        {
            DateTime currentSampleTime = begin + stepsSize * stepNumber;

            string time = currentSampleTime.ToString("HH:mm");

            // An empty string is written when there is no value, e.g. when the accessor gives
            // null.
            string value = Linterp(currentSampleTime, data, Accessor!)?.ToString("#0") ?? "";

            canvas.BeginText()
                                .MoveText(startTimeStampX, topY - currentPlacement) /// set start offset
                                .ShowText(time) /// print timestamp
                                .EndText();

            canvas.BeginText()
                                .MoveText(infoTextX, topY - currentPlacement)
                                .ShowText(value)
                                .EndText();

            // Row stepNumber + 1 lies (stepNumber + 1) row heights below topY.
            currentPlacement = (stepNumber + 1) * y_step;
        }
    }

    /// <summary>
    /// Function to find value between two sample by a function given as parameter
    /// </summary>
    private static double? Linterp(DateTime date, IEnumerable<DataSaubReport> data, Func<DataSaubReport, float?> accessor)
    {
        if(!data.Any())
        {
            return default;
        }

        var before = data.LastOrDefault(d => d.Date <= date);
        var after = data.FirstOrDefault(d => d.Date >= date);

        if(before is null && after is null)
        {
            return default;
        }

        // are we outside data time range ?
        if (before == null && after != null)
        {
            return accessor(after);
        }

        if (after == null && before != null)
        {
            return accessor(before);
        }

        // Here both are the same sample, and timeDelta would be zero.
        if(before!.Date == after!.Date)
        {
            return accessor(before);
        }

        var valDelta = accessor(after) - accessor(before);
        var timeDelta = (after!.Date - before!.Date).TotalSeconds;

        var slopeCoefficient = valDelta / timeDelta;

        var nb_secs = date - before!.Date;

        /// mx + p
        var result = accessor(before) + slopeCoefficient * nb_secs.TotalSeconds;

        return result;
    }
}
