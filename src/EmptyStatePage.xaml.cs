/*
 * Lets the user pick an account number, view its details and choose a payment amount before
 * opening the purchase page. The constructor requests a comma-separated list of account numbers
 * for the given ID and loads it into the picker. Choosing an account stores it in static CID and
 * shows that account's name, number and balance. Preset buttons fill the amount box, and the
 * purchase handler checks that an account is selected and the amount is valid before it navigates.
 */
using System;
using System.Collections.ObjectModel;
using WaterApp.Helpers.Webs;
using WaterApp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmptyStatePage : ContentPage
	{
		/// <summary>
		/// ID and CID are static, so every instance shares them and they keep their last values
		/// after the page closes.
		/// </summary>
		public static string ID { get; set; }
		public static string CID { get; set; }
		public ObservableCollection<string>Items { get; set; }

		public EmptyStatePage(string id)
		{
			InitializeComponent();
			ID = id;
			string result = WebMethods.getAccCID(@"{
    ""postID"":""GetAccCID"",
    ""phoneNum"":"""",
    ""passWord"":"""",
    ""ID"":""" + ID + @"""
}");
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            // Each comma-separated field becomes one picker entry; for example, "A1,B2" gives two
            // entries.
            for (int i = 0; i < result.Split(new char[] { ',' }).Length; i++)
            {
				names.Add(result.Split(new char[] { ',' })[i]);
			}
			pickerCID.ItemsSource = names;
		}
		async void btnPurchase_Clicked(System.Object sender, System.EventArgs e)
		{
			if (pickerCID.SelectedItem == null)
			{
				var dialog = new SimpleDialogNoTitle("请选择户号","");
				await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog);
				return;
			}
			// Rejects empty, non-integer, zero and negative input, so "0", "-5", "12.5" or a value
			// beyond int range never reach payment.
			if (customPay.Text == null || customPay.Text == "" || !int.TryParse(customPay.Text, out int amount) || amount <= 0)
			{
				var dialog = new SimpleDialogNoTitle("请输入正确的金额", "");
				await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog);
				return;
			}
			// The selected account is not passed here; it is held in static CID.
			await Navigation.PushAsync(new WaterApp.Views.Forms.PurchasePage(ID, customPay.Text.ToString().Trim()));
		}

		void pickerCID_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			string selectedCID = pickerCID.SelectedItem.ToString();
			CID = selectedCID;
			// The reply is read as name, number and balance; for example, "X,1001,35.5" shows X,
			// 1001 and 35.5.
			string[] result = WebMethods.getPayDetail(@"{
    ""postID"":""GetPayDetail"",
    ""phoneNum"":"""",
    ""passWord"":"""",
    ""ID"":""" + selectedCID + @"""
}").Split(new char[] { ',' });
			lbName.Text = "用户名称：" + result[0];
			lbCID.Text = "用户编号：" + result[1];
			lbBalance.Text = "余额：" + result[2];
		}

		void pay20_Clicked(System.Object sender, System.EventArgs e)
		{
			// Preset buttons only overwrite the amount text, which the purchase handler validates
			// again.
			customPay.Text = "20";
		}

		void pay50_Clicked(System.Object sender, System.EventArgs e)
		{
			customPay.Text = "50";
		}

		void pay100_Clicked(System.Object sender, System.EventArgs e)
		{
			customPay.Text = "100";
		}

		void pay200_Clicked(System.Object sender, System.EventArgs e)
		{
			customPay.Text = "200";
		}
	}
}
