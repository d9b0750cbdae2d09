/*
 * Draws one page showing well depth over the whole span of the data, as a line chart inset 20
 * points from each page edge. All items are read, sorted by date and thinned, and the depth range
 * of the kept points sets the vertical scale.
 */
using AlvotoSaubReport.Model;
using DrateZa.Chart;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas;
using iText.Layout;

namespace DrateZa
{
    internal class DayDepthCreator : PagesCreatorBase
    {
        private readonly IReportDataSource dataSource;
        public PdfFont FontBase { get; set; }

        public DayDepthCreator(IReportDataSource dataSource)
        {
            this.dataSource = dataSource;
        }

        public override void AddPages(Document document)
        {
            var begin = DateTime.MinValue;
            var end = DateTime.MaxValue;
            var items = dataSource.GetDataSaubItems(begin, end).OrderBy(i => i.Date);
            var count = items.Count();
            var ratio = (int)Math.Ceiling(1.0 * count / 2048);
            // First and Last throw on an empty sequence, so the source must return at least one
            // item.
            begin = items.First().Date;
            end = items.Last().Date;
            // Keeps items whose seconds count from the start of the year divides by ratio.
            // Example: 5000 items give ratio 3, and 10:00:03 on day 1 gives 122403, which is kept.
            var result = items.Where(d => (((d.Date.DayOfYear * 24 + d.Date.Hour) * 60 + d.Date.Minute) * 60 + d.Date.Second) % ratio == 0).ToList();
            var gridCommon = new Grid { Color = new DeviceRgb(64, 64, 64), HCount = 7, VCount = 20 };

            var page = document.GetPdfDocument().GetLastPage();
            var canvas = new PdfCanvas(page);

            var size = page.GetPageSize();
            Rectangle canvasSize = new(size.GetX() + 20, size.GetY() + 20, size.GetWidth() - 20 - 20, size.GetHeight() - 20 - 20);

            var area = new Area { Grid = gridCommon, MaxValue = result.Max(i => i.WellDepth).GetValueOrDefault(), MinValue = result.Min(i => i.WellDepth).GetValueOrDefault(), FontBase = FontBase };
            var series = new LineSeries { StepsCount = gridCommon.VCount, Accessor = (i) => i.WellDepth, Color = new DeviceRgb(0, 0, 0) };
            area.Series = new List<ISeries> { series };

            var step = end - begin;
            area.Draw(canvas, canvasSize, begin, step, result);
        }

        public override int GetPagesCount()
        {
            return 1;
        }
    }
}
