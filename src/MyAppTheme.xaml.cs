/*
 * A resource dictionary whose entries are declared in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAppTheme : ResourceDictionary
    {
        public MyAppTheme()
        {
            // Loads the XAML-declared resources into this dictionary; without this call it stays
            // empty.
            InitializeComponent();
        }
    }
}
