/*
 * Lets the user pick one of the account numbers linked to an ID and request that it be unbound.
 * The constructor fetches a comma-separated list of account numbers from the server and fills the
 * picker with them. Choosing an item stores it in the static CID, which the button handler then
 * sends. Each outcome is reported in a popup.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Services;
using WaterApp.Helpers.Webs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp.Views.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisbindPage : ContentPage
    {
        /// <summary>
        /// Static, so every instance of the page shares the same value; the constructor overwrites
        /// it.
        /// </summary>
        public static string ID { get; set; }
        public static string CID { get; set; }
        public DisbindPage (string id)
		{
			InitializeComponent();
            ID = id;
            // The JSON body is built by concatenation, with only ID filled in, and the reply is
            // treated as a comma-separated list.
            string CIDList = WebMethods.getAccCID("{\r\n    \"postID\":\"GetAccCID\",\r\n    \"phoneNum\":\"\",\r\n    \"passWord\":\"\",\r\n    \"ID\":\"" + ID + "\"\r\n}");
            List<string> test = new List<string>();
            // For example, a reply of "A,B" yields two picker items, "A" and "B".
            for (int i = 0; i < CIDList.Split(',').Length; i++)
            {
                test.Add(CIDList.Split(',')[i]);
            }
            pickerCID.ItemsSource = test;
        }

        void pickerCID_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            CID = pickerCID.SelectedItem.ToString();
        }

        async void btnDisbind_Clicked(System.Object sender, System.EventArgs e)
        {
            if(pickerCID.SelectedItem == null)
            {
                SimpleDialogNoTitle first = new SimpleDialogNoTitle("请选择需解绑的户号！", "");
                await PopupNavigation.Instance.PushAsync(first, true);
                return;
            }
            //提交解绑
            string btnText = WebMethods.bindAccCID("{\r\n    \"postID\":\"DisbindAccCID\",\r\n    \"phoneNum\":\"" + CID + "\",\r\n    \"passWord\":\"\",\r\n    \"ID\":\"" + ID + "\"\r\n}");
            // Only an exact match with this reply text counts as success; any other reply shows
            // the failure popup.
            if(btnText == "已解绑")
            {
                SimpleDialogNoTitle second = new SimpleDialogNoTitle("解绑成功", "");
                await PopupNavigation.Instance.PushAsync(second, true);                
            }
            else
            {
                SimpleDialogNoTitle third = new SimpleDialogNoTitle("解绑失败", "");
                await PopupNavigation.Instance.PushAsync(third, true);
            }
        }
    }
}
