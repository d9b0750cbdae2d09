/*
 * Holds a mode's id and label together with a fill colour built from red, green and blue
 * components.
 */
using iText.Kernel.Colors;

namespace DrateZa.Chart;

internal class ModeParams {
    public int Id {
        get; set;
    }
    public Color Color {
        get; set;
    }
    public string Text {
        get; set;
    }

    public ModeParams(int id, string text, int r, int g, int b) {
        this.Id = id;
        this.Text = text;
        Color = new DeviceRgb(r, g, b);
    }
}
