using Xamarin.Forms;

namespace WaterApp
{
    /// <summary>
    /// The label of a validation message; its look comes from the style it is given.
    /// </summary>
    public class RoundedLabel : Label
    {
    }
}
