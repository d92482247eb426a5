// Stand-in for Spine's SkeletonGraphic UI component (Spine runtime, not available here): keeps the animation last set.
namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.MonoBehaviour
    {
        public string CurrentAnimation;
        public bool Loop;

        public void SetAnimation(string animationName, bool loop)
        {
            CurrentAnimation = animationName;
            Loop = loop;
        }
    }
}
