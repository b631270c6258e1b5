/*
 * Code-behind for a Xamarin.Forms view whose content is defined in its XAML.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    public partial class ContactDetailItemTemplate : ContentView
    {
        public ContactDetailItemTemplate()
        {
            // Builds the XAML-declared children, and named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
