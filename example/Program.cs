/*
 * Generates a six-hour report from in-memory sample data, printing progress as it goes and then
 * the file's full path. The generator draws on ExampleDataSource for the well details, the data
 * range, 10-second samples and messages. Begin 21:00 at UTC+5 is 16:00 UTC, the same moment as the
 * source's first sample.
 */
using AlvotoSaubReport;
using AlvotoSaubReport.Model;
using DrateZa;

// The report of a well at UTC+5 for six hours over midnight, into the file named on the command line.
var source = new ExampleDataSource();
IReportGenerator generator = new ReprotGeneratorPdf(source) {
    Begin = new DateTime(2026, 3, 1, 21, 0, 0),
    End = new DateTime(2026, 3, 2, 3, 0, 0),
    Step = TimeSpan.FromMinutes(2),
    WithCharts = true,
    WithEvents = true,
};
// The handler is attached before Make runs, so the progress events Make raises are printed.
generator.OnProgress += (_, e) => Console.WriteLine($"{e.Progress,5:0.0}% {e.CurrentPage}/{e.TotalPages} {e.Operation}");

// Without a command-line argument, the generator's own default file name is used.
string fileName = args.Length > 0 ? args[0] : generator.GetReportDefaultFileName();
generator.Make(fileName);
Console.WriteLine(Path.GetFullPath(fileName));

/// <summary>
/// Data in memory, dates in UTC: a sample every 10 seconds, the drilling mode changing every 20 minutes.
/// </summary>
class ExampleDataSource : IReportDataSource {
    static readonly DateTime first = new(2026, 3, 1, 16, 0, 0, DateTimeKind.Utc);
    static readonly DateTime last = first.AddHours(6);
    /// <summary>
    /// The mode index is (s / 1200) % 8, so the list repeats every 160 minutes. For example, s =
    /// 10800 gives 9 % 8 = 1, which is mode 1.
    /// </summary>
    static readonly int[] modes = { 0, 1, 2, 3, 4, 5, 6, 10 };

    public WellInfoReport GetWellInfo() => new() {
        Customer = "ООО \"Буровая компания\"",
        Deposit = "Приобское",
        Cluster = "12",
        Well = "1234",
        DrillingStartDate = new DateTime(2026, 2, 20, 8, 0, 0),
        TimeZoneId = "Asia/Yekaterinburg",
        TimeZoneOffsetTotalHours = 5,
    };

    public AnalyzeResult Analyze() => new() { MinDate = first, MaxDate = last };

    // new objects on each call: the report rewrites the dates of the items it gets
    public IEnumerable<DataSaubReport> GetDataSaubItems(DateTime begin, DateTime end) {
        // Six hours at 10 s gives 2160 samples. Each one is checked against the half-open [begin,
        // end) range instead of the loop starting at begin.
        for(var date = first; date < last; date = date.AddSeconds(10)) {
            if(date < begin || date >= end)
                continue;
            double s = (date - first).TotalSeconds;
            // One period of this wave is 2π·600, about 3770 s, so the shared-wave channels rise
            // and fall together.
            double wave = Math.Sin(s / 600);
            yield return new DataSaubReport {
                Date = date,
                Mode = modes[(int)(s / 1200) % modes.Length],
                WellDepth = 1500 + s / 200,
                BlockPosition = 15 + 12 * Math.Sin(s / 300),
                BlockSpeed = 100 + 80 * wave,
                HookWeight = 100 + 20 * wave,
                AxialLoad = 10 + 5 * Math.Cos(s / 900),
                Flow = 35 + 5 * wave,
                RotorSpeed = 70 + 10 * Math.Cos(s / 400),
                RotorTorque = 15 + 5 * wave,
                Pressure = 125 + 25 * wave,
                PressureSp = 140,
                PressureSpDevelop = 120 + 10 * Math.Cos(s / 1200),
            };
        }
    }

    public IEnumerable<MessageReport> GetMessages(DateTime begin, DateTime end) {
        var messages = new[] {
            new MessageReport { Date = first.AddMinutes(15), Text = "Начало бурения", User = "Иванов" },
            new MessageReport { Date = first.AddMinutes(70), Text = "Наращивание", User = "Иванов" },
            new MessageReport { Date = first.AddMinutes(150), Text = "Превышение давления" },
            new MessageReport { Date = first.AddMinutes(230), Text = "Смена бригады", User = "Петров" },
            new MessageReport { Date = first.AddMinutes(300), Text = "Проработка ствола", User = "Петров" },
        };
        // Like the samples, the range includes begin and excludes end.
        return messages.Where(m => m.Date >= begin && m.Date < end);
    }
}
