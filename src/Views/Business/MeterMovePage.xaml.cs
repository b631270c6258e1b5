/*
 * Runs a meter-move application form with a personal mode and a company mode, collects up to three
 * photos, and posts the chosen mode's data to the server. personalBtn_Clicked and
 * companyBtn_Clicked switch which view is visible, and upload_Clicked reads personalView.IsVisible
 * to pick the fields and images to send. Each photo handler stores a MediaFile in its own field
 * and previews it, and upload_Clicked reads those fields later, so photos must be chosen before
 * submitting. The id passed to the constructor is kept in a static property and written into both
 * request bodies.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WaterApp.Helpers.Others;
using Plugin.Media;
using Plugin.Media.Abstractions;
using WaterApp.Helpers.Webs;

namespace WaterApp.Views.Business
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterMovePage : ContentPage
    {
		/// <summary>
		/// Stores id in the static ID and resets the static ifDelete. Because both are static, all
		/// MeterMovePage instances share them, and the id from the most recently constructed page
		/// is the one any page sends.
		/// </summary>
		public MeterMovePage(String id)
		{
            InitializeComponent();
            ID = id;
            ifDelete = false;
        }
        public static string ID { set; get; }
		public static bool ifDelete { set; get; }

		protected override void OnAppearing()
		{
			base.OnAppearing();
        }
		/// <summary>
		/// Makes the personal button look selected and shows the personal form. The visibility set
		/// here is what upload_Clicked checks to choose the personal request.
		/// </summary>
		private void personalBtn_Clicked(object sender, EventArgs e)
		{
            companyBtn.Style = (Style)Application.Current.Resources["BusinessButtonStyle"];
            companyBtn.TextColor = Color.FromHex("#076693");
            companyBtn.BorderColor = Color.FromHex("#1aa6e6");
            personalBtn.Style = (Style)Application.Current.Resources["MainMenuOrModalBackgroundStyle"];
            personalBtn.TextColor = Color.White;
            personalView.IsVisible = true;
            companyView.IsVisible = false;
        }
        /// <summary>
        /// Mirror of personalBtn_Clicked for company mode. The personal button's colour and border
        /// width are set as local values before its Style. In Xamarin.Forms, local values take
        /// precedence over style setters, so these values still show after the style is applied.
        /// </summary>
        private void companyBtn_Clicked(object sender, EventArgs e)
        {
            companyBtn.Style = (Style)Application.Current.Resources["MainMenuOrModalBackgroundStyle"];
            companyBtn.TextColor = Color.White;
            personalBtn.BackgroundColor = Color.White;
            personalBtn.TextColor = Color.FromHex("#076693");
            personalBtn.BorderColor = Color.FromHex("#1aa6e6");
            personalBtn.BorderWidth = 1;
            personalBtn.Style = (Style)Application.Current.Resources["BusinessButtonStyle"];
            personalView.IsVisible = false;
            companyView.IsVisible = true;
        }
        async void upload1_Clicked(object sender, System.EventArgs e)
        {
            // The sheet returns the text of the tapped button. A null result, as on dismissal, is
            // handled like cancel.
            var Input = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (Input == "取消" || Input == null)
            {
                return;
            }
            else if(Input == "相册选择")
            {
                
                // The album branch keeps the picked photo in mediaFile1, as the camera branch does.
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
                // A null photo means the picker closed without a choice, so the earlier mediaFile1
                // and its preview stay as they were.
                if (photo == null)
                {
                    return;
                }
                // The picked FileResult is wrapped as a MediaFile, so both branches leave the same
                // type in mediaFile1 for upload_Clicked.
                mediaFile1 = await OtherMethods.GetPhotoAsMediaFile(photo);
                // ImageSource runs the lambda when it needs data. The lambda reads the field at
                // that moment, so the preview uses whichever file is stored then.
                upload1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());
            }
			else
			{
                // A photo is taken only when both checks pass, including IsTakePhotoSupported.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                var Camera = CrossMedia.Current;
                // SaveToAlbum also keeps a copy of the shot in the device gallery.
                var mediaOptins = new StoreVideoOptions()
                {
                    SaveToAlbum = true,
                    Quality=VideoQuality.Medium//质量

                };
                var file = await Camera.TakePhotoAsync(mediaOptins);
                // Null means the camera closed without a shot, so the earlier photo stays.
                if (file == null)
                {
                    return;
                }
				mediaFile1= file;
                upload1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());


            }
        }
        /// <summary>
        /// Same flow as upload1_Clicked, but for mediaFile2 and the upload2 preview. The personal
        /// request needs both mediaFile1 and mediaFile2.
        /// </summary>
        async void upload2_Clicked(object sender, System.EventArgs e)
        {
            var Input = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (Input == "取消" || Input == null)
            {
                return;
            }
            else if (Input == "相册选择")
            {

                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
                if (photo == null)
                {
                    return;
                }
                mediaFile2 = await OtherMethods.GetPhotoAsMediaFile(photo);
                upload2.Source = ImageSource.FromStream(() => mediaFile2.GetStream());
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                var Camera = CrossMedia.Current;
                var mediaOptins = new StoreVideoOptions()
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium//质量

                };
                var file = await Camera.TakePhotoAsync(mediaOptins);
                if (file == null)
                {
                    return;
                }
                mediaFile2 = file;
                upload2.Source = ImageSource.FromStream(() => mediaFile2.GetStream());


            }
        }
        /// <summary>
        /// Same flow again for mediaFile3 and upload3. This is the only image the company request
        /// sends.
        /// </summary>
        async void upload3_Clicked(object sender, System.EventArgs e)
        {
            var Input = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (Input == "取消" || Input == null)
            {
                return;
            }
            else if (Input == "相册选择")
            {

                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
                if (photo == null)
                {
                    return;
                }
                mediaFile3 = await OtherMethods.GetPhotoAsMediaFile(photo);
                upload3.Source = ImageSource.FromStream(() => mediaFile3.GetStream());
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                var Camera = CrossMedia.Current;
                var mediaOptins = new StoreVideoOptions()
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium//质量

                };
                var file = await Camera.TakePhotoAsync(mediaOptins);
                if (file == null)
                {
                    return;
                }
                mediaFile3 = file;
                upload3.Source = ImageSource.FromStream(() => mediaFile3.GetStream());


            }
        }

        /// <summary>
        /// Checks in a fixed order: first the text fields of the visible view, then the images for
        /// the chosen mode, then it builds the body and shows the server's reply in a popup. Every
        /// failed check shows a popup and returns before uploadMethod is called, so nothing is
        /// sent.
        /// </summary>
        async void upload_Clicked(object sender, EventArgs e)
        {
            // isCompany is sent as the text "true" or "false" rather than a JSON boolean, because
            // it sits inside quotes in the body.
            string isCompany = "false";
            if (personalView.IsVisible == true )
            {
                // Fields are checked for null or empty text, so untouched and cleared fields are
                // both caught.
                if (string.IsNullOrEmpty(personalName.Text) || string.IsNullOrEmpty(personalPhone.Text) || string.IsNullOrEmpty(personalAddress.Text)  || string.IsNullOrEmpty(personalCID.Text)  )
                {
                    SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请完善资料！", "");
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog);
                    return;
                }
            }
            if (companyView.IsVisible == true)
            {
                if (string.IsNullOrEmpty(companyApplyName.Text) || string.IsNullOrEmpty(companyName.Text) || string.IsNullOrEmpty(companyTaxNum.Text)  || string.IsNullOrEmpty(companyPhone.Text) || string.IsNullOrEmpty(companyAddress.Text) || string.IsNullOrEmpty(companyCID.Text) )
                {
                    SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请完善资料！", "");
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog);
                    return;
                }
            }

            // The branch is chosen by personalView alone. Whenever it is hidden, the company body
            // is built.
            if (personalView.IsVisible == true)
			{
                isCompany = "false";
                // These checks look only at mediaFile1 and mediaFile2, which the album and camera
                // branches of upload1_Clicked and upload2_Clicked assign.
                if (mediaFile1 == null ||  mediaFile2 == null  )
                {
                    SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请上传身份证照片", "");
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog);
                    return;
                }
                // Bytes are taken from the stored MediaFiles at submit time, not when the photos
                // were picked, and remain in b1 and b2 afterwards.
                b1 = OtherMethods.GetImageStreamAsBytes(mediaFile1.GetStream());
                b2 = OtherMethods.GetImageStreamAsBytes(mediaFile2.GetStream());


                // The body is built by hand as JSON text. Field values are escaped (JsonEscape), and
                // each picture goes in as a Base64 string, so the body grows by about 4 bytes for
                // every 3 bytes of image.
                string str = "{\r\n    " +
			    $"\"postID\":\"{"MeterMove"}\",\r\n    " +
		 	    $"\"ifCompany\":\"{isCompany}\",\r\n    " +
			    $"\"Name\":\"{OtherMethods.JsonEscape(personalName.Text)}\",\r\n    " +
			    $"\"CompanyName\":\"{""}\",\r\n    " +
			    $"\"PhoneNumber\":\"{OtherMethods.JsonEscape(personalPhone.Text)}\",\r\n    " +
                $"\"Address\":\"{OtherMethods.JsonEscape(personalAddress.Text)}\",\r\n    " +
                $"\"IDCard\":\"{""}\",\r\n    " +
                $"\"ID\":\"{ID}\",\r\n    " +
                $"\"CID\":\"{OtherMethods.JsonEscape(personalCID.Text)}\",\r\n    " +
                $"\"PicData1\":\"{Convert.ToBase64String(b1)}\",\r\n    " +
                $"\"PicData2\":\"{Convert.ToBase64String(b2)}\"\r\n" +
                    "}";


                // Task.Run puts uploadMethod on a worker thread so the network call does not block
                // the UI. The await resumes on the UI thread, where the returned string becomes
                // the popup message.
                SimpleDialogNoTitle resultDialog = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod(str, "MeterMove")), "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(resultDialog);
			}
			else
			{
                isCompany = "true";
                // Only the single company image is required here. mediaFile1 and mediaFile2 are
                // ignored even if they are set.
                if (mediaFile3==null)
                {
                    SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请上传所有要求资料", "");
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog);
                    return;
                }
                // Like the personal path, this needs mediaFile3, which the album or camera branch of
                // upload3_Clicked sets.
                b3 = OtherMethods.GetImageStreamAsBytes(mediaFile3.GetStream());


                // Uses the same keys as the personal body plus TaxNum. CompanyName is filled, the
                // one image goes in PicData1 and PicData2 is left empty. For example, a
                // 60,000-byte photo becomes 80,000 Base64 characters in PicData1.
                string str = "{\r\n    " +
                $"\"postID\":\"{"MeterMove"}\",\r\n    " +
                $"\"ifCompany\":\"{isCompany}\",\r\n    " +
                $"\"Name\":\"{OtherMethods.JsonEscape(companyApplyName.Text)}\",\r\n    " +
                $"\"CompanyName\":\"{OtherMethods.JsonEscape(companyName.Text)}\",\r\n    " +
                $"\"PhoneNumber\":\"{OtherMethods.JsonEscape(companyPhone.Text)}\",\r\n    " +
                $"\"Address\":\"{OtherMethods.JsonEscape(companyAddress.Text)}\",\r\n    " +
                $"\"IDCard\":\"{""}\",\r\n    " +
                $"\"ID\":\"{ID}\",\r\n    " +
                $"\"CID\":\"{OtherMethods.JsonEscape(companyCID.Text)}\",\r\n    " +
                 $"\"TaxNum\":\"{OtherMethods.JsonEscape(companyTaxNum.Text)}\",\r\n    " +
                $"\"PicData1\":\"{Convert.ToBase64String(b3)}\",\r\n    "+
                $"\"PicData2\":\"{""}\"\r\n" +
                    "}";

                // Same posting step as the personal branch, with the same postID.
                SimpleDialogNoTitle resultDialog = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod(str, "MeterMove")), "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(resultDialog);
            }
       
        }
        /// <summary>
        /// Hold the image bytes sent by the last submission. b1 and b2 come from the personal path
        /// and b3 from the company path.
        /// </summary>
        public byte[] b1;
        public byte[] b2;
        public byte[] b3;
        /// <summary>
        /// Set by the three photo handlers and read by upload_Clicked. Each stays null until a
        /// photo is picked or taken, and a later pick replaces it.
        /// </summary>
        MediaFile mediaFile1;
        MediaFile mediaFile2;
        MediaFile mediaFile3;
    }
}
