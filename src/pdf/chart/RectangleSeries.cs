/*
 * Shades the chart area with semi-transparent full-width bands, one for each run of samples that
 * share a mode, filled with that mode's color. The constructor builds the mode-to-color lookup.
 * Draw reduces the data to change points with GetModesList and maps each change time to a Y
 * position, with time running down from the top and clamped to the rectangle.
 */
using AlvotoSaubReport.Model;
using iText.Kernel.Colors;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf.Extgstate;

namespace DrateZa.Chart;

/// <summary>
/// series of rectangle, to mark action inside graph
/// </summary>
internal class RectangleSeries : ISeries
{
    private readonly Dictionary<int, Color> modeColors;

    /// not applicable
    public string? Title { get; set; }

    /// not applicable
    public double MinValue { get; set; }

    /// not applicable
    public Color Color { get; set; } = new DeviceRgb(180, 180, 180);

    /// not applicable
    public int StepsCount { get; set; } = 65;

    /// not applicable
    public double MaxValue { get; set; } = 100;

    public RectangleSeries(IEnumerable<ModeParams> modeParams) 
    {
        // When mode ids repeat, the later color overwrites the earlier one.
        this.modeColors = new Dictionary<int, Color>(modeParams.Count());
        foreach (var mp in modeParams)
        {
            this.modeColors[mp.Id] = mp.Color;
        }
    }

    public void Draw(PdfCanvas canvas, Rectangle rectangle, DateTime begin, TimeSpan step, IEnumerable<DataSaubReport> data)
    {
        // This guard is needed because GetModesList calls First() on the data.
        if(data is null || !data.Any())
        {
            return;
        }

        var modesList = GetModesList(begin, data);


        float top = rectangle.GetTop();
        float bottom = rectangle.GetBottom();
        DateTime end = begin + step;
        // This is points per second: a height of 600 over a one-hour step gives 1/6, so a change
        // 30 minutes in lands 300 points below the top.
        double scaleY = rectangle.GetHeight() / step.TotalSeconds;

        float ScaleAndLimitY(DateTime val) 
        { 
            double y = top - scaleY * (val - begin).TotalSeconds;
            if(y > top)
            {
                return top;
            }else if(y < bottom)
            {
                return bottom;
            }

            return (float)y;
        }

        canvas.SetExtGState(new PdfExtGState().SetFillOpacity(.5F));
        for (int i = 0; i < modesList.Count; ++i)
        {
            // Modes with no configured color leave their band unshaded, including -1 for a null
            // Mode.
            var color = modeColors.GetValueOrDefault(modesList[i].mode);
            if(color is null)
            {
                continue;
            }

            var begin_ = ScaleAndLimitY(modesList[i].date);

            // The last band runs to begin + step.
            var end_ = i != modesList.Count - 1 ? ScaleAndLimitY(modesList[i + 1].date) : ScaleAndLimitY(end);

            // end_ - begin_ is zero or negative, so the rectangle extends downward from begin_.
            canvas.SetFillColor(color)
                        .Rectangle(rectangle.GetX(), begin_, rectangle.GetWidth(), end_ - begin_)
                        .Fill()
                        .EndPath();
        }
        // Opacity goes back to full so that later drawing on this canvas is not half transparent.
        canvas.SetExtGState(new PdfExtGState().SetFillOpacity(1F));
    }

    private static List<ModeRect> GetModesList(DateTime begin, IEnumerable<DataSaubReport> data)
    {
        var res = new List<ModeRect>(4);

        // The first entry is dated at begin rather than at the first sample, so shading starts at
        // the top edge.
        ModeRect last = new() { mode = data.First().Mode ?? -1, date = begin };
        res.Add(last);
        foreach (var d in data)
        {
            if (last.mode != d.Mode)
            {
                res.Add(last = new() { mode = d.Mode ?? -1, date = d.Date });
            }
        }

        return res;
    }

    private struct ModeRect
    {
        public int mode;
        public DateTime date;
    }
}
