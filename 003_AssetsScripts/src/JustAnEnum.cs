/// <summary>
/// Each colour takes its own bit value, so All sets every bit and AnythingButYellow clears only
/// Yellow's bit.
/// </summary>
public enum JustAnEnum
{
    None = 0,
    Red = 1,
    Blue = 2,
    Orange = 4,
    Yellow = 8,
    All = ~0,
    RedOrBlue = Red | Blue,
    AnythingButYellow = ~Yellow,
}
