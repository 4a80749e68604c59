/*
 * String constants that name guide UI events; each value equals its constant name.
 */
namespace OnePieceWish.Guide
{
    public static class UIEventName
    {
        public const string BuildCloseActive = "BuildCloseActive";
        public const string BuildEffect = "BuildEffect";
        public const string WheelActive = "WheelActive";
        public const string WheelButtonAnimation = "WheelButtonAnimation";
        public const string WheelGuideAnimation = "WheelGuideAnimation";
    }
}
