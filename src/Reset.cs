using System.Threading.Tasks;
using Xamanimation;

namespace WaterApp
{
    /// <summary>
    /// Puts its Target's opacity back at once, so that the step's fade-in starts from it.
    /// </summary>
    public class Reset : AnimationBase
    {
        public double Opacity { get; set; }

        public override Task Begin()
        {
            Target.Opacity = Opacity;
            return Task.CompletedTask;
        }
    }
}
