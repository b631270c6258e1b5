/*
 * Code-behind for a XAML resource dictionary that fills itself on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    public partial class BlackboardTheme : Xamarin.Forms.ResourceDictionary 
    {
        public BlackboardTheme ()
        {
            // Loads the resources declared in the matching XAML into this dictionary.
            InitializeComponent ();
        }
    }
}
