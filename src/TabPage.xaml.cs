using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using WaterApp.Helpers.Webs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabPage : TabbedPage
    {
        public ObservableCollection<string> Items { get; set; }
        /// <summary>
        /// These are static, so they are shared by every TabPage, and each new page overwrites the
        /// ID and account list.
        /// </summary>
        public static string ID { get; set; }
        public static string CID { get; set; }
        public static List<string> list { get; set; }
        public TabPage(string id)
        {
            InitializeComponent();
            ID = id;
            // CID stays empty until an account is picked, and every query button checks for the
            // empty value to show the "select an account" prompt.
            CID = "";
            string numberJson = @"{
    ""postID"":""GetAccCID"",
    ""phoneNum"":"""",
    ""passWord"":"""",
    ""ID"":""" + JsonEscape(ID) + @"""
}";
            list = new List<string>();
            string Numbers = WebMethods.getAccCID(numberJson);
            // An empty reply means no accounts are linked, and the picker is then left without an
            // ItemsSource.
            if (Numbers != "")
            {
                // Replies end with one trailing separator that must be dropped before splitting;
                // otherwise the last entry would be empty. For example, "A1,B2," gives the two
                // items "A1" and "B2".
                Numbers = Numbers.Substring(0, Numbers.Length - 1);
                for (int i = 0; i < Numbers.Split(',').Length; i++)
                {
                    list.Add(Numbers.Split(',')[i]);
                }
                pickerCID.ItemsSource = list;
            }
        }
        private async void btnBinding_Clicked(object sender, EventArgs e)
        {
            string result = await DisplayPromptAsync("请输入编号","");
            // The prompt returns null when cancelled, and nothing is sent in that case.
            if (result != null)
            {
                string bindJson = @"{
    ""postID"":""BindAccCID"",
    ""phoneNum"":""" + JsonEscape(result) + @""",
    ""passWord"":"""",
    ""ID"":""" + JsonEscape(ID) + @"""
}";
                string bool_result = WebMethods.bindAccCID(bindJson);
                // Success is recognised only by the "编号:" marker in the reply text; any other
                // reply, including an empty one, shows the failure alert.
                if(bool_result.Contains("编号:"))
                {
                    // The new account number is taken as the last six characters of the reply, so
                    // this relies on the reply ending with a six-character number after the "编号:"
                    // marker.
                    list.Add(bool_result.Substring(bool_result.Length-6,6));
                    pickerCID.ItemsSource = list;
                }
                else
                {
                    await DisplayAlert("", "绑定失败", "确定");
                }
            }
        }

        void pickerCID_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            string[] tempString = new string[0];
            // A new collection is assigned on each call, so the list view is replaced rather than
            // appended to.
            Items = new ObservableCollection<string>();
            // Picking an account sets the CID used by all later queries.
            CID = pickerCID.SelectedItem.ToString().Trim();
            string getInfoJson = @"{
    ""postID"":""GetAccCIDDetail"",
    ""phoneNum"":""" + JsonEscape(CID) + @""",
    ""passWord"":"""",
    ""ID"":""" + JsonEscape(ID) + @"""
}";
            string resullt2 = WebMethods.getAccCID(getInfoJson);
            if (resullt2 == "")
            {
                Items.Add("您目前没有绑定户号");
            }
            else
            {
                // The detail reply loses two trailing characters in total, one here and one on the
                // next line, before being split on ';' rather than ','.
                resullt2 = resullt2.Substring(0, resullt2.Length - 1);
                tempString = resullt2.Substring(0, resullt2.Length - 1).Split(';');
                for (var i = 0; i < tempString.Length; i++)
                {
                    Items.Add(tempString[i]);
                }
            }
            listCustomerInfo.ItemsSource = Items;
        }

        private async void btnArreage_Clicked(object sender, System.EventArgs e)
        {
            if (CID == "")
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请选择户号", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                return;
            }
            string[] tempString = new string[0];
            Items = new ObservableCollection<string>();
            string getInfoJson2 = @"{
    ""postID"":""GetArreage"",
    ""phoneNum"":""" + JsonEscape(CID) + @""",
    ""passWord"":"""",
    ""ID"":""" + JsonEscape(ID) + @"""
}";
            string Arreage = WebMethods.getArrearage(getInfoJson2);
            if (Arreage == "")
            {
                Items.Add("您目前没有欠费");
            }
            else
            {
                // Outstanding charges are comma-separated, with one trailing separator dropped
                // before the split.
                tempString = Arreage.Substring(0, Arreage.Length - 1).Split(',');
                for (var i = 0; i < tempString.Length; i++)
                {
                    Items.Add(tempString[i]);
                }
            }
            listCustomerArreage.ItemsSource = Items;
        }

        private async void btnBillHistory_Clicked(object sender, EventArgs e)
        {
            if (CID == "")
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请选择户号", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                return;
            }
            Items = new ObservableCollection<string>();
            string billHistoryJson = @"{
    ""postID"":""GetBillHistory"",
    ""phoneNum"":"" " + dpBillHistoryStart.Date.ToString("yyyy-MM") + @""",
    ""passWord"":""" + dpBillHistoryEnd.Date.ToString("yyyy-MM") + @""",
    ""ID"":""" + JsonEscape(CID) + @"""
}";
            string BillHistory = WebMethods.getAccHistory(billHistoryJson);

            if (BillHistory == "")
            {
                Items.Add("目前没有查到历史记录");
            }
            else
            {
                string[] tempString = new string[0];
                tempString = BillHistory.Substring(0, BillHistory.Length - 1).Split(',');
                for (var i = 0; i < tempString.Length; i++)
                {
                    Items.Add(tempString[i]);
                }
            }
            listCustomerBill.ItemsSource = Items;
        }

        private async void btnReadingHistory_Clicked(object sender, System.EventArgs e)
        {
            if (CID == "")
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请选择户号", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                return;
            }
            if (pickerCID.SelectedItem == null)
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请选择户号", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
            }
            Items = new ObservableCollection<string>();
            string ReadingHistoryJson = @"{
    ""postID"":""GetReadingHistory"",
    ""phoneNum"":"" " + dpReadingHistoryStart.Date.ToString("yyyy-MM") + @""",
    ""passWord"":""" + dpReadingHistoryEnd.Date.ToString("yyyy-MM") + @""",
    ""ID"":""" + JsonEscape(CID) + @"""
}";
            string ReadingHistory = WebMethods.getReadingHistory(ReadingHistoryJson);
            if (ReadingHistory == "")
            {
                Items.Add("目前没有查到历史记录");
            }
            else
            {
                string[] tempString = new string[0];
                tempString = ReadingHistory.Substring(0, ReadingHistory.Length - 1).Split(',');
                for (var i = 0; i < tempString.Length; i++)
                {
                    Items.Add(tempString[i]);
                }
            }
            listCustomerReadingHistory.ItemsSource = Items;
        }

        private async void btnBusinessHistory_Clicked(object sender, System.EventArgs e)
        {
            if (CID == "")
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请选择户号", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                return;
            }
            activityIndicator.IsVisible = true;
            activityIndicator.Start();
        }

        private static string JsonEscape(string value)
        {
            var sb = new StringBuilder();
            foreach (char c in value ?? "")
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
