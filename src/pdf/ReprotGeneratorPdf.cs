/*
 * Builds a PDF report from an IReportDataSource with iText: a title page, then optional
 * event-message pages, then optional day-depth and time-chart pages, all on A4. The generator owns
 * one creator per section and copies the report period and step into them through its properties.
 * Make gives each creator the shared font and styles, then calls its AddPages in a fixed order.
 * Progress goes out through OnProgress: fixed percentages mark each stage, and a START_PAGE
 * handler maps pages written so far onto 5–95 against the page count estimated at the start. Fonts
 * and the logo are loaded by GetResourceFile, from a Resources folder beside the assembly or else
 * from embedded resources.
 */
using AlvotoSaubReport;
using AlvotoSaubReport.Model;
using iText.IO.Image;
using iText.Kernel.Events;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Element;
using System;
using System.IO;
using System.Reflection;
using Path = System.IO.Path;

namespace DrateZa;

public class ReprotGeneratorPdf : IReportGenerator {
    private readonly IReportDataSource dataSource;
    private readonly WellInfoReport info;
    private readonly MessagePagesCreator messagePagesCreator;
    private readonly ChartPagesCreator chartPagesCreator;
    private readonly DayDepthCreator dayDepthCreator;

    /// <summary>
    /// Assigned anew in each Make call and closed at the end of that call.
    /// </summary>
    private Document document;

    public DateTime Begin {
        get => begin;
        set {
            // Kind is reset to Unspecified before the value is stored and copied into both the
            // message and chart creators, so all three copies stay equal; set it before calling
            // Make.
            begin = DateTime.SpecifyKind(value, DateTimeKind.Unspecified);
            messagePagesCreator.Begin = this.begin;
            chartPagesCreator.Begin = this.begin;
        }
    }

    public DateTime End {
        get => end;
        set {
            end = DateTime.SpecifyKind(value, DateTimeKind.Unspecified);
            messagePagesCreator.End = this.end;
            chartPagesCreator.End = this.end;
        }
    }

    public TimeSpan Step {
        // Step has no storage here; it is read from and written to the chart creator directly.
        get => chartPagesCreator.Step;
        set => chartPagesCreator.Step = value;
    }

    public bool WithCharts { get; set; }
    public bool WithEvents { get; set; }

    // IReportGenerator stuff
    public ProgressEventArgs ProgressEventArgs { get; set; } = new();
    public event EventHandler<ProgressEventArgs> OnProgress;
    private DateTime begin;
    private DateTime end;
    private DateTime lastPagesCountNotify;

    public ReprotGeneratorPdf(IReportDataSource dataSource) {
        this.dataSource = dataSource;
        this.info = dataSource.GetWellInfo();
        // The page sizes are fixed here: 27 messages per message page and 64 time steps per chart
        // page.
        this.messagePagesCreator = new MessagePagesCreator(dataSource) {
            MessagesPerPage = 27
        };

        this.chartPagesCreator = new ChartPagesCreator(dataSource) {
            TimeStepsPerPage = 64
        };

        this.dayDepthCreator = new DayDepthCreator(dataSource);
    }

    /// <summary>
    /// Имя файла по умолчанию
    /// </summary>
    public string GetReportDefaultFileName() {
        // Characters that are invalid in file names become '_', so a well named 7/3 yields 7_3 in
        // the name; the date part uses the dd.MM.yy format.
        string fileName = $"saub_report_{info.Deposit}_{info.Cluster}_{info.Well}_{DateTime.Now:dd.MM.yy}.pdf";
        // invalid characters
        foreach(char ch in Path.GetInvalidFileNameChars())
            fileName = fileName.Replace(ch, '_');

        return fileName;
    }

    /// <summary>
    /// Формирет отчет в файл
    /// </summary>
    public void Make(string fileName) {

        // reset progress
        this.ProgressEventArgs.Progress = 0;
        this.ProgressEventArgs.CurrentPage = 0;
        // The page estimate is taken before any drawing so PagesCountUpdated can turn page numbers
        // into percentages; it depends on WithCharts and WithEvents, which must already be set.
        this.ProgressEventArgs.TotalPages = GetPagesCount();
        OnProgressInvoke("Запуск формирования", 0f);

        // create folders
        string dir = Path.GetDirectoryName(fileName);
        // Only a non-empty directory part is created; a bare file name is written relative to the
        // current directory.
        if(!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            Directory.CreateDirectory(dir!);

        // well info
        WellInfoReport info = dataSource.GetWellInfo();

        // The handler wraps PagesCountUpdated and is registered for START_PAGE below, so progress
        // advances as pages are laid out.
        PdfDocumentEventHandler handler = new(PagesCountUpdated);
        // FileMode.Create overwrites an existing file, and the using block disposes the
        // PdfDocument even if a creator throws.
        using(PdfDocument pdf = new(new PdfWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write)))) {
            PdfReprtStyle reportStyle = CreateReportStyle();
            // The same font and base style are handed to the creators and registered on the PDF,
            // so every section uses one font object.
            chartPagesCreator.FontBase = reportStyle.FontBase;
            dayDepthCreator.FontBase = reportStyle.FontBase;
            chartPagesCreator.StyleBase = messagePagesCreator.StyleBase = reportStyle.StyleBase;

            pdf.AddFont(reportStyle.FontBase);

            pdf.SetDefaultPageSize(PageSize.A4);
            pdf.AddEventHandler(PdfDocumentEvent.START_PAGE, handler);
            document = new Document(pdf);
            document.SetFont(reportStyle.FontBase);

            OnProgressInvoke("Формируется титульная страница.", 5f);
            new TitlePageCreator(info) {
                StyleBase = reportStyle.StyleBase,
                StyleH1 = reportStyle.StyleH1,
                Begin = Begin,
                End = End,
                Logo = new Image(ImageDataFactory.Create(GetResourceFile("logo.jpg"))),
                WithCharts = WithCharts,
                WithEvents = WithEvents,
            }
            .AddPages(document);

            // Sections always come in the same order: title, messages, day-depth, charts; the area
            // break makes the time charts begin on a new page after the day-depth pages.
            if(WithEvents) {
                OnProgressInvoke("Формируется страница сообщений.");
                messagePagesCreator.AddPages(document);
            }

            if(WithCharts) {
                OnProgressInvoke("Формируется страница графиков.");
                dayDepthCreator.AddPages(document);
                document.Add(new AreaBreak(iText.Layout.Properties.AreaBreakType.NEXT_PAGE));
                chartPagesCreator.AddPages(document);
            }
            // 95 and 100 bracket the close step, matching the 95 ceiling that PagesCountUpdated
            // never exceeds.
            OnProgressInvoke("Сохранение.", 95f);
            document.Close();
            OnProgressInvoke("Отчет успешно сформирован", 100f);
        }
    }

    /// <summary>
    /// Создание стилей
    /// </summary>
    static PdfReprtStyle CreateReportStyle() {
        // The TTF is loaded through GetResourceFile and force-embedded with the CP1251 (Cyrillic)
        // encoding; base text is 9 pt and H1 is 15 pt centred, both black.
        string fontName = "Roboto-Light.ttf";
        int fontSize = 9;
        PdfFont fontBase = PdfFontFactory.CreateFont(
            GetResourceFile(fontName),
            "CP1251", PdfFontFactory.EmbeddingStrategy.FORCE_EMBEDDED);

        return new PdfReprtStyle {
            FontBase = fontBase,
            StyleBase = new Style()
                .SetFont(fontBase)
                .SetFontSize(fontSize)
                .SetFontColor(iText.Kernel.Colors.ColorConstants.BLACK),
            StyleH1 = new Style()
                .SetFont(fontBase)
                .SetFontSize(15f)
                .SetTextAlignment(iText.Layout.Properties.TextAlignment.CENTER)
                .SetFontColor(iText.Kernel.Colors.ColorConstants.BLACK),
        };
    }

    private void OnProgressInvoke(string operation = null, float progress = float.NaN) {
        // An empty operation keeps the previous text and the NaN default keeps the previous
        // percentage, so a call with only a message reports it at the current progress.
        if(!string.IsNullOrEmpty(operation))
            this.ProgressEventArgs.Operation = operation;
        if(float.IsFinite(progress))
            this.ProgressEventArgs.Progress = progress;
        OnProgress?.Invoke(this, this.ProgressEventArgs);
    }

    /// <summary>
    /// Обновление кол-ва страниц
    /// </summary>
    private void PagesCountUpdated(int currentPage) {
        ProgressEventArgs.CurrentPage = currentPage;
        // Pages map linearly onto 5–95: with TotalPages 40 and page 10 the value is 5 + 90·10/40 =
        // 27.5; an estimate that is too low is clamped at 95.
        float progress = 5f + 90f * currentPage / ProgressEventArgs.TotalPages;
        progress = (progress > 5f) ? progress : 5f;
        progress = (progress < 95) ? progress : 95f;

        // Throttles events: one is skipped when the gain is under 0.51 points and less than 500 ms
        // have passed since the last one, so either a visible step or half a second lets it
        // through.
        if(progress - ProgressEventArgs.Progress < 0.51f &&
           (DateTime.Now - lastPagesCountNotify).TotalMilliseconds < 500) {
            return;
        }

        this.ProgressEventArgs.Progress = progress;
        OnProgress?.Invoke(this, this.ProgressEventArgs);
        lastPagesCountNotify = DateTime.Now;
    }

    /// <summary>
    /// Возвращает расчетный кол-во страниц
    /// </summary>
    public int GetPagesCount() {
        // Starts at 1 for the title page; chart and message counts below zero add nothing.
        int count = 1;

        if(WithCharts) {
            int charts = chartPagesCreator.GetPagesCount();
            count += (charts > 0 ? charts : 0);
            count += dayDepthCreator.GetPagesCount();
        }

        if(WithEvents) {
            int messages = messagePagesCreator.GetPagesCount();
            count += (messages > 0 ? messages : 0);
        }

        return count;
    }

    public static byte[] GetResourceFile(string resName) {
        var assembly = Assembly.GetExecutingAssembly();
        // A file in the Resources folder beside the assembly takes precedence over the embedded
        // copy.
        string path = Path.Combine(Path.GetDirectoryName(assembly.Location)!, "Resources", resName);
        if(System.IO.File.Exists(path))
            return System.IO.File.ReadAllBytes(path);

        // Embedded names are the namespace plus the folder, e.g. logo.jpg is looked up as
        // DrateZa.Resources.logo.jpg; if neither source has it, ArgumentException is thrown.
        Stream? stream = assembly.GetManifestResourceStream("DrateZa.Resources." + resName);
        if(stream == null)
            throw new ArgumentException($"dll doesn't contain \"{resName}\" in embedded resources", nameof(resName));

        byte[] ba = new byte[stream.Length];
        stream.Read(ba);
        return ba;
    }
}

/// <summary>
/// Lays out the one title page: logo, a title naming the selected sections, the period,
/// right-aligned well details, a footer and a bookmark, then a break to the next page.
/// </summary>
internal class TitlePageCreator : PagesCreatorBase {
    public bool WithCharts { get; set; }

    public bool WithEvents { get; set; }

    public Style StyleH1 { get; set; }

    public DateTime Begin { get; set; }
    public DateTime End { get; set; }

    public Image Logo { get; set; }
    private readonly WellInfoReport info;

    public TitlePageCreator(WellInfoReport info) {
        this.info = info;
    }

    public override void AddPages(Document document) {
        iText.Layout.Element.Cell MakeCellTextRight(string text) {
            var cellR = new Cell();
            cellR.SetBorder(iText.Layout.Borders.Border.NO_BORDER);
            cellR.Add(new Paragraph(text)
                .AddStyle(StyleBase)
                .SetTextAlignment(iText.Layout.Properties.TextAlignment.RIGHT));
            return cellR;
        }

        // After scaling, the height is fixed at 90 pt and the logo is centred with 60 pt above and
        // 40 pt below.
        Logo
            .Scale(33f, 33f)
            .SetHeight(90f)
            .SetMarginBottom(40f)
            .SetMarginTop(60f)
            .SetHorizontalAlignment(iText.Layout.Properties.HorizontalAlignment.CENTER);
        document.Add(Logo);

        // With both flags the title has two lines, the time-diagram heading then the event-journal
        // one; with one flag it has only that part; with neither it is empty.
        string title = (WithCharts ? "ВРЕМЕННАЯ ДИАГРАММА" : "") + (WithEvents ? (WithCharts ? "\r\n И ЖУРНАЛ СОБЫТИЙ" : "ЖУРНАЛ СОБЫТИЙ") : "");
        Paragraph p = new Paragraph(title).AddStyle(StyleH1);
        document.Add(p);

        var period = new Paragraph($"период: {Begin:dd.MM.yyyy HH:mm} - {End:dd.MM.yyyy HH:mm}")
            .AddStyle(StyleBase)
            .SetTextAlignment(iText.Layout.Properties.TextAlignment.CENTER)
            .SetMarginBottom(40f);
        document.Add(period);

        Table tableBottom = new Table(1)
            .UseAllAvailableWidth();
        tableBottom.AddCell(MakeCellTextRight($"Заказчик: {info.Customer}"));
        tableBottom.AddCell(MakeCellTextRight($"Месторождение: {info.Deposit}"));
        tableBottom.AddCell(MakeCellTextRight($"Куст: {info.Cluster}"));
        tableBottom.AddCell(MakeCellTextRight($"Скважина: {info.Well}"));
        tableBottom.AddCell(MakeCellTextRight($"Начало бурения: {info.DrillingStartDate}"));
        // The offset in hours is shown as hh:mm, e.g. 5 gives 05:00.
        tableBottom.AddCell(MakeCellTextRight($"часовой пояс: {info.TimeZoneId} ({TimeSpan.FromHours(info.TimeZoneOffsetTotalHours).ToString("hh\\:mm")})"));
        document.Add(tableBottom);

        AddFooter(document, $"Сформирован {DateTime.Now: dd.MM.yyyy}", iText.Layout.Properties.TextAlignment.CENTER);

        MakeBookmarkOnCurrentPage($"Титульный лист", document);

        // for next page 
        document.Add(new AreaBreak(iText.Layout.Properties.AreaBreakType.NEXT_PAGE));
    }

    public override int GetPagesCount() => 1;
}
