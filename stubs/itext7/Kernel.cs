// Stand-in for iText 7 (kernel), which is not served here: only the types and members that DrateZa calls,
// handing the real work on to iTextSharp.LGPLv2.Core.
using Its = iTextSharp.text;
using ItsPdf = iTextSharp.text.pdf;

namespace iText.Kernel.Colors {
    public class Color {
        internal readonly Its.BaseColor Base;

        protected Color(int r, int g, int b) {
            Base = new Its.BaseColor(r, g, b);
        }
    }

    public class DeviceRgb : Color {
        public DeviceRgb(int r, int g, int b) : base(r, g, b) { }
    }

    public static class ColorConstants {
        public static readonly Color BLACK = new DeviceRgb(0, 0, 0);
    }
}

namespace iText.Kernel.Geom {
    public class Rectangle {
        private readonly float x, y, width, height;

        public Rectangle(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float GetX() => x;
        public float GetY() => y;
        public float GetWidth() => width;
        public float GetHeight() => height;
        public float GetLeft() => x;
        public float GetBottom() => y;
        public float GetRight() => x + width;
        public float GetTop() => y + height;
    }

    public class PageSize : Rectangle {
        public static readonly PageSize A4 = new(595, 842);

        public PageSize(float width, float height) : base(0, 0, width, height) { }
    }
}

namespace iText.Kernel.Font {
    public class PdfFont {
        internal readonly ItsPdf.BaseFont Base;

        internal PdfFont(ItsPdf.BaseFont font) {
            Base = font;
        }
    }

    public static class PdfFontFactory {
        /// <summary>
        /// iText 7 also has FORCE_NOT_EMBEDDED and PREFER_NOT_EMBEDDED; here the byte-array
        /// overload always embeds, whatever strategy is passed, and the name overload embeds only
        /// for FORCE_EMBEDDED.
        /// </summary>
        public enum EmbeddingStrategy { FORCE_EMBEDDED, PREFER_EMBEDDED }

        /// <summary>TrueType font from its bytes</summary>
        public static PdfFont CreateFont(byte[] fontProgram, string encoding, EmbeddingStrategy embeddingStrategy)
            => new(ItsPdf.BaseFont.CreateFont("font.ttf", encoding, ItsPdf.BaseFont.EMBEDDED, false, fontProgram, null));

        /// <summary>Font by name, such as one of the standard fonts ("Helvetica"), which are never embedded</summary>
        public static PdfFont CreateFont(string fontProgram, string encoding, EmbeddingStrategy embeddingStrategy)
            => new(ItsPdf.BaseFont.CreateFont(fontProgram, encoding, embeddingStrategy == EmbeddingStrategy.FORCE_EMBEDDED));
    }
}

namespace iText.Kernel.Events {
    using iText.Kernel.Pdf;

    public class Event { }

    public interface IEventHandler {
        void HandleEvent(Event currentEvent);
    }

    public class PdfDocumentEvent : Event {
        public const string START_PAGE = "StartPdfPage";

        private readonly PdfDocument document;

        internal PdfDocumentEvent(PdfDocument document) {
            this.document = document;
        }

        public PdfDocument GetDocument() => document;
    }
}

namespace iText.Kernel.Pdf {
    using iText.Kernel.Events;
    using iText.Kernel.Font;
    using iText.Kernel.Geom;
    using iText.Kernel.Pdf.Action;

    public class PdfWriter {
        internal readonly Stream Stream;

        public PdfWriter(Stream stream) {
            Stream = stream;
        }
    }

    public class PdfPage {
        internal readonly PdfDocument Document;
        internal readonly int Number;

        internal PdfPage(PdfDocument document, int number) {
            Document = document;
            Number = number;
        }

        /// <summary>
        /// Gives the document's current default size, not the size the page was made with, unlike
        /// iText 7, which returns the page's own media box.
        /// </summary>
        public Rectangle GetPageSize() => Document.GetDefaultPageSize();
    }

    /// <summary>
    /// The pages are those of iTextSharp's document: the last page is the one it writes now.
    /// </summary>
    public class PdfDocument : IDisposable {
        internal readonly Its.Document Base = new(); // A4, as the default page size
        internal readonly ItsPdf.PdfWriter Writer;
        private readonly PdfOutline outlines = new("");
        private PageSize defaultPageSize = PageSize.A4;

        public PdfDocument(PdfWriter writer) {
            Writer = ItsPdf.PdfWriter.GetInstance(Base, writer.Stream);
        }

        /// <summary>Nothing to do: iTextSharp adds each font to the file where it is used</summary>
        public void AddFont(PdfFont font) { }

        public void SetDefaultPageSize(PageSize pageSize) {
            defaultPageSize = pageSize;
            Base.SetPageSize(new Its.Rectangle(pageSize.GetLeft(), pageSize.GetBottom(), pageSize.GetRight(), pageSize.GetTop()));
        }

        public PageSize GetDefaultPageSize() => defaultPageSize;

        /// <summary>The handler is called as each page starts</summary>
        public void AddEventHandler(string type, IEventHandler handler) {
            // The type argument is ignored and each call replaces the previous handler, unlike
            // iText 7, which dispatches events by type and keeps every handler registered.
            Writer.PageEvent = new StartPageForwarder(this, handler);
        }

        public PdfPage GetLastPage() => new(this, Writer.PageNumber);

        public int GetNumberOfPages() => Writer.PageNumber;

        /// <summary>
        /// The argument is ignored and the same in-memory root is returned; iText 7, given true,
        /// reads the whole document and builds the outline tree from it.
        /// </summary>
        public PdfOutline GetOutlines(bool updateOutlines) => outlines;

        internal void Open() => Base.Open();

        public void Close() {
            if(!Base.IsOpen())
                return;
            outlines.Write(Writer.RootOutline);
            Writer.PageEvent = null; // closing starts one more page, which iTextSharp drops
            Base.Close();
        }

        public void Dispose() => Close();

        private class StartPageForwarder : ItsPdf.PdfPageEventHelper {
            private readonly PdfDocument document;
            private readonly IEventHandler handler;

            public StartPageForwarder(PdfDocument document, IEventHandler handler) {
                this.document = document;
                this.handler = handler;
            }

            public override void OnStartPage(ItsPdf.PdfWriter writer, Its.Document itsDocument)
                => handler.HandleEvent(new PdfDocumentEvent(document));
        }
    }

    /// <summary>
    /// Bookmark; the tree is handed to iTextSharp when the document closes.
    /// </summary>
    public class PdfOutline {
        private readonly string title;
        private readonly List<PdfOutline> children = new();
        private PdfAction? action;

        internal PdfOutline(string title) {
            this.title = title;
        }

        public PdfOutline AddOutline(string title) {
            var outline = new PdfOutline(title);
            children.Add(outline);
            return outline;
        }

        public void AddAction(PdfAction action) => this.action = action;

        internal void Write(ItsPdf.PdfOutline parent) {
            foreach(var child in children)
                child.Write(new ItsPdf.PdfOutline(parent, child.action?.Base, child.title));
        }
    }
}

namespace iText.Kernel.Pdf.Navigation {
    public class PdfExplicitDestination {
        internal readonly PdfPage Page;
        internal readonly float Top;

        private PdfExplicitDestination(PdfPage page, float top) {
            Page = page;
            Top = top;
        }

        public static PdfExplicitDestination CreateFitH(PdfPage page, float top) => new(page, top);
    }
}

namespace iText.Kernel.Pdf.Action {
    using iText.Kernel.Pdf.Navigation;

    public class PdfAction {
        internal readonly ItsPdf.PdfAction Base;

        private PdfAction(ItsPdf.PdfAction action) {
            Base = action;
        }

        public static PdfAction CreateGoTo(PdfExplicitDestination destination)
            => new(ItsPdf.PdfAction.GotoLocalPage(destination.Page.Number,
                new ItsPdf.PdfDestination(ItsPdf.PdfDestination.FITH, destination.Top), destination.Page.Document.Writer));
    }
}

namespace iText.Kernel.Pdf.Extgstate {
    public class PdfExtGState {
        internal readonly ItsPdf.PdfGState Base = new();

        public PdfExtGState SetFillOpacity(float fillOpacity) {
            Base.FillOpacity = fillOpacity;
            return this;
        }
    }
}

namespace iText.Kernel.Pdf.Canvas {
    using iText.Kernel.Colors;
    using iText.Kernel.Font;
    using iText.Kernel.Pdf.Extgstate;

    /// <summary>
    /// Draws on the page that iTextSharp writes now, which is the page it is made on.
    /// </summary>
    public class PdfCanvas {
        private readonly PdfDocument document;
        internal readonly ItsPdf.PdfContentByte Content;

        public PdfCanvas(PdfPage page) {
            document = page.Document;
            // The page only supplies the document; drawing lands on whatever page iTextSharp is
            // writing, unlike iText 7, which draws into the given page's own content stream.
            Content = document.Writer.DirectContent;
        }

        public PdfDocument GetDocument() => document;

        private PdfCanvas Do(System.Action operation) {
            operation();
            return this;
        }

        public PdfCanvas SetFontAndSize(PdfFont font, float size) => Do(() => Content.SetFontAndSize(font.Base, size));
        public PdfCanvas SetFillColor(Color color) => Do(() => Content.SetColorFill(color.Base));
        public PdfCanvas SetStrokeColor(Color color) => Do(() => Content.SetColorStroke(color.Base));
        public PdfCanvas SetLineWidth(float width) => Do(() => Content.SetLineWidth(width));
        public PdfCanvas SetExtGState(PdfExtGState state) => Do(() => Content.SetGState(state.Base));
        public PdfCanvas MoveTo(float x, float y) => Do(() => Content.MoveTo(x, y));
        public PdfCanvas LineTo(float x, float y) => Do(() => Content.LineTo(x, y));
        public PdfCanvas Rectangle(float x, float y, float width, float height) => Do(() => Content.Rectangle(x, y, width, height));
        public PdfCanvas Stroke() => Do(Content.Stroke);
        public PdfCanvas Fill() => Do(Content.Fill);
        public PdfCanvas FillStroke() => Do(Content.FillStroke);
        public PdfCanvas EndPath() => Do(Content.NewPath);
        public PdfCanvas BeginText() => Do(Content.BeginText);
        public PdfCanvas MoveText(float x, float y) => Do(() => Content.MoveText(x, y));
        public PdfCanvas ShowText(string text) => Do(() => Content.ShowText(text));
        public PdfCanvas EndText() => Do(Content.EndText);
    }
}
