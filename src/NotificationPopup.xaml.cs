/*
 * A popup page that shows a bindable text message and closes itself through the popup plugin's
 * navigation service when its close handler fires.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UXDivers.Grial;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;

namespace WaterApp {
    public partial class NotificationPopup : global::Rg.Plugins.Popup.Pages.PopupPage {
        /// <summary>
        /// Defaults to an empty string and binds one-way, so a bound source updates Message but the
        /// popup never writes back.
        /// </summary>
        public static readonly global::Xamarin.Forms.BindableProperty MessageProperty = global::Xamarin.Forms.BindableProperty.Create(propertyName: "Message", returnType: typeof(string), declaringType: typeof(NotificationPopup), defaultValue: string.Empty, defaultBindingMode: global::Xamarin.Forms.BindingMode.OneWay);
        public string Message {
            get {
                return ((string)(base.GetValue(NotificationPopup.MessageProperty)));
            }
            set {
                base.SetValue(NotificationPopup.MessageProperty, value);
            }
        }
        
        /// <summary>
        /// Loads the page's XAML markup.
        /// </summary>
        public NotificationPopup() {
            this.InitializeComponent();
        }
        
        private void OnClose(object sender, EventArgs e) {
            // Removes whichever popup is topmost on the plugin's stack, with animation.
            global::Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(animate: true);
        }
    }
}
