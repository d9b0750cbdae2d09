// Stand-in for iText 7 (layout and images), which is not served here: only the types and members that DrateZa calls,
// handing the real work on to iTextSharp.LGPLv2.Core.
using Its = iTextSharp.text;
using ItsPdf = iTextSharp.text.pdf;

namespace iText.IO.Image {
    public class ImageData {
        internal readonly Its.Image Base;

        internal ImageData(byte[] bytes) {
            Base = Its.Image.GetInstance(bytes);
        }
    }

    public static class ImageDataFactory {
        public static ImageData Create(byte[] bytes) => new(bytes);
    }
}

namespace iText.Layout.Properties {
    // the values are iTextSharp's alignments
    public enum TextAlignment { LEFT, CENTER, RIGHT }

    public enum HorizontalAlignment { LEFT, CENTER, RIGHT }

    public enum AreaBreakType { NEXT_PAGE }
}

namespace iText.Layout.Borders {
    public abstract class Border {
        public static readonly Border? NO_BORDER = null;
    }
}

namespace iText.Layout {
    using iText.Kernel.Colors;
    using iText.Kernel.Font;
    using iText.Kernel.Geom;
    using iText.Kernel.Pdf;
    using iText.Kernel.Pdf.Canvas;
    using iText.Layout.Element;
    using iText.Layout.Properties;

    /// <summary>
    /// The properties that an element, a style or the document holds; those not set are taken from elsewhere.
    /// </summary>
    public abstract class ElementPropertyContainer<T> where T : ElementPropertyContainer<T> {
        internal PdfFont? Font;
        internal float? FontSize;
        internal Color? FontColor;
        internal TextAlignment? Alignment;
        internal float? MarginTop;
        internal float? MarginBottom;

        private T Set(System.Action set) {
            set();
            return (T)this;
        }

        public T SetFont(PdfFont font) => Set(() => Font = font);
        public T SetFontSize(float fontSize) => Set(() => FontSize = fontSize);
        public T SetFontColor(Color fontColor) => Set(() => FontColor = fontColor);
        public T SetTextAlignment(TextAlignment alignment) => Set(() => Alignment = alignment);
        public T SetMarginTop(float margin) => Set(() => MarginTop = margin);
        public T SetMarginBottom(float margin) => Set(() => MarginBottom = margin);

        /// <summary>iTextSharp's font of these properties, 12 pt black Helvetica where neither they nor the default say otherwise</summary>
        internal Its.Font GetFont(PdfFont? defaultFont)
            => new((Font ?? defaultFont)?.Base ?? ItsPdf.BaseFont.CreateFont(), FontSize ?? 12f, Its.Font.NORMAL,
                (FontColor ?? ColorConstants.BLACK).Base);
    }

    public class Style : ElementPropertyContainer<Style> { }

    /// <summary>
    /// Lays the elements out page after page, as iTextSharp's document does.
    /// </summary>
    public class Document : ElementPropertyContainer<Document> {
        private readonly PdfDocument pdfDocument;

        public Document(PdfDocument pdfDocument) {
            this.pdfDocument = pdfDocument;
            pdfDocument.Open();
        }

        public PdfDocument GetPdfDocument() => pdfDocument;

        public Document Add(Paragraph paragraph) => Add(paragraph.ToBase(Font));
        public Document Add(Table table) => Add(table.ToBase(Font));
        public Document Add(Image image) => Add(image.ToBase());

        /// <summary>Starts the next page at once, unless nothing stands on this one</summary>
        public Document Add(AreaBreak areaBreak) {
            pdfDocument.Base.NewPage();
            return this;
        }

        private Document Add(Its.IElement element) {
            pdfDocument.Base.Add(element);
            return this;
        }

        public void Close() => pdfDocument.Close();
    }

    /// <summary>
    /// Shows a paragraph of one line in a box of a page: the line's baseline one font size below the box's top.
    /// </summary>
    public class Canvas {
        private readonly PdfCanvas pdfCanvas;
        private readonly Rectangle box;

        public Canvas(PdfCanvas pdfCanvas, Rectangle box) {
            this.pdfCanvas = pdfCanvas;
            this.box = box;
        }

        public Canvas Add(Paragraph paragraph) {
            var alignment = paragraph.Alignment ?? TextAlignment.LEFT;
            float x = alignment switch {
                TextAlignment.CENTER => (box.GetLeft() + box.GetRight()) / 2,
                TextAlignment.RIGHT => box.GetRight(),
                _ => box.GetLeft(),
            };
            var font = paragraph.GetFont(null);
            ItsPdf.ColumnText.ShowTextAligned(pdfCanvas.Content, (int)alignment, new Its.Phrase(paragraph.Text, font),
                x, box.GetTop() - font.Size, 0);
            return this;
        }
    }
}

namespace iText.Layout.Element {
    using iText.IO.Image;
    using iText.Layout.Borders;
    using iText.Layout.Properties;

    public class Paragraph : ElementPropertyContainer<Paragraph> {
        internal readonly string Text;

        public Paragraph(string text) {
            Text = text;
        }

        /// <summary>The style gives what the paragraph does not set itself</summary>
        public Paragraph AddStyle(Style style) {
            Font ??= style.Font;
            FontSize ??= style.FontSize;
            FontColor ??= style.FontColor;
            Alignment ??= style.Alignment;
            MarginTop ??= style.MarginTop;
            MarginBottom ??= style.MarginBottom;
            return this;
        }

        internal Its.Paragraph ToBase(Kernel.Font.PdfFont? defaultFont)
            => new(Text, GetFont(defaultFont)) {
                Alignment = (int)(Alignment ?? TextAlignment.LEFT),
                SpacingBefore = MarginTop ?? 0,
                SpacingAfter = MarginBottom ?? 0,
            };
    }

    public class Cell {
        private readonly List<Paragraph> paragraphs = new();
        private bool hasBorder = true;

        public Cell SetBorder(Border? border) {
            hasBorder = border != null;
            return this;
        }

        public Cell Add(Paragraph paragraph) {
            paragraphs.Add(paragraph);
            return this;
        }

        internal ItsPdf.PdfPCell ToBase(Kernel.Font.PdfFont? defaultFont) {
            var cell = new ItsPdf.PdfPCell();
            if(!hasBorder)
                cell.Border = Its.Rectangle.NO_BORDER;
            foreach(var paragraph in paragraphs)
                cell.AddElement(paragraph.ToBase(defaultFont));
            return cell;
        }
    }

    /// <summary>
    /// Table of columns of relative widths
    /// </summary>
    public class Table {
        private readonly float[] columnWidths;
        private readonly List<Cell> cells = new();
        private bool allAvailableWidth;

        public Table(float[] columnWidths) {
            this.columnWidths = columnWidths;
        }

        public Table(int numColumns) : this(Enumerable.Repeat(1f, numColumns).ToArray()) { }

        public Table UseAllAvailableWidth() {
            allAvailableWidth = true;
            return this;
        }

        public Table AddCell(Cell cell) {
            cells.Add(cell);
            return this;
        }

        public Table AddCell(Paragraph paragraph) => AddCell(new Cell().Add(paragraph));

        internal ItsPdf.PdfPTable ToBase(Kernel.Font.PdfFont? defaultFont) {
            var table = new ItsPdf.PdfPTable(columnWidths);
            if(allAvailableWidth)
                table.WidthPercentage = 100;
            foreach(var cell in cells)
                table.AddCell(cell.ToBase(defaultFont));
            return table;
        }
    }

    public class Image : ElementPropertyContainer<Image> {
        private readonly Its.Image image;
        private HorizontalAlignment horizontalAlignment;

        public Image(ImageData imageData) {
            image = imageData.Base;
        }

        public Image Scale(float horizontalScaling, float verticalScaling) {
            image.ScalePercent(horizontalScaling * 100, verticalScaling * 100);
            return this;
        }

        /// <summary>Height in points, the width following the image's proportions</summary>
        public Image SetHeight(float height) {
            image.ScaleAbsolute(image.Width * height / image.Height, height);
            return this;
        }

        public Image SetHorizontalAlignment(HorizontalAlignment alignment) {
            horizontalAlignment = alignment;
            return this;
        }

        // a line of its own, whose leading holds the top margin: iTextSharp drops spacing before at a page's top
        internal Its.Paragraph ToBase() {
            var paragraph = new Its.Paragraph((MarginTop ?? 0) + image.ScaledHeight) {
                Alignment = (int)horizontalAlignment,
                SpacingAfter = MarginBottom ?? 0,
            };
            paragraph.Add(new Its.Chunk(image, 0, 0, false));
            return paragraph;
        }
    }

    public class AreaBreak {
        /// <summary>NEXT_PAGE is the only type</summary>
        public AreaBreak(AreaBreakType areaBreakType) { }
    }
}
