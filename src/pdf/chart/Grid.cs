/*
 * Strokes a grid of 0.1 pt lines over a rectangle, with HCount+1 vertical and VCount+1 horizontal
 * lines, so both edges of each axis are included.
 */
using iText.Kernel.Colors;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas;

namespace DrateZa.Chart;

internal class Grid {
    public int VCount { get; set; }
    public int HCount { get; set; }
    public Color Color { get; set; }

    public void Draw(PdfCanvas canvas, Rectangle rectangle) {

        float minX = rectangle.GetX();
        float maxX = rectangle.GetX() + rectangle.GetWidth();
        float minY = rectangle.GetY();
        float maxY = rectangle.GetY() + rectangle.GetHeight();

        // Cells are equal: a width of 100 with HCount 4 places the vertical lines at 0, 25, 50, 75
        // and 100 from the left.
        float dX = rectangle.GetWidth() / HCount;
        float dY = rectangle.GetHeight() / VCount;

        canvas.SetStrokeColor(Color)
            .SetLineWidth(0.1f); // только это работает
        float offset = 0f;
        for(int idx = 0; idx <= HCount; ++idx) {
            // вертикальные линии
            canvas.MoveTo(minX + offset, minY)
                .LineTo(minX + offset, maxY);

            // приращение
            offset = (idx + 1) * dX;
        }
        canvas.Stroke().EndPath();

        offset = 0f;
        // Horizontal lines are counted from the top edge downward.
        for(int idx = 0; idx <= VCount; ++idx) {
            // горизонтальные линии
            canvas.MoveTo(minX, maxY - offset)
                .LineTo(maxX, maxY - offset);

            // приращение
            offset = (idx + 1) * dY;
        }
        canvas.Stroke().EndPath();
    }
}
