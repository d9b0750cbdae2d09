/*
 * Draws one data curve with the value on the horizontal axis and time running down from the top
 * edge, clamped inside the given rectangle.
 */
using AlvotoSaubReport.Model;
using iText.Kernel.Colors;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrateZa.Chart;

internal class LineSeries : ISeries {
    public string Title { get; set; }
    public Color Color { get; set; } = new DeviceRgb(180, 180, 180);
    public int StepsCount { get; set; } = 65;
    public double MaxValue { get; set; } = 100.0;
    public double MinValue { get; set; } = 0.0;

    /// <summary>
    /// Способ значения доступа к значению "кривой"
    /// </summary>
    public Func<DataSaubReport, double?> Accessor { get; set; }

    public void Draw(PdfCanvas canvas, Rectangle rectangle, DateTime begin, TimeSpan step, IEnumerable<DataSaubReport> data) {
        float left = rectangle.GetLeft();
        float top = rectangle.GetTop();
        float width = rectangle.GetWidth();
        float height = rectangle.GetHeight();
        float right = rectangle.GetRight();
        float bottom = rectangle.GetBottom();

        // Empty data, a near-zero rectangle, a zero step or a zero value range draws nothing,
        // which also keeps the scale divisions below from dividing by zero.
        if(!data.Any() || width < 0.01 || height < 0.01 || step.Ticks == 0 || MaxValue == MinValue)
            return;

        // пиксели-сек
        double scaleX = width / (MaxValue - MinValue);
        // The step fills the height: 600 pt over a one-hour step is about 0.167 pt per second, so
        // a sample 30 minutes after begin lies 300 pt below the top.
        double scaleY = height / step.TotalSeconds;

        // горизонталь
        float ScaleAndLimitX(double val) {
            // Values outside MinValue..MaxValue are pinned to the left or right edge instead of
            // being drawn outside the frame.
            double x = scaleX * (val - MinValue) + left;
            // ограничиваем рисование графика над рамкой
            return (float)(x > right
                ? right
                : x < left
                    ? left
                    : x);
        }

        // вертикаль, экран и БД имеют Y обратным образом организованный
        float ScaleAndLimitY(DateTime val) {
            double y = top - scaleY * (val - begin).TotalSeconds;
            // ограничиваем рисование графика под рамкой
            y = y > top ? top : y < bottom ? bottom : y;
            return (float)y;
        }

        // первая точка
        double oldValue = Accessor(data.First()).GetValueOrDefault();
        DateTime oldDate = data.First().Date;

        // переход в начальную точку
        float oldXX = ScaleAndLimitX(oldValue);
        float oldYY = ScaleAndLimitY(oldDate);

        canvas.SetStrokeColor(Color)
            .SetLineWidth(1f)
            .MoveTo(oldXX, oldYY);

        foreach(var item in data) {
            double? val = Accessor(item);
            // Null readings are skipped, so the line runs straight across the gap to the next
            // non-null sample.
            if(val != null) {
                oldValue = val.GetValueOrDefault();
                oldDate = item.Date;
                oldXX = ScaleAndLimitX(oldValue);
                oldYY = ScaleAndLimitY(oldDate);
                canvas.LineTo(oldXX, oldYY);
            }
        }
        canvas.Stroke().EndPath();
    }
}
