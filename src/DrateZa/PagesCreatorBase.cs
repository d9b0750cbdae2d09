/*
 * Forms the base for report sections: each subclass reports its page count and adds its pages.
 * Subclasses use these helpers to stamp a header, a footer and bookmarks onto the document's
 * current last page. Header and footer go through a separate Canvas, so they leave the document's
 * own layout position unchanged.
 */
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
            // The footer is a 10-point strip, 20 points above the bottom and inset 20 points at
            // each side.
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
            var topOffset = 30;
            var height = 15;
            // The header strip is 15 points high, 30 points below the page top, and runs from 40
            // points in to the right edge.
            var headerSize = new Rectangle(40, pageSize.GetBottom() + pageSize.GetHeight() - topOffset, pageSize.GetWidth() - 40, height);
            var headerCanvas = new Canvas(pageCanvas, headerSize);
            var headerParagraph = new Paragraph($"{HeaderPrefix + " " + headerBody}").AddStyle(StyleBase).SetTextAlignment(TextAlignment.LEFT);
            headerCanvas.Add(headerParagraph);
        }

        protected static PdfOutline MakeBookmarkOnCurrentPage(string title, Document document, PdfOutline? pdfOutline = null)
        {
            // Without a parent the bookmark goes under the document root. The new entry jumps to
            // the top of the last page and is returned so that callers can nest child bookmarks
            // under it.
            var rv = (pdfOutline ?? document.GetPdfDocument().GetOutlines(false)).AddOutline(title);
            var page = document.GetPdfDocument().GetLastPage();
            rv.AddAction(PdfAction.CreateGoTo(PdfExplicitDestination.CreateFitH(page, page.GetPageSize().GetTop())));
            return rv;
        }

        public abstract void AddPages(Document document);
        public abstract int GetPagesCount();
    }
}
