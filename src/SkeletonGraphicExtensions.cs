public static class SkeletonGraphicExtensions
{
    /// <summary>
    /// Plays the named animation once, or in a loop.
    /// </summary>
    public static void SetStateAnimation(this Spine.Unity.SkeletonGraphic graphic, string animationName, bool loop)
    {
        graphic.SetAnimation(animationName, loop);
    }
}
