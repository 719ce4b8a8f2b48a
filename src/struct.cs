/// <summary>
/// Small value types holding two ints, two floats, or hue, saturation and value, each with a
/// constructor that sets every field.
/// </summary>
public struct int2
{
    public int x;
    public int y;

    public int2(int x, int y) { this.x = x; this.y = y; }
}

public struct float2
{
    public float x;
    public float y;

    public float2(float x, float y) { this.x = x; this.y = y; }
}

public struct hsv
{
    public float h;
    public float s;
    public float v;

    public hsv(float h, float s, float v) { this.h = h; this.s = s; this.v = v; }
}
