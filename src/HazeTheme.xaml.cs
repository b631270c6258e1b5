/*
 * Resource dictionary whose entries are defined in its paired XAML.
 */
using Xamarin.Forms;

namespace WaterApp
{
    public partial class HazeTheme : ResourceDictionary
    {
        public HazeTheme()
        {
            // Loads the XAML-declared resources into this dictionary.
            InitializeComponent();
        }
    }
}
