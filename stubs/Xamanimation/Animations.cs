// Stand-in for Xamanimation's animations: each animates its Target with Xamarin.Forms' view
// animations over Duration milliseconds; a StoryBoard runs its animations one after another.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamanimation
{
    public abstract class AnimationBase
    {
        public VisualElement Target { get; set; }

        public uint Duration { get; set; }

        public abstract Task Begin();
    }

    [ContentProperty(nameof(Animations))]
    public class StoryBoard : AnimationBase
    {
        public IList<AnimationBase> Animations { get; } = new List<AnimationBase>();

        public override async Task Begin()
        {
            foreach (var animation in Animations)
                await animation.Begin();
        }
    }

    public class FadeToAnimation : AnimationBase
    {
        public double Opacity { get; set; }

        public override Task Begin() => Target.FadeTo(Opacity, Duration);
    }

    public class FadeInAnimation : AnimationBase
    {
        public override Task Begin() => Target.FadeTo(1, Duration);
    }

    // Swings the target in about its vertical axis, from edge-on to facing the viewer.
    public class TurnstileInAnimation : AnimationBase
    {
        public override Task Begin()
        {
            Target.RotationY = 90;
            return Target.RotateYTo(0, Duration);
        }
    }

    // Starts an animation (or storyboard) from a trigger, e.g. an EventTrigger.
    public class BeginAnimation : TriggerAction<VisualElement>
    {
        public AnimationBase Animation { get; set; }

        protected override async void Invoke(VisualElement sender) => await Animation.Begin();
    }
}
