/*
 * Holds the bindable content of one walkthrough step: background image, header, text and button
 * text. It also holds three events that the walkthrough page raises through the internal On
 * methods: once when the step is added to Steps, each time it is shown, and when it is left for
 * the next step.
 */
using System;
using Xamarin.Forms;

namespace WaterApp
{
    /// <summary>
    /// One step of a walkthrough; WalkthroughBasePage raises its events as it adds, shows and leaves the step.
    /// </summary>
    public class WalkthroughBaseStepItemTemplate : ContentView
    {
        public static readonly BindableProperty StepBackgroundImageProperty = BindableProperty.Create(nameof(StepBackgroundImage), typeof(ImageSource), typeof(WalkthroughBaseStepItemTemplate));
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(string), typeof(WalkthroughBaseStepItemTemplate));
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(WalkthroughBaseStepItemTemplate));
        public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(WalkthroughBaseStepItemTemplate));

        public ImageSource StepBackgroundImage
        {
            get { return (ImageSource)GetValue(StepBackgroundImageProperty); }
            set { SetValue(StepBackgroundImageProperty, value); }
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        public event EventHandler ItemInitialized;
        public event EventHandler ItemAppearing;
        /// <summary>
        /// Raised only by MoveNext before the following step is shown. Closing after the last step,
        /// or through Close, does not raise it for the step on screen.
        /// </summary>
        public event EventHandler ItemDisappearing;

        /// <summary>
        /// Internal, so only code in this assembly can raise these events. Each call does nothing
        /// when no handler is attached.
        /// </summary>
        internal void OnItemInitialized() => ItemInitialized?.Invoke(this, EventArgs.Empty);
        internal void OnItemAppearing() => ItemAppearing?.Invoke(this, EventArgs.Empty);
        internal void OnItemDisappearing() => ItemDisappearing?.Invoke(this, EventArgs.Empty);
    }
}
