// Stand-in for Rg.Plugins.Popup's PopupNavigation: the stack of open popups. A pushed popup takes
// the application as its parent (so it finds the app's resources) and appears; a popped one
// disappears.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        // Bottom first; the last is the popup on top.
        public IReadOnlyList<PopupPage> PopupStack => stack;

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            page.Parent = Application.Current;
            stack.Add(page);
            page.SendAppearing();
            if (animate && page.Animation != null)
                await page.Animation.Appearing(page);
        }

        public async Task PopAsync(bool animate = true)
        {
            if (stack.Count == 0)
                throw new InvalidOperationException("No popup to pop.");
            var page = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            if (animate && page.Animation != null)
                await page.Animation.Disappearing(page);
            page.SendDisappearing();
            page.Parent = null;
        }
    }
}
