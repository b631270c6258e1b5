/*
 * Spins Wrapper around its vertical axis as a busy indicator, one turn per two seconds, until
 * Stop.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    using Animation = Xamarin.Forms.Animation;
    public partial class CustomActivityIndicator : ContentView
    {
        private bool _playing;
        private Animation _animation;

        public CustomActivityIndicator()
        {
            InitializeComponent();
        }

        public void Start()
        {
            _animation = new Animation( d => Wrapper.RotationY = d, 0, 360, Easing.Linear);

            _playing = true;

            // The repeat callback reads _playing after each 2000 ms turn, so looping continues
            // only while it is true.
            _animation.Commit(Wrapper, "Loop", 16, 2000, null, null, () => _playing);
        }

        public void Stop()
        {
            // The current turn still finishes; the loop ends afterwards.
            _playing = false;
            _animation = null;
        }
    }
}
