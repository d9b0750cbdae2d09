/*
 * Lays out the time-series chart section of a PDF report, one window of Step × TimeStepsPerPage
 * per page. The constructor builds the chart's areas, mode list, grid and depth table, and runs
 * the data source's analysis once. GetPagesCount clamps Begin and End to the analysed date range,
 * but AddPages walks the unclamped Begin to End range and draws each window onto the document's
 * last page. Each drawn page gets a header, a page-number footer and, on a new day, a bookmark
 * nested under the section bookmark.
 */
using AlvotoSaubReport.Model;
using DrateZa.Chart;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Pdf.Canvas;
using iText.Layout;
using iText.Layout.Element;
using iText.Layout.Properties;
using Chart = DrateZa.Chart.Chart;
using Grid = DrateZa.Chart.Grid;

namespace DrateZa
{
    class ChartPagesCreator : PagesCreatorBase
    {
        private readonly Chart.Chart chart;
        private readonly IReportDataSource dataSource;
        private readonly AnalyzeResult analyzeResult;

        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public int TimeStepsPerPage { get; set; } = 64;
        TimeSpan step;
        public TimeSpan Step {
            get
            {
                // A step under one second, including zero or negative, is replaced by one second
                // and stored. This keeps TimePerPage above zero: otherwise GetPagesCount would
                // divide by zero and the AddPages loop would never advance.
                if (step.TotalSeconds < 1) { step = TimeSpan.FromSeconds(1); }
                return step;
            }
            set { step = value; }
        }
        public PdfFont FontBase
        {
            get => chart.FontBase;
            // The font goes to the chart and its table series only; the areas keep the font that
            // was read when MakeAreas ran in the constructor.
            set
            {
                chart.FontBase = value;
                chart.TableSeries.FontBase = value;
            }
        }
        /// <summary>
        /// Example: with the default 64 steps and a Step of one minute, each page covers 64
        /// minutes.
        /// </summary>
        private TimeSpan TimePerPage => Step * TimeStepsPerPage;

        public ChartPagesCreator(IReportDataSource dataSource)
        {
            chart = new Chart.Chart(dataSource);
            chart.Areas = MakeAreas();
            chart.HeaderModes = new List<ModeParams>
            {
                new ModeParams(0, "ручной", 240, 240, 240),
                new ModeParams(1, "РОТОР", 255, 245, 203),
                new ModeParams(2, "ПРОРАБОТКА", 229, 255, 255),
                new ModeParams(3, "СЛАЙД", 187, 225, 187),
                new ModeParams(4, "СПУСК СПО", 188, 191, 224),
                new ModeParams(5, "ПОДЪЕМ СПО", 214, 188, 224),
                new ModeParams(6, "ПОДЪЕМ С ПРОРАБОТКОЙ", 234, 200, 159),
                new ModeParams(10, "БЛОКИРОВКА", 251, 178, 177)
            };
            chart.Grid = new Grid { Color = new DeviceRgb(180, 180, 180), HCount = 6, VCount = 65 };
            // The table series reuses the grid's colour and vertical count. Its accessor needs
            // WellDepth to have a value, since .Value on a null nullable throws
            // InvalidOperationException.
            chart.TableSeries = new TableSeries
            {
                Color = chart.Grid.Color,
                FontBase = FontBase,
                StepsCount = chart.Grid.VCount,
                Accessor = (a) => (float)a.WellDepth!.Value
            };
            HeaderPrefix = "Раздел \"графики\"";
            this.dataSource = dataSource;
            // Analysis runs only here, and every GetPagesCount call reuses its MinDate and
            // MaxDate.
            analyzeResult = dataSource.Analyze();
        }

        public override int GetPagesCount()
        {
            var info = dataSource.GetWellInfo();
            // Data bounds are converted with the well's time zone offset, the same conversion
            // applied to message dates, before they are compared with Begin and End.
            var minDate = analyzeResult.MinDate.ToTimeZoneOffsetHours(info.TimeZoneOffsetTotalHours);
            var maxDate = analyzeResult.MaxDate.ToTimeZoneOffsetHours(info.TimeZoneOffsetTotalHours);
            var begin = Begin < minDate ? minDate : Begin;
            var end = End > maxDate ? maxDate : End;
            var delta = end - begin;

            // Example: a clamped range of 10 hours with 64-minute pages gives 600 / 64 = 9.375,
            // rounded up to 10 pages. If Begin lies after the data's end, delta is negative and
            // the result is zero or negative.
            return (int)Math.Ceiling(1.0 * delta / TimePerPage);
        }

        public override void AddPages(Document document)
        {
            // The section bookmark points at the current last page and is kept so that day
            // bookmarks nest under it.
            var outline = MakeBookmarkOnCurrentPage("Графики", document, document.GetPdfDocument().GetOutlines(false));
            // Starting one day before Begin makes sure the first drawn window always gets a day
            // bookmark.
            var lastDate = Begin.AddDays(-1);
            for (var begin = Begin; begin < End; begin += TimePerPage)
            {
                var end = begin + TimePerPage;
                // When Draw returns false, no header, footer or page break follows, so the next
                // window is drawn onto this same page.
                var canvas = new PdfCanvas(document.GetPdfDocument().GetLastPage());
                if (chart.Draw(canvas, begin, TimePerPage))
                {
                    // Only the day of month is compared, so a bookmark is added at the first drawn
                    // window of each new day.
                    if (lastDate.Day != begin.Day)
                    {
                        lastDate = begin;
                        MakeBookmarkOnCurrentPage(begin.ToString("dd.MM.yyyy"), document, outline);
                    }
                    AddHeader(document, $" c {begin:dd.MM.yy HH:mm} по {end:dd.MM.yy HH:mm}");
                    AddFooter(document, $"{document.GetPdfDocument().GetNumberOfPages()}");
                    // The break is added only while windows remain, so no blank page follows the
                    // last chart page.
                    if (end < End)
                        document.Add(new AreaBreak(AreaBreakType.NEXT_PAGE));
                }
            }
        }

        /// <summary>
        /// Builds four stacked areas that share one grid instance, each with its minimum fixed at
        /// zero; the second also limits its maximum to 240. Each LineSeries reads one field of a
        /// data item through its accessor and draws it in its colour with its title.
        /// </summary>
        private List<Area> MakeAreas()
        {
            var gridCommon = new Grid { Color = new DeviceRgb(180, 180, 180), HCount = 6, VCount = 65 };
            return new List<Area>
            {
                new Area
                {
                    Grid = gridCommon, IsMinValueFixed = true, MinValue = 0, FontBase = FontBase,
                    Series = new List<ISeries>
                    {
                        new LineSeries
                        {
                            Accessor = (a) => a.RotorTorque, Color = new DeviceRgb(2, 73, 160), Title = "Момент на роторе"
                        },
                        new LineSeries
                        {
                            Accessor = (a) => a.BlockPosition, Color = new DeviceRgb(0, 0, 0), Title = "Высота таль-блока"
                        },
                    }
                },
                new Area
                {
                    Grid = gridCommon, IsMinValueFixed = true, MinValue = 0, MaxValue = 240, IsMaxValueLimited = true,
                    FontBase = FontBase,
                    Series = new List<ISeries>
                    {
                        new LineSeries
                        {
                            Accessor = (a) => a.BlockSpeed, Color = new DeviceRgb(00, 178, 00), Title = "Скорость бурения"
                        },
                    }
                },
                new Area
                {
                    Grid = gridCommon, IsMinValueFixed = true, MinValue = 0, FontBase = FontBase,
                    Series = new List<ISeries>
                    {
                        new LineSeries
                        {
                            Accessor = (a) => a.HookWeight, Color = new DeviceRgb(00, 255, 255), Title = "Вес на крюке"
                        },
                        new LineSeries
                        {
                            Accessor = (a) => a.AxialLoad, Color = new DeviceRgb(00, 00, 255), Title = "Осевая нагрузка"
                        },
                        new LineSeries
                        {
                            Accessor = (a) => a.Flow, Color = new DeviceRgb(255, 00, 255), Title = "Расход"
                        },
                        new LineSeries
                        {
                            Accessor = (a) => a.RotorSpeed, Color = new DeviceRgb(255, 00, 00), Title = "Обороты ротора"
                        },
                    }
                },
                
                new Area
                {
                    Grid = gridCommon, IsMinValueFixed = true, MinValue = 0, FontBase = FontBase,
                    Series = new List<ISeries>
                    {
                        new LineSeries
                        {
                            Accessor = (a) => a.Pressure, Color = new DeviceRgb(178, 00, 00), Title = "Рабочее давление"
                        },
                        new LineSeries
                        {
                            Accessor = (a) => a.PressureSp, Color = new DeviceRgb(208, 108, 00), Title = "Заданное давление"
                        },
                        new LineSeries
                        {
                            Accessor = (a) => a.PressureSpDevelop, Color = new DeviceRgb(255, 255, 00), Title = "Давление в прораб"
                        }
                    }
                },
            };
        }
    }
}
