// Stand-in for FFImageLoading.Forms' CachedImage: an Image that, with FadeAnimationEnabled, fades
// in to its opacity each time it gets a new source.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool FadeAnimationEnabled { get; set; }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Source) && FadeAnimationEnabled && Source != null)
            {
                var opacity = Opacity;
                Opacity = 0;
                this.FadeTo(opacity);
            }
        }
    }
}
