namespace Assets.Scripts.Other.Colors
{
    /// <summary>
    /// Marker for the colour space containers (RGB 255, XYZ 100, Lab 100)
    /// </summary>
    public interface IColor
    {
    }
}
