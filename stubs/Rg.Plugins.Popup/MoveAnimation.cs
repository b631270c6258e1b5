// Stand-in for Rg.Plugins.Popup's MoveAnimation: slides the popup's content in from an edge of the
// page and out to an edge.
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    public class MoveAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }

        internal Task Appearing(PopupPage page)
        {
            if (page.Content == null)
                return Task.CompletedTask;
            page.Content.TranslationY = Offset(PositionIn, page);
            return page.Content.TranslateTo(0, 0);
        }

        internal Task Disappearing(PopupPage page) => page.Content?.TranslateTo(0, Offset(PositionOut, page)) ?? Task.CompletedTask;

        // The page's height is unknown (-1) until it is laid out; then there is nothing to slide.
        static double Offset(MoveAnimationOptions edge, Page page) => (edge == MoveAnimationOptions.Top ? -1 : 1) * Math.Max(page.Height, 0);
    }

    public enum MoveAnimationOptions
    {
        Top,
        Bottom
    }
}
