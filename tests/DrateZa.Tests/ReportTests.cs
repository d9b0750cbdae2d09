/*
 * Builds real PDF reports from a scripted data source and reads them back with PdfPig. The tests
 * check the title page, the event and chart sections, bookmarks, footers, the default file name,
 * the page count and progress. Each test sets up a generator over a well-local period that starts
 * at 22:00 with a one-minute step, writes the report to a fresh temp folder, and then inspects
 * page text, word positions, drawn paths and the outline tree.
 */
using AlvotoSaubReport;
using AlvotoSaubReport.Model;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Outline;

namespace DrateZa.Tests;

public class ReportTests {
    static readonly DateTime begin = new(2026, 3, 1, 22, 0, 0); // well-local

    static ReprotGeneratorPdf Generator(TestDataSource source, bool charts, bool events, double hours = 3) => new(source) {
        Begin = begin,
        End = begin.AddHours(hours),
        Step = TimeSpan.FromMinutes(1), // 64 minutes a chart page
        WithCharts = charts,
        WithEvents = events,
    };

    // Make creates the folders that the path lacks
    static PdfDocument Make(IReportGenerator generator) {
        // A fresh GUID folder for each call gives every report its own file, so no test reads
        // another test's output.
        string file = Path.Combine(Path.GetTempPath(), "drateza-tests", Guid.NewGuid().ToString("N"), "report.pdf");
        generator.Make(file);
        return PdfDocument.Open(file);
    }

    /// <summary>
    /// PdfPig's page text joins letters without separators, so table cells run together; the events
    /// test's expected row string depends on this.
    /// </summary>
    static string[] Texts(PdfDocument pdf) => pdf.GetPages().Select(p => p.Text).ToArray();

    static BookmarkNode Bookmark(PdfDocument pdf, string title) {
        Assert.True(pdf.TryGetBookmarks(out Bookmarks? bookmarks));
        return bookmarks!.Roots.Single(b => b.Title == title);
    }

    static (string, int)[] Days(BookmarkNode node)
        => node.Children.Select(c => (c.Title, ((DocumentBookmarkNode)c).PageNumber)).ToArray();

    static bool HasFooter(PdfDocument pdf, int page)
        => pdf.GetPage(page).GetWords().Any(w => w.Text == $"{page}" && w.BoundingBox.Bottom < 40);

    /// <summary>
    /// Samples cover minutes 0–179, and message i sits at minute 50 + 10·i. So message 1, at minute
    /// 60, is at 23:00 well time, and message 30, at minute 350, is at 03:50.
    /// </summary>
    static TestDataSource WithMessages(int count) {
        var source = new TestDataSource().AddSamples(0, 180);
        for(int i = 1; i <= count; ++i)
            source.Messages.Add(new MessageReport { Date = TestDataSource.Utc.AddMinutes(50 + 10 * i), Text = $"Событие №{i:00}", User = "Иванов" });
        return source;
    }

    [Fact]
    public void TitlePageHoldsThePeriodAndTheWell() {
        using var pdf = Make(Generator(WithMessages(1), charts: false, events: true));

        string title = Texts(pdf)[0];
        Assert.Contains("период: 01.03.2026 22:00 - 02.03.2026 01:00", title);
        Assert.Contains("Заказчик: ООО Заказчик", title);
        Assert.Contains("Месторождение: Приобское", title);
        Assert.Contains("Куст: 7", title);
        Assert.Contains("Скважина: 42", title);
        Assert.Contains("часовой пояс: Asia/Yekaterinburg (05:00)", title);
        Assert.Contains($"Сформирован {DateTime.Now: dd.MM.yyyy}", title);
        Assert.Equal(1, ((DocumentBookmarkNode)Bookmark(pdf, "Титульный лист")).PageNumber);
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    [InlineData(true, true)]
    public void TitleFollowsTheFlags(bool charts, bool events) {
        using var pdf = Make(Generator(WithMessages(1), charts, events));

        string title = Texts(pdf)[0];
        Assert.Equal(charts, title.Contains("ВРЕМЕННАЯ ДИАГРАММА"));
        Assert.Equal(events, title.Contains("ЖУРНАЛ СОБЫТИЙ"));
    }

    [Fact]
    public void EventsAreInWellTime27ToAPage() {
        using var pdf = Make(Generator(WithMessages(30), charts: false, events: true, hours: 6));

        var pages = Texts(pdf);
        Assert.Equal(3, pages.Length);
        // The header spans the first and last message on the page: message 27 is at minute 320,
        // which is 03:20 well time.
        Assert.Contains("Раздел \"События\"  c 01.03.26 23:00 по 02.03.26 03:20", pages[1]);
        Assert.Contains("01.03.202623:00:00Событие №01Иванов", pages[1]);
        Assert.Contains("Событие №27", pages[1]);
        Assert.DoesNotContain("Событие №28", pages[1]);
        Assert.Contains("c 02.03.26 03:30 по 02.03.26 03:50", pages[2]);
        Assert.True(HasFooter(pdf, 2) && HasFooter(pdf, 3));
        // Both day bookmarks point to page 2 because messages 1–6 fall before midnight and message
        // 7, at minute 120, is at 00:00 on the same page.
        Assert.Equal(new[] { ("01.03.2026", 2), ("02.03.2026", 2) }, Days(Bookmark(pdf, "Сообщения")));
    }

    [Fact]
    public void NoEventsInThePeriodMakeNoPages() {
        using var pdf = Make(Generator(WithMessages(0), charts: false, events: true));

        Assert.Equal(1, pdf.NumberOfPages);
    }

    [Fact]
    public void ChartPagesCoverTheSpansThatHaveData() {
        // data at 22:00-23:04 and 00:08-01:12 at the well, none between
        var source = new TestDataSource().AddSamples(0, 64).AddSamples(128, 192);
        // Here 3.2 hours make a 192-minute period, which is three 64-minute chart spans; the
        // middle span, minutes 64–127, has no samples and gets no page.
        using var pdf = Make(Generator(source, charts: true, events: false, hours: 3.2));

        var pages = Texts(pdf);
        Assert.Equal(4, pages.Length); // the title, the depth page and two chart pages
        // The header shows the span's own bounds: it ends at 23:04 although the last sample is at
        // 23:03.
        Assert.Contains("Раздел \"графики\"  c 01.03.26 22:00 по 01.03.26 23:04", pages[2]);
        Assert.Contains("СЛАЙД", pages[2]);
        Assert.Contains("Момент на роторе", pages[2]);
        // Depth is 1000 plus the minute, so the first span holds depths 1000–1063.
        Assert.Contains("1010", pages[2]); // the depth column
        Assert.Contains("c 02.03.26 00:08 по 02.03.26 01:12", pages[3]);
        Assert.True(HasFooter(pdf, 3) && HasFooter(pdf, 4));
        Assert.Equal(new[] { ("01.03.2026", 3), ("02.03.2026", 4) }, Days(Bookmark(pdf, "Графики")));
    }

    [Fact]
    public void DepthPagePlotsAllTheDataDownThePage() {
        using var pdf = Make(Generator(new TestDataSource().AddSamples(0, 180), charts: true, events: false));

        var page = pdf.GetPage(2);
        Assert.DoesNotContain("Раздел", page.Text);
        Assert.Contains("1250", page.Text); // the depth scale: 1000 - 1500
        // the curve: each sample lower than the one before, none flat along the bottom
        var curve = page.Paths.SelectMany(p => p).MaxBy(p => p.Commands.Count)!.Commands.OfType<PdfSubpath.Line>().ToList();
        // The curve is taken to be the subpath with the most commands and must have one line
        // segment per sample. Since PDF y grows upward, a falling y means depth runs down the
        // page.
        Assert.Equal(180, curve.Count);
        Assert.All(curve.Skip(1), line => Assert.True(line.To.Y < line.From.Y));
    }

    [Fact]
    public void DefaultFileNameReplacesWhatAFileNameMayNotHold() {
        // One sample is enough, and it is needed, because Analyze takes Min and Max of the sample
        // dates, and these throw on an empty list.
        var source = new TestDataSource().AddSamples(0, 1);
        source.Info.Deposit = "Приоб/ское";

        Assert.Equal($"saub_report_Приоб_ское_7_42_{DateTime.Now:dd.MM.yy}.pdf", Generator(source, true, true).GetReportDefaultFileName());
    }

    [Fact]
    public void PagesCountIsThatOfTheReport() {
        var generator = Generator(WithMessages(30), charts: true, events: true, hours: 6);
        int count = generator.GetPagesCount();

        using var pdf = Make(generator);
        // Title, depth page, three 64-minute chart spans over the 180 sampled minutes (0–63,
        // 64–127 and 128–179), and two event pages holding 30 messages at 27 a page.
        Assert.Equal(1 + 1 + 3 + 2, count);
        Assert.Equal(pdf.NumberOfPages, count);
    }

    [Fact]
    public void ProgressEndsAt100OnTheLastPage() {
        var generator = Generator(WithMessages(30), charts: true, events: true);
        var progress = new List<ProgressEventArgs>();
        // Copies each args object as it arrives, so the list keeps that moment's values whether or
        // not the generator reuses one instance.
        generator.OnProgress += (_, e) => progress.Add(new ProgressEventArgs {
            Operation = e.Operation, Progress = e.Progress, CurrentPage = e.CurrentPage, TotalPages = e.TotalPages });

        using var pdf = Make(generator);
        Assert.All(progress, p => Assert.InRange(p.Progress, 0, 100));
        var last = progress[^1];
        Assert.Equal(("Отчет успешно сформирован", 100f), (last.Operation, last.Progress));
        Assert.Equal((pdf.NumberOfPages, pdf.NumberOfPages), (last.CurrentPage, last.TotalPages));
    }

    [Fact]
    public void MissingResourceIsAnError() {
        Assert.Throws<ArgumentException>(() => ReprotGeneratorPdf.GetResourceFile("missing.png"));
    }
}
