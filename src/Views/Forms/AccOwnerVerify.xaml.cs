/*
 * Lets a user verify ownership of an account. The constructor fetches the account codes tied to
 * the given id and fills the picker. The picker's selection is kept in CID, and the verify button
 * sends the entered details and that code to the same web method, then shows the reply in a popup.
 * ID and CID are static, so every instance of the page shares them and sees the last values set.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WaterApp.Helpers.Webs;
using WaterApp.Helpers.Others;
using Xamarin.Forms;

namespace WaterApp.Views.Forms
{
    public partial class AccOwnerVerify : ContentPage
    {
        public ObservableCollection<string> Items { get; set; }

        public static string CID { get; set; }
        public static string ID { get; set; }

        public AccOwnerVerify(string id)
        {
            InitializeComponent();
            ID = id;
            string Json = "{\r\n    \"postID\":\"GetAccCID\",\r\n    \"phoneNum\":\"\",\r\n    \"passWord\":\"\",\r\n    \"ID\":\"" + ID + "\"\r\n}";
            string strResult = WebMethods.getAccCID(Json);
            List<string> cids = new List<string>();
            // The reply is a comma-separated list: "A1,B2" gives two picker entries, and an empty
            // reply gives one empty entry.
            for (int i = 0; i < strResult.Split(',').Length; i++)
            {
                cids.Add(strResult.Split(',')[i]);
            }
            CIDpicker.ItemsSource = cids;
        }

        private void CIDpicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            CID = CIDpicker.SelectedItem.ToString();
        }

        private async void btnVerify_Clicked(object sender, EventArgs e)
        {
            // Any field left empty or no account picked stops here with a prompt, and nothing is
            // sent.
            if (string.IsNullOrEmpty(Name.Text) || string.IsNullOrEmpty(Phone.Text) || string.IsNullOrEmpty(Address.Text) || string.IsNullOrEmpty(IDcard.Text) || CIDpicker.SelectedItem == null)
            {
                SimpleDialogNoTitle warning = new SimpleDialogNoTitle("请完善资料！", "");
                await PopupNavigation.Instance.PushAsync(warning);
                return;
            }
            // Fields are joined with semicolons in a fixed order (name;phone;address;ID
            // card;code), and the whole string travels in the phoneNum field.
            string cus = Name.Text.ToString() + ";" + Phone.Text.ToString() + ";" + Address.Text.ToString() + ";" + IDcard.Text.ToString() + ";" + CID;
            string Json = "{\r\n    \"postID\":\"GetAccCIDVerify\",\r\n    \"phoneNum\":\"" + OtherMethods.JsonEscape(cus) + "\",\r\n    \"passWord\":\"\",\r\n    \"ID\":\"" + ID + "\"\r\n}";
            string strResult = WebMethods.getAccCID(Json);
            SimpleDialogNoTitle dialog = new SimpleDialogNoTitle(strResult, "");
            await PopupNavigation.Instance.PushAsync(dialog);
        }
    }
}
