/*
 * Lists swipe directions, with None at zero as the default value.
 */
namespace Lean
{
    public enum SwipeDirection
    {
        None = 0,
        Left = 1,
        Right = 2,
        Down = 3,
        Up = 4,
    }
}
