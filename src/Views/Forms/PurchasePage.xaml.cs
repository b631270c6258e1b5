/*
 * Shows the amount due and two payment checkboxes that clear each other when one is checked. The
 * purchase button then opens a popup dialog for whichever box is checked, or one asking the user
 * to choose. ID is stored but not read here.
 */
using Rg.Plugins.Popup.Services;
using System;
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp.Views.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchasePage : ContentPage
    {
        public string ID { get; set; }

        public PurchasePage(string id, string money)
        {
            InitializeComponent();
            ID = id;
            // The passed string is shown as is, with the yuan sign appended: "12.5" becomes
            // "12.5￥".
            lbMoney.Text = money + "￥";
        }

        private async void btnPurchase_Clicked(object sender, EventArgs e)
        {
            // cbAliPay is tested first, so its dialog wins if both boxes were somehow checked.
            if (cbAliPay.IsChecked)
            {
                SimpleDialogNoTitle d = new SimpleDialogNoTitle("支付宝支付", "");
                await PopupNavigation.Instance.PushAsync(d);
            }

            else if (cbWePay.IsChecked)
            {
                SimpleDialogNoTitle d = new SimpleDialogNoTitle("微信支付", "");
                await PopupNavigation.Instance.PushAsync(d);
            }
            else
            {
                SimpleDialogNoTitle d = new SimpleDialogNoTitle("请选择支付方式", "");
                await PopupNavigation.Instance.PushAsync(d);
            }
        }

        /// <summary>
        /// Unchecking does nothing, so both boxes can end up cleared.
        /// </summary>
        private void cbAliPay_IsCheckedChanged(object sender, IsCheckedChangedEventArgs e)
        {
            if (cbAliPay.IsChecked)
            {
                // Clearing the other box raises its own handler, which does nothing because that
                // box is now unchecked.
                cbWePay.IsChecked = false;
            }
        }

        private void cbWePay_IsCheckedChanged(object sender, IsCheckedChangedEventArgs e)
        {
            if (cbWePay.IsChecked)
            {
                cbAliPay.IsChecked = false;
            }
        }
    }
}
