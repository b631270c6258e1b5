// Stand-in for UXDivers.Grial's TextMatchValidatorBehavior: IsValid tells whether the entry's text
// equals TextToMatch (e.g. a repeated password); XAML triggers read it.
using Xamarin.Forms;

namespace UXDivers.Grial
{
    public class TextMatchValidatorBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty TextToMatchProperty = BindableProperty.Create(nameof(TextToMatch), typeof(string), typeof(TextMatchValidatorBehavior),
            propertyChanged: (b, o, n) => ((TextMatchValidatorBehavior)b).Validate());
        static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(nameof(IsValid), typeof(bool), typeof(TextMatchValidatorBehavior), true);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        Entry entry;

        public string TextToMatch { get => (string)GetValue(TextToMatchProperty); set => SetValue(TextToMatchProperty, value); }
        public bool IsValid { get => (bool)GetValue(IsValidProperty); private set => SetValue(IsValidPropertyKey, value); }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            entry = bindable;
            entry.TextChanged += OnTextChanged;
            Validate();
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            entry.TextChanged -= OnTextChanged;
            entry = null;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e) => Validate();

        // An empty entry counts as the empty text.
        void Validate()
        {
            if (entry != null)
                IsValid = (entry.Text ?? "") == (TextToMatch ?? "");
        }
    }
}
