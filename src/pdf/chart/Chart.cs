using AlvotoSaubReport.Model;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrateZa.Chart;

/// <summary>
/// Рисует одну временную диаграмму (страницу в первоначальном варианте) на выбранном холсте/ране
/// </summary>
internal class Chart {
    private readonly Color colorHeaderText;
    private readonly Color colorHeaderRectStroke;
    public TableSeries TableSeries { get; set; }
    public Grid Grid { get; set; }
    public List<ModeParams> HeaderModes { get; set; }

    /// <summary>Текущий размер области, в которой рисуется заголовок</summary>
    private Rectangle drawArea;

    public PdfFont FontBase {
        get; set;
    }
    private readonly IReportDataSource dataSource;
    private readonly WellInfoReport info;

    /// <summary>
    /// Поля которые оставляем по краям страницы
    /// </summary>
    public float MarginLeft { get; set; } = 20f;
    public float MarginRight { get; set; } = 20f;
    public float MarginTop { get; set; } = 35f;
    public float MarginBottom { get; set; } = 30f;
    public List<Area> Areas { get; set; }

    public Chart(IReportDataSource dataSource) {
        // This is only a fallback. Draw copies whatever FontBase holds at that moment into every
        // area.
        this.FontBase = iText.Kernel.Font.PdfFontFactory.CreateFont(
            "Helvetica", "CP1251", PdfFontFactory.EmbeddingStrategy.PREFER_EMBEDDED);
        this.dataSource = dataSource;
        this.info = dataSource.GetWellInfo();
        colorHeaderText = new DeviceRgb(64, 64, 64);
        colorHeaderRectStroke = new DeviceRgb(180, 180, 180);
    }

    /// <summary>
    /// Рисует диаграмму на холсте/ране
    /// </summary>
    /// <param name="canvas">Куда рисовать</param>
    /// <returns>Успешно ли отрисовано</returns>
    public bool Draw(PdfCanvas canvas, DateTime begin, TimeSpan step) {
        // время окончания считаем сами, чтобы не выходить за пределы
        var sparedData = GetSparedData(begin, step);
        if(sparedData == null || !sparedData.Any())
            return false;

        // The layout follows the document's default page size, which Make sets to A4.
        drawArea = canvas.GetDocument().GetDefaultPageSize();
        float measureBorder = 10f;

        // header
        float offsetY = DrawHeader(canvas);

        // depht scale
        float heightChart = drawArea.GetHeight() - offsetY - MarginBottom - MarginTop - 2f * measureBorder;
        Rectangle rectDepth = new Rectangle(
            drawArea.GetX() + MarginLeft,
            drawArea.GetY() + MarginBottom,
            70f,
            heightChart);
        TableSeries?.Draw(canvas, rectDepth, begin, step, sparedData);

        // header
        float width = (drawArea.GetWidth() - MarginLeft - MarginRight - rectDepth.GetWidth() - measureBorder * (Areas.Count - 1)) / Areas.Count;
        float y = drawArea.GetBottom() + MarginBottom;
        // This rectangle spans all areas, so the mode bands run behind every chart column.
        Rectangle rectHeader = new Rectangle(
            drawArea.GetLeft() + rectDepth.GetWidth() + MarginLeft,
            y,
            drawArea.GetWidth() - rectDepth.GetWidth() - MarginLeft - MarginRight,
            heightChart);

        // режимы бурения
        if(HeaderModes?.Any() == true) {
            // Modes are drawn before the areas so that the curves and grids paint over the mode
            // bands.
            RectangleSeries rseries = new RectangleSeries(HeaderModes);
            rseries.Draw(canvas, rectHeader, begin, step, sparedData);
        }

        for(int idx = 0; idx < Areas.Count; ++idx) {
            Rectangle rect = new Rectangle(
                drawArea.GetLeft() + MarginLeft + rectDepth.GetWidth() + (width + measureBorder) * idx,
                y,
                width,
                heightChart);

            // каждый раз устанавливаем-т.к. может быть создана новый шрифт
            Areas[idx].FontBase = this.FontBase;

            Areas[idx].Draw(canvas, rect, begin, step, sparedData);
        }

        return true;
    }

    /// <summary>
    /// Returns the header height. This is always 5 rows of (10 + 3) = 65 pt, however many series
    /// there are. The mode legend takes the left column, and the series legends start 80 pt to the
    /// right, with one column per area.
    /// </summary>
    private float DrawHeader(PdfCanvas canvas) {
        // размер маркера 4мм(10.6) 
        float markerSize = 10;
        // 6.5
        float markerBoxHeight = 6.5f;
        // ширина области маркера + текста(вместе с отступом справа)
        // область, в которой находится маркер и его описание
        float commonBoxSize = 12;
        // 1.5мм 
        float fontMarkerBorder = 3;
        int fontSize = 8;

        // расстояние от верхней стороны активной области диаграммы до верхней стороны области прямоугольника-маркера
        float y0 = drawArea.GetTop() - MarginTop - 15;
        // для отступа маркера по высоте (вместе с отступом между маркерами, который нашла subY)
        float groupMarkerY = y0;
        float groupMarkerX = drawArea.GetX() + MarginLeft;

        // отступ, чтоб текст маркера был расположен по его центру по высоте
        float textBorderHeight = (markerBoxHeight - fontSize) / 2f;
        // чтобы вывести маркер/название каждого трэка для каждого набора трэков (для каждой области -5я для 1й)
        // width - это длина области вывода маркера, размеров и названия трэка (вместе с отступом справа), высота области берется по размеру набора трэков
        // получаем ширину на группу набора, чтобы в сумме их получилось 5 (вывод с разделением по области графиков) 
        float groupMarkerWidth = (drawArea.GetWidth() - MarginLeft - MarginRight) / (1 + Areas.Count);

        // установка шрифта,  цвет контура (границ) маркера на область диаграммы (в частности контур String _header)
        canvas.SetFontAndSize(this.FontBase, fontSize).SetStrokeColor(colorHeaderRectStroke);

        DrawHeaderModes(canvas, groupMarkerY, groupMarkerX);

        // для вывода сверху вниз, начиная с верхней стороны области подложки диаграммы
        groupMarkerY = y0 - (markerSize + fontMarkerBorder) * 5f;
        // X раздвинут 80 шагов/трэков
        groupMarkerX += 80f;
        foreach(var area in Areas) {
            float markerY = groupMarkerY + markerSize + fontMarkerBorder;
            foreach(var series in area.Series) {
                canvas.SetFillColor(series.Color)
                    .Rectangle(groupMarkerX, markerY, commonBoxSize, markerBoxHeight)
                    .FillStroke()
                    .BeginText()
                    .MoveText(groupMarkerX + commonBoxSize + fontMarkerBorder, markerY + textBorderHeight)
                    .SetFillColor(colorHeaderText)
                    .ShowText(series.Title)
                    .EndText();
                markerY += markerSize + fontMarkerBorder;
            }
            groupMarkerX += groupMarkerWidth;
        }
        canvas.EndPath();
        return y0 - groupMarkerY;
    }

    /// <summary>
    /// Lays modes out 5 per column, with columns 80 pt apart. For example, index 7 goes to row 2 of
    /// column 1: x + 80, y - 26.
    /// </summary>
    private void DrawHeaderModes(PdfCanvas canvas, float y, float x) {
        if(HeaderModes == null || !HeaderModes.Any())
            return;

        // размер маркера 4мм(10.6) 
        float markerSize = 10;
        // ширина области маркера + текста(вместе с отступом справа)
        // область, в которой находится маркер и его описание
        float commonBoxSize = 12;
        // 1.5мм 
        float fontMarkerBorder = 3;
        int fontSize = 8;

        // отступ, чтоб текст маркера был расположен по его центру по высоте
        float textBorderHeight = (markerSize - fontSize) / 2f;

        const int maxModeRows = 5;
        int modeIdx = 0;
        foreach(var mode in HeaderModes) {
            float modeY = y - (markerSize + fontMarkerBorder) * (modeIdx % maxModeRows);
            float modeX = x + 80 * (modeIdx / maxModeRows);

            canvas.SetFillColor(mode.Color)
                .Rectangle(modeX, modeY, commonBoxSize, markerSize)
                .FillStroke()
                .BeginText()
                .MoveText(modeX + commonBoxSize + fontMarkerBorder, modeY + textBorderHeight)
                .SetFillColor(colorHeaderText)
                .ShowText(mode.Text)
                .EndText();
            modeIdx++;
        }
        canvas.EndPath();
    }

    /// <summary>
    /// Выбирает набор данных, кадый n-й
    /// </summary>
    private IEnumerable<DataSaubReport> GetSparedData(DateTime begin, TimeSpan step) {
        try {
            if(step.TotalSeconds < 1)
                step = TimeSpan.FromSeconds(1);
            var beginUtc = begin.FromTimeZoneOffsetHours(info.TimeZoneOffsetTotalHours);
            var allData = dataSource.GetDataSaubItems(beginUtc, beginUtc + step);
            int count = allData.Count();
            double maxPointCount = 0x400;
            // Thins to about 1024 points. For example, 3000 records give ratio 3, so only records
            // whose second of the year is a multiple of 3 are kept. Selection is by timestamp, not
            // by position.
            int ratio = (int)Math.Ceiling(count / maxPointCount);
            if(ratio > 1) {
                allData = allData
                 .Where(d => ((((d.Date.DayOfYear) * 24 + d.Date.Hour) * 60 + d.Date.Minute) * 60 + d.Date.Second) % ratio == 0);
            }

            // The first ToList fixes the set of records, so the date conversion below runs on each
            // record only once.
            return allData
                .ToList()
                .Select(d => {
                    // если эта штука сохранена с часами, которые введены вручную (DataSource?), то 
                    // будет выдавать Unspecified
                    if(d.Date.Kind == DateTimeKind.Unspecified) {
                        d.Date = DateTime.SpecifyKind(d.Date, DateTimeKind.Utc);
                    }
                    d.Date = d.Date.ToTimeZoneOffsetHours(info.TimeZoneOffsetTotalHours);
                    return d;
                })
                .ToList();
        }
        catch(Exception) {
        }
        return null;
    }
}
