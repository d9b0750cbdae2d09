/*
 * Lists the well's messages as a table of date, time, text and user, MessagesPerPage rows per
 * page. Begin and End are converted with the well's time zone offset before querying, and each
 * message date is converted back for display. Each page gets a header with its first and last
 * message times, a footer and, on a new day, a bookmark under the section bookmark.
 */
using AlvotoSaubReport;
using AlvotoSaubReport.Model;
using iText.Layout;
using iText.Layout.Element;
using iText.Layout.Properties;

namespace DrateZa
{
    internal class MessagePagesCreator : PagesCreatorBase
    {
        private readonly IReportDataSource dataSource;
        private float[] tableColumnWidths;

        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public int MessagesPerPage { get; set; } = 27;

        public MessagePagesCreator(IReportDataSource dataSource)
        {
            this.dataSource = dataSource;
            HeaderPrefix = "Раздел \"События\"";
        }

        public override int GetPagesCount()
        {
            var info = dataSource.GetWellInfo();
            var begin = Begin.FromTimeZoneOffsetHours(info.TimeZoneOffsetTotalHours);
            var end = End.FromTimeZoneOffsetHours(info.TimeZoneOffsetTotalHours);

            var messages = dataSource.GetMessages(begin, end);
            var messagesCount = messages.Count();
            // Example: 60 messages at 27 per page give 60 / 27 ≈ 2.22, rounded up to 3 pages; no
            // messages give zero.
            return (int)Math.Ceiling(1.0 * messagesCount / MessagesPerPage);
        }

        public override void AddPages(Document document)
        {
            var info = dataSource.GetWellInfo();
            var begin = Begin.FromTimeZoneOffsetHours(info.TimeZoneOffsetTotalHours);
            var end = End.FromTimeZoneOffsetHours(info.TimeZoneOffsetTotalHours);

            var messages = dataSource.GetMessages(begin, end);
            var messagesCount = messages.Count();

            // With no messages the section adds nothing, not even its bookmark. This also keeps
            // the per-page indexing below from reading an empty list.
            if (messagesCount == 0)
            {
                return;
            }

            var pageSize = document.GetPdfDocument().GetDefaultPageSize();
            var width = pageSize.GetWidth();
            var cellWidthDate = 60;
            var cellWidthTime = 60;
            var cellWidthUser = 100;
            // The message column gets the page width left after 220 points for the other three
            // columns; the table then stretches to all available width.
            var cellWidthMessage = width - cellWidthUser - cellWidthTime - cellWidthDate;
            tableColumnWidths = new[] { cellWidthDate, cellWidthTime, cellWidthMessage, cellWidthUser };

            var outline = MakeBookmarkOnCurrentPage("Сообщения", document, document.GetPdfDocument().GetOutlines(false));
            // Starting one day before Begin makes sure the first message always opens a day
            // bookmark.
            var lastDate = Begin.AddDays(-1);
            for (var i = 0; i < messagesCount; i += MessagesPerPage)
            {
                var table = new Table(tableColumnWidths).UseAllAvailableWidth();
                var onePageMessages = messages.Skip(i).Take(MessagesPerPage).ToList();
                foreach (var m in onePageMessages)
                {
                    var date = m.Date.ToTimeZoneOffsetHours(info.TimeZoneOffsetTotalHours);
                    var dateCell = new Paragraph(date.ToString("dd.MM.yyyy")).AddStyle(StyleBase).SetTextAlignment(TextAlignment.CENTER);
                    var timeCell = new Paragraph(date.ToString("HH:mm:ss")).AddStyle(StyleBase).SetTextAlignment(TextAlignment.CENTER);
                    var messageCell = new Paragraph(m.Text).AddStyle(StyleBase);
                    var userCell = new Paragraph(m.User ?? "").AddStyle(StyleBase);
                    table.AddCell(dateCell);
                    table.AddCell(timeCell);
                    table.AddCell(messageCell);
                    table.AddCell(userCell);

                    if (lastDate.Day != date.Day)
                    {
                        lastDate = date;
                        // The bookmark targets the current last page, where this table will be
                        // laid out, because each earlier page ended with a page break.
                        MakeBookmarkOnCurrentPage(date.ToString("dd.MM.yyyy"), document, outline);
                    }
                }
                // Each chunk holds at least one message because i stays below messagesCount, so
                // both indexes are valid.
                var firstMessageTime = onePageMessages[0].Date.ToTimeZoneOffsetHours(info.TimeZoneOffsetTotalHours);
                var lastMessageTime = onePageMessages[onePageMessages.Count - 1].Date.ToTimeZoneOffsetHours(info.TimeZoneOffsetTotalHours);
                AddHeader(document, $" c {firstMessageTime:dd.MM.yy HH:mm} по {lastMessageTime:dd.MM.yy HH:mm}");
                document.Add(table);
                AddFooter(document, $"{document.GetPdfDocument().GetNumberOfPages()}");
                // A break follows every page, including the last, so content added after this
                // section starts on a fresh page.
                document.Add(new AreaBreak(AreaBreakType.NEXT_PAGE));
            }
        }
    }
}
