using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Action;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf.Navigation;
using iText.Layout;
using iText.Layout.Element;
using iText.Layout.Properties;

namespace DrateZa
{
    // Однотиповая страница
    abstract class PagesCreatorBase
    {
        public Style StyleBase { get; set; }
        public string HeaderPrefix { get; set; }

        protected void AddFooter(Document document, string pageNumber, TextAlignment textAlignment = TextAlignment.RIGHT)
        {
            var lastPage = document.GetPdfDocument().GetLastPage();
            var pageCanvas = new PdfCanvas(lastPage);
            var pageSize = lastPage.GetPageSize();
            var footerSize = new Rectangle(20, 20, pageSize.GetWidth() - 20 * 2, 10);
            var footerCanvas = new Canvas(pageCanvas, footerSize);
            var footerParagraph = new Paragraph(pageNumber).AddStyle(StyleBase).SetTextAlignment(textAlignment);
            footerCanvas.Add(footerParagraph);
        }

        protected void AddHeader(Document document, string headerBody)
        {
            var lastPage = document.GetPdfDocument().GetLastPage();
            var pageCanvas = new PdfCanvas(lastPage);
            var pageSize = lastPage.GetPageSize();
            var h = 30;
            var w = 15;
            var footerSize = new Rectangle(40, pageSize.GetBottom() + pageSize.GetHeight() - h, pageSize.GetWidth() - 40, w);
            var footerCanvas = new Canvas(pageCanvas, footerSize);
            var footerParagraph = new Paragraph($"{HeaderPrefix + " " + headerBody}").AddStyle(StyleBase).SetTextAlignment(TextAlignment.LEFT);
            footerCanvas.Add(footerParagraph);
        }

        protected static PdfOutline MakeBookmarkOnCurrentPage(string title, Document document, PdfOutline? pdfOutline = null)
        {
            var rv = (pdfOutline ?? document.GetPdfDocument().GetOutlines(false)).AddOutline(title);
            var page = document.GetPdfDocument().GetLastPage();
            rv.AddAction(PdfAction.CreateGoTo(PdfExplicitDestination.CreateFitH(page, page.GetPageSize().GetTop())));
            return rv;
        }

        public abstract void AddPages(Document document);
        public abstract int GetPagesCount();
    }
}
