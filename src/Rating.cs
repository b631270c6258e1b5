/*
 * A label that shows a rating as text stars. Max and Value share one change callback, which
 * rewrites Text whenever either of them changes.
 */
using Xamarin.Forms;

namespace WaterApp
{
    /// <summary>
    /// A star rating: Value of Max stars, as full and empty stars.
    /// </summary>
    public class Rating : Label
    {
        public static readonly BindableProperty MaxProperty = BindableProperty.Create(nameof(Max), typeof(double), typeof(Rating), 5.0, propertyChanged: Update);
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(Rating), 0.0, propertyChanged: Update);

        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// This runs only on a change, so while both keep their defaults Text is not set by this
        /// class.
        /// </summary>
        static void Update(BindableObject bindable, object oldValue, object newValue)
        {
            var rating = (Rating)bindable;
            // Value is capped at Max and then truncated. Value 3.7 with Max 5 gives 3 full and 2
            // empty stars, shown as ★★★☆☆.
            var full = (int)System.Math.Min(rating.Value, rating.Max);
            rating.Text = new string('★', full) + new string('☆', (int)rating.Max - full);
        }
    }
}
