/*
 * Builds the app's first page and the shared look of its checkbox control. The constructor loads
 * the XAML resources, then adds a code-built control template to the checkbox's implicit style,
 * and then picks the main page from the saved login values in Application.Current.Properties.
 * GetMainPage reads the "IsLoggedIn" and "UserDetail" entries and returns either the flyout root
 * or a login page in a navigation page. LoadDataTemplate builds the template as a two-column grid:
 * two stacked indicator layers go on the left, and the control's own content goes on the right.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using WaterApp.Resx;


namespace WaterApp
{
    public partial class App : Application
    {
        public App()
        {
            // This must run first, because it fills Resources from App.xaml. The style lookup on
            // the next line depends on that entry already being there.
            InitializeComponent();
            // The checkbox look joins App.xaml's implicit Checkbox style.
            ((Style)Resources[typeof(UXDivers.Grial.Checkbox).FullName]).Setters.Add(new Setter { Property = TemplatedView.ControlTemplateProperty, Value = LoadDataTemplate() });
            Resources["DefaultStringResources"] = new AppResources();
            // GetMainPage reads Application.Current, so it is called only after the base
            // Application is set up.
            MainPage = GetMainPage();
        }
        public static Page GetMainPage()
        {
            bool isLoggedIn;
            // A missing key counts as logged out. Convert.ToBoolean accepts a stored bool or a
            // "True"/"False" string.
            if (Application.Current.Properties.ContainsKey("IsLoggedIn"))
                isLoggedIn = Convert.ToBoolean(Application.Current.Properties["IsLoggedIn"]);
            else
                isLoggedIn = false;

            if (!isLoggedIn)
            {
                // Even when the flag is false, a saved non-empty UserDetail still opens the flyout
                // root. The login page is shown only when either key is absent or UserDetail is an
                // empty string.
                if (Application.Current.Properties.ContainsKey("IsLoggedIn") && Application.Current.Properties.ContainsKey("UserDetail") && Application.Current.Properties["UserDetail"].ToString() != "")
                {
                    return new RootFlyoutPage(Application.Current.Properties["UserDetail"].ToString());
                }
                else
                {
                    return new NavigationPage(new LoginPage());
                }

            }
            else
            {
                // This branch reads UserDetail with no ContainsKey check. It relies on that entry
                // having been saved together with the flag.
                return new RootFlyoutPage(Application.Current.Properties["UserDetail"].ToString());
            }
        }
        private global::Xamarin.Forms.ControlTemplate LoadDataTemplate()
        {
            global::Xamarin.Forms.ControlTemplate controlTemplate;
            // The factory runs once for each control that applies the template. Each control
            // therefore gets its own grid, frames and name scope, and no elements are shared
            // between instances.
            controlTemplate = new global::Xamarin.Forms.ControlTemplate(() =>
            {
                var rootGrid = new global::Xamarin.Forms.Grid();
                var nameScope = new NameScope();
                // The name scope is attached to the root, so the "Unchecked" and "Checked" names
                // below can be found from this template instance.
                NameScope.SetNameScope(rootGrid, nameScope);

                var uncheckedGrid = new global::Xamarin.Forms.Grid();
                ((INameScope)nameScope).RegisterName("Unchecked", uncheckedGrid);
                if (uncheckedGrid.StyleId == null)
                    uncheckedGrid.StyleId = "Unchecked";

                var checkedGrid = new global::Xamarin.Forms.Grid();
                ((INameScope)nameScope).RegisterName("Checked", checkedGrid);
                if (checkedGrid.StyleId == null)
                    checkedGrid.StyleId = "Checked";

                rootGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = GridLength.Auto });
                // Column 0 sizes to the 26-unit indicator and column 1 sizes to the content. Both
                // widths are Auto, so the control takes only the width it needs.
                rootGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = GridLength.Auto });

                Grid.SetColumn(uncheckedGrid, 0);
                var uncheckedFrame = new global::Xamarin.Forms.Frame();
                uncheckedFrame.SetValue(Frame.PaddingProperty, new global::Xamarin.Forms.Thickness(0));

                // A corner radius of 13 is half of the 26-unit width and height, so the frame
                // draws as a circle.
                uncheckedFrame.SetValue(Frame.CornerRadiusProperty, (float)13F);

                uncheckedFrame.SetValue(Frame.WidthRequestProperty, (double)26);

                uncheckedFrame.SetValue(Frame.HeightRequestProperty, (double)26);

                uncheckedFrame.SetValue(Frame.VerticalOptionsProperty, LayoutOptions.Center);

                uncheckedFrame.SetValue(Frame.HorizontalOptionsProperty, LayoutOptions.Center);
                uncheckedFrame.SetValue(Frame.HasShadowProperty, false);

                // The TemplateBindings read the named properties from the control that uses this
                // template, so colours can be set for each checkbox.
                uncheckedFrame.SetBinding(Frame.BackgroundColorProperty, new TemplateBinding("UncheckedBackgroundColor"));

                uncheckedFrame.SetBinding(Frame.BorderColorProperty, new TemplateBinding("UncheckedBorderColor"));
                uncheckedGrid.Children.Add(uncheckedFrame);
                rootGrid.Children.Add(uncheckedGrid);

                // The checked grid also sits in column 0, so it is drawn on top of the unchecked
                // grid in the same cell.
                Grid.SetColumn(checkedGrid, 0);
                var checkedFrame = new global::Xamarin.Forms.Frame();
                checkedFrame.SetValue(Frame.PaddingProperty, new global::Xamarin.Forms.Thickness(0));

                checkedFrame.SetValue(Frame.CornerRadiusProperty, (float)13F);

                checkedFrame.SetValue(Frame.WidthRequestProperty, (double)26);

                checkedFrame.SetValue(Frame.HeightRequestProperty, (double)26);

                checkedFrame.SetValue(Frame.VerticalOptionsProperty, LayoutOptions.Center);

                checkedFrame.SetValue(Frame.HorizontalOptionsProperty, LayoutOptions.Center);
                checkedFrame.SetValue(Frame.HasShadowProperty, false);

                checkedFrame.SetValue(Frame.BackgroundColorProperty, Color.Transparent);

                checkedFrame.SetBinding(Frame.BorderColorProperty, new TemplateBinding("CheckedBorderColor"));

                var checkedDot = new global::Xamarin.Forms.Frame();
                // The 20-unit dot plus 3 units of margin on each side fills the 26-unit ring
                // exactly (20 + 3 + 3 = 26). A radius of 10 keeps the dot round.
                checkedDot.SetValue(Frame.MarginProperty, new global::Xamarin.Forms.Thickness(3));

                checkedDot.SetValue(Frame.CornerRadiusProperty, (float)10F);

                checkedDot.SetValue(Frame.WidthRequestProperty, (double)20);

                checkedDot.SetValue(Frame.HeightRequestProperty, (double)20);

                checkedDot.SetValue(Frame.VerticalOptionsProperty, LayoutOptions.Center);

                checkedDot.SetValue(Frame.HorizontalOptionsProperty, LayoutOptions.Center);
                checkedDot.SetValue(Frame.HasShadowProperty, false);

                checkedDot.SetBinding(Frame.BackgroundColorProperty, new TemplateBinding("CheckedBackgroundColor"));

                checkedDot.SetValue(Frame.BorderColorProperty, Color.Transparent);
                checkedFrame.SetValue(Frame.ContentProperty, checkedDot);
                checkedGrid.Children.Add(checkedFrame);

                var iconLabel = new global::Xamarin.Forms.Label();
                // SetDynamicResource makes the label follow any later change to the "FontIconFill"
                // resource.
                iconLabel.SetDynamicResource(VisualElement.StyleProperty, "FontIconFill");
                iconLabel.Text = "\ue93a";
                iconLabel.SetBinding(Label.TextColorProperty, new TemplateBinding("IconColor"));
                iconLabel.SetBinding(Label.FontSizeProperty, new TemplateBinding("IconFontSize"));
                iconLabel.SetValue(Label.HorizontalOptionsProperty, LayoutOptions.Center);
                iconLabel.SetValue(Label.VerticalOptionsProperty, LayoutOptions.Center);
                checkedGrid.Children.Add(iconLabel);
                rootGrid.Children.Add(checkedGrid);

                var contentPresenter = new global::Xamarin.Forms.ContentPresenter();
                // The control's own content goes into column 1, to the right of the indicator.
                contentPresenter.SetValue(Grid.ColumnProperty, 1);
                contentPresenter.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                rootGrid.Children.Add(contentPresenter);
                return rootGrid;
            });
            return controlTemplate;
        }
    }
}
