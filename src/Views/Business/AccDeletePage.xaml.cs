/*
 * Collects an account-deletion request as either a person or a company, with photos attached, and
 * sends it as a hand-built JSON string to WebMethods.uploadMethod. Two toggle buttons swap which
 * form is visible and restyle each other, and the visible form decides which fields are checked
 * and which JSON shape is sent. Three picture handlers each fill one MediaFile field from the
 * album or the camera and show a preview, and Upload_Clicked reads those fields later, so photos
 * must be chosen before submitting. The constructor stores the account id in a static property,
 * which every instance shares. Validation messages and the string returned by the upload both
 * appear as popup dialogs.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using System.Text;
using WaterApp.Helpers.Others;
using WaterApp.Helpers.Webs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp.Views.Business
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccDeletePage : ContentPage
    {
        /// <summary>
        /// Static, so each new page overwrites it and the last page built wins; Upload_Clicked
        /// copies it into the JSON "ID" field.
        /// </summary>
        public static string ID { get; set; }
        /// <summary>
        /// Reset to false each time a page is constructed.
        /// </summary>
        public static bool ifDelete { get; set; }


        /// <summary>
        /// Image bytes read at submit time: b1 and b2 hold the two personal photos, b3 the company
        /// photo; each submit overwrites them.
        /// </summary>
        public byte[] b1, b2, b3;

        /// <summary>
        /// Null until a photo is chosen; choosing again replaces the file, and cancelling leaves
        /// the previous one in place.
        /// </summary>
        private MediaFile mediaFile1;
        private MediaFile mediaFile2;
        private MediaFile mediaFile3;

        public AccDeletePage(string id)
        {
            InitializeComponent();
            ID = id;
            ifDelete = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Makes text fit inside a JSON string literal: quote, backslash and the common control
        /// characters get short escapes, and null becomes "". Example: a"b becomes a\"b.
        /// </summary>
        private static string JsonEscape(string value)
        {
            if (value == null)
            {
                return "";
            }
            var sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20 || c == '\u2028' || c == '\u2029')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Shows the personal form and hides the company form; the pressed button takes the
        /// highlighted style and white text, the other gets the outlined look.
        /// </summary>
        private void personalBtn_Clicked(object sender, EventArgs e)
        {
            companyBtn.Style = (Style)Xamarin.Forms.Application.Current.Resources["BusinessButtonStyle"];
            companyBtn.TextColor = Color.FromHex("#076693");
            companyBtn.BorderColor = Color.FromHex("#1aa6e6");
            personalBtn.Style = (Style)Xamarin.Forms.Application.Current.Resources["MainMenuOrModalBackgroundStyle"];
            personalBtn.TextColor = Color.White;
            personalView.IsVisible = true;
            companyView.IsVisible = false;
        }

        /// <summary>
        /// Mirror of personalBtn_Clicked; only this handler also sets the personal button's border
        /// width to 1.
        /// </summary>
        private void companyBtn_Clicked(object sender, EventArgs e)
        {
            companyBtn.Style = (Style)Xamarin.Forms.Application.Current.Resources["MainMenuOrModalBackgroundStyle"];
            companyBtn.TextColor = Color.White;
            personalBtn.TextColor = Color.FromHex("#076693");
            personalBtn.BorderColor = Color.FromHex("#1aa6e6");
            personalBtn.BorderWidth = 1;
            personalBtn.Style = (Style)Xamarin.Forms.Application.Current.Resources["BusinessButtonStyle"];
            personalView.IsVisible = false;
            companyView.IsVisible = true;
        }

        private async void Pic1_Clicked(object sender, EventArgs e)
        {
            // The action sheet returns the text of the tapped button; "取消" is the cancel button
            // and null covers dismissing the sheet, so both end the handler.
            var result = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (result == "取消" || result == null)
            {
                return;
            }
            else if (result == "相册选择")
            {
                // Returns null when the user leaves the picker without choosing, which the next
                // check handles.
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "请选一张照片"
                });

                if (photo == null)
                {
                    return;
                }

                // Wraps the picked photo as a MediaFile so album and camera choices end up in the
                // same field type.
                mediaFile1 = await OtherMethods.GetPhotoAsMediaFile(photo);
                // The lambda calls GetStream each time the image loads, so the preview never holds
                // the stream used at upload.
                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());
            }
            else
            {
                // The camera path is taken only when the plugin reports a camera that takes photos.
                // Otherwise an alert is shown and nothing changes.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var mediaObj = CrossMedia.Current;
                // StoreVideoOptions is Plugin.Media's camera options type; SaveToAlbum asks the
                // plugin to also keep the photo in the device album.
                var mediaOptions = new StoreVideoOptions();
                mediaOptions.SaveToAlbum = true;
                mediaOptions.Quality = VideoQuality.Medium;
                var file = await mediaObj.TakePhotoAsync(mediaOptions);
                // Null means the user backed out of the camera; the earlier photo, if any, stays
                // selected.
                if (file == null)
                {
                    return;
                }
                // The camera file is kept so Upload_Clicked can read it again later, as the album
                // path keeps the picked photo.
                mediaFile1 = file;

                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());

            }
        }

        /// <summary>
        /// Same flow as Pic1_Clicked but fills mediaFile2 and the Pic2 preview.
        /// </summary>
        private async void Pic2_Clicked(object sender, EventArgs e)
        {
            var result = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (result == "取消" || result == null)
            {
                return;
            }
            else if (result == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "请选一张照片"
                });

                if (photo == null)
                {
                    return;
                }

                mediaFile2 = await OtherMethods.GetPhotoAsMediaFile(photo);
                Pic2.Source = ImageSource.FromStream(() => mediaFile2.GetStream());
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var mediaObj = CrossMedia.Current;
                var mediaOptions = new StoreVideoOptions();
                mediaOptions.SaveToAlbum = true;
                mediaOptions.Quality = VideoQuality.Medium;
                var file = await mediaObj.TakePhotoAsync(mediaOptions);
                if (file == null)
                {
                    return;
                }
                mediaFile2 = file;

                Pic2.Source = ImageSource.FromStream(() => mediaFile2.GetStream());

            }
        }

        /// <summary>
        /// Same flow as Pic1_Clicked but fills mediaFile3, the only photo the company request
        /// sends.
        /// </summary>
        private async void Pic3_Clicked(object sender, EventArgs e)
        {
            var result = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (result == "取消" || result == null)
            {
                return;
            }
            else if (result == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "请选一张照片"
                });

                if (photo == null)
                {
                    return;
                }

                mediaFile3 = await OtherMethods.GetPhotoAsMediaFile(photo);
                Pic3.Source = ImageSource.FromStream(() => mediaFile3.GetStream());
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var mediaObj = CrossMedia.Current;
                var mediaOptions = new StoreVideoOptions();
                mediaOptions.SaveToAlbum = true;
                mediaOptions.Quality = VideoQuality.Medium;
                var file = await mediaObj.TakePhotoAsync(mediaOptions);
                if (file == null)
                {
                    return;
                }
                mediaFile3 = file;

                Pic3.Source = ImageSource.FromStream(() => mediaFile3.GetStream());

            }
        }

        /// <summary>
        /// Checks the text fields of the visible form first and the photos second, stopping at the
        /// first failure with a popup, then sends one request and shows its result.
        /// </summary>
        private async void Upload_Clicked(object sender, EventArgs e)
        {
            string ifcomp = "false";

            if (personalView.IsVisible == true)
            {
                // An Entry's Text stays null until the user types, and text typed and then erased
                // is ""; both are rejected.
                if (string.IsNullOrEmpty(personalName.Text) || string.IsNullOrEmpty(personalPhone.Text) || string.IsNullOrEmpty(personalAddress.Text) || string.IsNullOrEmpty(personalCID.Text))
                {
                    SimpleDialogNoTitle simpleDialog = new SimpleDialogNoTitle("请完善资料！", "");
                    await PopupNavigation.Instance.PushAsync(simpleDialog);
                    return;
                }
            }
            // Company fields are checked separately, including the tax number, which only the
            // company payload carries.
            if (companyView.IsVisible == true)
            {
                if (string.IsNullOrEmpty(companyApplyName.Text) || string.IsNullOrEmpty(companyName.Text) || string.IsNullOrEmpty(companyTaxNum.Text) || string.IsNullOrEmpty(companyPhone.Text) || string.IsNullOrEmpty(companyAddress.Text) || string.IsNullOrEmpty(companyCID.Text))
                {
                    SimpleDialogNoTitle simpleDialog = new SimpleDialogNoTitle("请完善资料！", "");
                    await PopupNavigation.Instance.PushAsync(simpleDialog);
                    return;
                }
            }
            

          
            // The else branch below handles the company form whenever the personal form is not
            // visible.
            if (personalView.IsVisible == true)
            {

                ifcomp = "false";

                // Both personal photos are required: with only Pic1 chosen, mediaFile2 is null and
                // the dialog stops the submit.
                if (mediaFile1 == null || mediaFile2 == null)
                {
                    SimpleDialogNoTitle simpleDialog = new SimpleDialogNoTitle("请上传身份证照片", "");
                    await PopupNavigation.Instance.PushAsync(simpleDialog);
                    return;
                }

                // The images are read into bytes only now, at submit time. GetStream opens a fresh
                // stream from the captured or picked photo on each call, so the preview has not consumed it.
                b1 = OtherMethods.GetImageStreamAsBytes(mediaFile1.GetStream());
                b2 = OtherMethods.GetImageStreamAsBytes(mediaFile2.GetStream());

                // Task.Run keeps the upload off the UI thread; the returned string becomes the
                // dialog text. Entry text goes through JsonEscape, while Base64 output needs no
                // escaping since it uses only letters, digits, plus, slash and equals. CompanyName
                // and IDCard are sent empty.
                SimpleDialogNoTitle simpleDialog3 = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod("{\r\n" +
                    "    \"postID\":\"AccDelete\",\r\n" +
                    "    \"ifCompany\":\"" + ifcomp + "\",\r\n" +
                    "    \"Name\":\"" + JsonEscape(personalName.Text) + "\",\r\n" +
                    "    \"CompanyName\":\"\",\r\n" +
                    "    \"PhoneNumber\":\"" + JsonEscape(personalPhone.Text) + "\",\r\n" +
                    "    \"Address\":\"" + JsonEscape(personalAddress.Text) + "\",\r\n" +
                    "    \"IDCard\":\"\",\r\n" +
                    "    \"ID\":\"" + JsonEscape(ID) + "\",\r\n" +
                    "    \"CID\":\"" + JsonEscape(personalCID.Text) + "\",\r\n" +
                    "    \"PicData1\":\"" + Convert.ToBase64String(b1) + "\",\r\n" +
                    "    \"PicData2\":\"" + Convert.ToBase64String(b2) + "\"\r\n}", "AccDelete")), "");

                await PopupNavigation.Instance.PushAsync(simpleDialog3);

            } 
            else
            {

                // Sent as the quoted string "true", not a JSON boolean, matching the "false" of
                // the personal branch.
                ifcomp = "true";

                // The company form needs just one photo.
                if (mediaFile3 == null)
                {
                    SimpleDialogNoTitle simpleDialog = new SimpleDialogNoTitle("请上传所有要求资料", "");
                    await PopupNavigation.Instance.PushAsync(simpleDialog);
                    return;
                }

                b3 = OtherMethods.GetImageStreamAsBytes(mediaFile3.GetStream());

                // Adds TaxNum, sends the company photo as PicData1 and leaves PicData2 empty,
                // keeping the key set close to the personal payload.
                SimpleDialogNoTitle simpleDialog3 = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod("{\r\n" +
                    "    \"postID\":\"AccDelete\",\r\n" +
                    "    \"ifCompany\":\"" + ifcomp + "\",\r\n" +
                    "    \"Name\":\"" + JsonEscape(companyApplyName.Text) + "\",\r\n" +
                    "    \"CompanyName\":\"" + JsonEscape(companyName.Text) + "\",\r\n" +
                    "    \"PhoneNumber\":\"" + JsonEscape(companyPhone.Text) + "\",\r\n" +
                    "    \"Address\":\"" + JsonEscape(companyAddress.Text) + "\",\r\n" +
                    "    \"IDCard\":\"\",\r\n" +
                    "    \"ID\":\"" + JsonEscape(ID) + "\",\r\n" +
                    "    \"CID\":\"" + JsonEscape(companyCID.Text) + "\",\r\n" +
                    "    \"TaxNum\":\"" + JsonEscape(companyTaxNum.Text) + "\",\r\n" +
                    "    \"PicData1\":\"" + Convert.ToBase64String(b3) + "\",\r\n" +
                    "    \"PicData2\":\"\"\r\n}", "AccDelete")), "");

                // The page stays open with its fields and photos kept, so a second tap sends the
                // same data again.
                await PopupNavigation.Instance.PushAsync(simpleDialog3);
            }

        }
    }
}
