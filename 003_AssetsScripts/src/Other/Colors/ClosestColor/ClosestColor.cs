/*
 * Eleven named colour buckets, numbered 0 to 10 in declaration order.
 */
namespace Assets.Scripts.Other.Colors.ClosestColor
{
    public enum ClosestColor
    {
        WHITE, BLACK, GREY, RED, BLUE, GREEN, ORANGE, YELLOW, CYAN, PURBLE, PINK,
    }
}
