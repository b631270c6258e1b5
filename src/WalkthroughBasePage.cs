using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace WaterApp
{
    /// <summary>
    /// A walkthrough: the steps given in XAML, shown one at a time; MoveNext goes to the next step and
    /// closes the walkthrough after the last, Close leaves it for the home page.
    /// </summary>
    [ContentProperty(nameof(Steps))]
    public class WalkthroughBasePage : ContentPage
    {
        int _current;

        public WalkthroughBasePage()
        {
            var steps = new ObservableCollection<WalkthroughBaseStepItemTemplate>();
            steps.CollectionChanged += (sender, e) =>
            {
                var step = (WalkthroughBaseStepItemTemplate)e.NewItems[0];
                step.OnItemInitialized();
                if (steps.Count == 1)
                    Show(step);
            };
            Steps = steps;
        }

        public IList<WalkthroughBaseStepItemTemplate> Steps { get; }

        void Show(WalkthroughBaseStepItemTemplate step)
        {
            Content = step;
            step.OnItemAppearing();
        }

        public void MoveNext()
        {
            if (_current == Steps.Count - 1)
            {
                Close();
                return;
            }
            Steps[_current].OnItemDisappearing();
            Show(Steps[++_current]);
        }

        public async void Close()
        {
            // The main menu shows the walkthrough as the root of its page: the home page takes its place.
            if (Navigation.NavigationStack.Count == 1)
                Navigation.InsertPageBefore(new WelcomeStarterPage(), this);
            await Navigation.PopAsync();
        }
    }
}
