/*
 * Stores a color as four integer channels in the 0–255 range for saving, and converts to and from
 * Unity's float Color.
 */
using UnityEngine;

public class ColorData
{
    public int r;
    public int g;
    public int b;
    public int a;

    public ColorData()
    { }
    public ColorData(int r, int g, int b, int a = 255)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
    public static ColorData Create(Color c)
    {
        ColorData cd = new ColorData();
        cd.Set(c);
        return cd;
    }
    /// <summary>
    /// Each channel is scaled and truncated, so 0.5 becomes 127 and ToColor turns that back into
    /// about 0.498.
    /// </summary>
    public void Set(Color c)
    {
        r = (int)(255 * c.r);
        g = (int)(255 * c.g);
        b = (int)(255 * c.b);
        a = (int)(255 * c.a);
    }
    public Color ToColor()
    {
        Color c = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        return c;
    }
}
