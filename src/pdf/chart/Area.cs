/*
 * Draws one chart column: three scale labels along the top edge, a grid, and every series in the
 * area, all against one shared value range. FindMinMax takes the range from the configured
 * MinValue/MaxValue or from a scan of the LineSeries accessors over the data. Before each series
 * draws, that range and the grid's vertical count are copied into it.
 */
using AlvotoSaubReport;
using AlvotoSaubReport.Model;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DrateZa.Chart;

/// <summary>
/// Область где рисуется шкала с текущими значенями и использованные при
/// этом графики.
/// - Auto - Авто - отображает графики на весь диапазон значений.
/// - Пределы - края используем свои значения, а не берем макс/мин по графикам.
/// </summary>
internal class Area {
    public Grid Grid { get; set; }

    public List<ISeries> Series { get; set; }
    public double MaxValue { get; set; } = 100.0;
    public double MinValue { get; set; } = 0.0;

    public bool IsMinValueFixed { get; set; } = false;
    public bool IsMaxValueFixed { get; set; } = false;
    public bool IsMaxValueLimited { get; set; } = false;

    /// <summary>
    /// Форматирование крайних значений
    /// </summary>
    public string ScaleFormat { get; set; } = "#0";

    public PdfFont FontBase { get; set; }

    public Area() {
        Grid = new Grid();
        this.Series = new List<ISeries>();
    }

    public void Draw(PdfCanvas canvas, Rectangle rectangle, DateTime begin, TimeSpan step, IEnumerable<DataSaubReport> data) {
        // Null or empty data draws nothing, not even the grid or the scale.
        if(data == null || !data.Any())
            return;

        var (min, max) = FindMinMax(data);
        // границы шкалы
        DrawScale(canvas, rectangle, min, max);

        // сетка
        this.Grid?.Draw(canvas, rectangle);

        foreach(ISeries series in this.Series) {
            // These assignments overwrite the series' own range and step count, so values set
            // directly on a series do not survive Draw.
            series.StepsCount = Grid.VCount;
            series.MinValue = min;
            series.MaxValue = max;
            series.Draw(canvas, rectangle, begin, step, data);
        }
    }

    private (double min, double max) FindMinMax(IEnumerable<DataSaubReport> data) {
        // расчитываем границы шкалы для заданных кривых
        if(IsMinValueFixed && IsMaxValueFixed) {
            return (MinValue, MaxValue);
        }

        double min = double.MaxValue;
        double max = double.MinValue;
        double? graphMin = double.MaxValue;
        double? graphMax = double.MinValue;

        foreach(ISeries series in this.Series) {
            if(series is LineSeries lineSeries) {
                if(!IsMinValueFixed) {
                    // Null readings are filtered out; if none remain, Min over the nullable values
                    // returns null and the running min is left as it was; series other than
                    // LineSeries add nothing.
                    graphMin = data
                        .Where(i => lineSeries.Accessor(i) != null)
                        .Min(lineSeries.Accessor);
                    if(graphMin != null && graphMin < min)
                        min = graphMin!.Value;
                }
                if(!IsMaxValueFixed) {
                    graphMax = data
                        .Where(i => lineSeries.Accessor(i) != null)
                        .Max(lineSeries.Accessor);
                    if(graphMax != null && graphMax > max)
                        max = graphMax!.Value;
                }
            }
        }
        // With no usable reading at all the configured limits are used, e.g. all-null data gives
        // MinValue..MaxValue before rounding.
        if(min == double.MaxValue)
            min = MinValue;
        if(max == double.MinValue)
            max = MaxValue;

        // Each end that is not fixed goes through NiceNumber, with false for the lower end and
        // true for the upper end.
        min = IsMinValueFixed ? MinValue : min.NiceNumber(false);
        max = IsMaxValueFixed ? MaxValue : max.NiceNumber(true);

        // Limiting caps only the top: a computed max of 120 with MaxValue 100 becomes 100, while a
        // smaller max is kept.
        if(IsMaxValueLimited) {
            max = max > MaxValue ? MaxValue : max;
        }

        return (min, max);
    }

    /// <summary>
    /// Рисует граничные значения шкалы
    /// </summary>
    /// <returns>Высоту наибольшей подписи</returns>
    private float DrawScale(PdfCanvas canvas, Rectangle rectangle, double min, double max) {
        float fontSize = 8f;
        float fontWidth = fontSize * 5.6f / 8f;
        float left = rectangle.GetLeft();
        // Labels are estimated at 5.6 pt per character at 8 pt, and the last label is pulled left
        // by its width, e.g. max 250 with "#0" is 3 characters, 16.8 pt.
        float right = rectangle.GetRight() - max.ToString(ScaleFormat, CultureInfo.InvariantCulture).Length * fontWidth;

        const int count = 3;
        float stepX = (right - left) / (count - 1);
        float y = rectangle.GetTop() + 2f;

        canvas.SetFontAndSize(FontBase, fontSize)
            .SetFillColor(Grid.Color);
        for(int idx = 0; idx < count; ++idx) {
            // Three evenly spaced labels, 2 pt above the top edge: for a range of 0..250 they read
            // 0, 125 and 250.
            double val = min + (max - min) * idx / (count - 1);
            string str = val.ToString(ScaleFormat, CultureInfo.InvariantCulture);
            canvas
                .BeginText()
                .MoveText(left + stepX * idx, y)
                .ShowText(str)
                .EndText();
        }
        return fontSize;
    }
}
