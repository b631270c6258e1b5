/*
 * A popup page shows the title and content given to its constructor as change-notifying properties
 * bound to the page itself, and closes itself when its close handler fires.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;

namespace WaterApp
{
    public partial class SimpleDialogNoTitleInverse : PopupPage
    {
        private string _content;
        private string _title;
        public string popupContent
        {
            get { return _content; }
            set
            {
                _content = value;
                OnPropertyChanged("popupContent");
            }
        }
        public string popupTitle
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("popupTitle");
            }
        }

        public SimpleDialogNoTitleInverse(string title, string content)
        {
            InitializeComponent();
            // The page is its own binding context, so bindings resolve popupTitle and popupContent
            // against these properties.
            BindingContext = this;
            popupContent = content;
            popupTitle = title;
        }
        void OnClose(object sender, EventArgs e)
        {
            // Pops the topmost popup with animation, without awaiting the returned task.
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
