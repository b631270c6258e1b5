/*
 * Collects a request posted under the AccStop id, either as a person or as a company, and shows
 * the server's reply in a popup. Two toggle buttons switch which form view is visible, and the
 * upload reads that visibility to choose which fields and photos to check and send. Three picture
 * buttons each fill their own MediaFile field from the album or the camera and show a preview.
 * Uploading checks the visible form's fields, then its photos, reads the photo bytes, builds a
 * JSON body and sends it off the UI thread.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using WaterApp.Helpers.Others;
using WaterApp.Helpers.Webs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp.Views.Business
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccStopPage : ContentPage
    {
        /// <summary>
        /// Static, so every instance shares it; each constructor call overwrites it, and the upload
        /// reads it through the class name, so the most recently built page's id is the one sent.
        /// </summary>
        public static string ID { get; set; }
        /// <summary>
        /// Static like ID; every constructor call sets it back to false.
        /// </summary>
        public static Boolean ifDelete { get; set; } = false;
        /// <summary>
        /// b1 to b3 stay null until an upload; they are filled from the picture streams just before
        /// Base64 encoding, b1 and b2 for the personal form and b3 for the company form.
        /// </summary>
        public byte[] b1;
        public byte[] b2;
        public byte[] b3;
        /// <summary>
        /// The upload checks and reads only these three fields. They are assigned in the album and
        /// camera branches, each one belonging to its own picture button.
        /// </summary>
        MediaFile mediaFile1;
        MediaFile mediaFile2;
        MediaFile mediaFile3;
        /// <summary>
        /// The id passed here is placed unchanged in the ID property of both request bodies.
        /// </summary>
        public AccStopPage(string id)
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
        /// Shows the personal form and hides the company one; the upload decides its branch from
        /// personalView.IsVisible. Text typed into the hidden form is kept because the view is only
        /// hidden.
        /// </summary>
        void personalBtn_Clicked(System.Object sender, System.EventArgs e)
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
        /// Mirror of the personal toggle. It also gives the personal button a border width of 1,
        /// which the personal toggle never sets on the company button.
        /// </summary>
        void companyBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            companyBtn.Style = (Style)Application.Current.Resources["MainMenuOrModalBackgroundStyle"];
            companyBtn.TextColor = Color.White;
            personalBtn.TextColor = Color.FromHex("#076693");
            personalBtn.BorderColor = Color.FromHex("#1aa6e6");
            personalBtn.BorderWidth = 1;
            personalBtn.Style = (Style)Application.Current.Resources["BusinessButtonStyle"];
            personalView.IsVisible = false;
            companyView.IsVisible = true;
        }
        /// <summary>
        /// Fills mediaFile1, sent as PicData1 of the personal request. A new pick replaces the
        /// earlier file, and a cancel at any step keeps it.
        /// </summary>
        async void Pic1_Clicked(System.Object sender, System.EventArgs e)
        {
            // The choice is matched on the exact button text. Cancel and a dismissed sheet (null)
            // return; the camera label goes to the camera branch.
            string result = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (result == "取消" || result == null)
            {
                return;
            }
            else if (result == "相册选择")
            {
                var fileResult = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "请选一张照片"
                });
                if (fileResult == null)
                {
                    return;
                }

                // The picked FileResult is stored as a MediaFile before the preview is set, so the
                // upload reads the same file that is shown.
                mediaFile1 = await OtherMethods.GetPhotoAsMediaFile(fileResult);
                // The lambda reads the field and calls GetStream each time the image asks for a
                // stream.
                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());
            }
            else
            {
                // Both checks must pass; if either fails, an alert is shown and mediaFile1 is left
                // as it was.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var mediaStore = CrossMedia.Current;
                // SaveToAlbum also keeps a copy of the shot in the device album, as well as the
                // file that is returned.
                var options = new StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium 

                };
                // Plugin.Media returns null if the user backs out of the camera; the earlier photo
                // is kept.
                var file = await mediaStore.TakePhotoAsync(options);
                if (file == null)
                {
                    return;
                }
                mediaFile1 = file;

                Pic1.Source = ImageSource.FromStream(() =>
                {
                    return mediaFile1.GetStream();
                });
            }
        }

        /// <summary>
        /// Same flow as the first picture button, but it writes mediaFile2, which is sent as
        /// PicData2 of the personal request.
        /// </summary>
        async void Pic2_Clicked(System.Object sender, System.EventArgs e)
        {
            string result = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (result == "取消" || result == null)
            {
                return;
            }
            else if (result == "相册选择")
            {
                var fileResult = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "请选一张照片"
                });
                if (fileResult == null)
                {
                    return;
                }

                mediaFile2 = await OtherMethods.GetPhotoAsMediaFile(fileResult);
                Pic2.Source = ImageSource.FromStream(() => mediaFile2.GetStream());
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var mediaStore = CrossMedia.Current;
                var options = new StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium

                };
                var file = await mediaStore.TakePhotoAsync(options);
                if (file == null)
                {
                    return;
                }
                mediaFile2 = file;

                Pic2.Source = ImageSource.FromStream(() =>
                {
                    return mediaFile2.GetStream();
                });
            }
        }

        /// <summary>
        /// Same flow again, writing mediaFile3, the only photo the company upload checks for; it is
        /// sent as its PicData1.
        /// </summary>
        async void Pic3_Clicked(System.Object sender, System.EventArgs e)
        {
            string result = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (result == "取消" || result == null)
            {
                return;
            }
            else if (result == "相册选择")
            {
                var fileResult = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "请选一张照片"
                });
                if (fileResult == null)
                {
                    return;
                }

                mediaFile3 = await OtherMethods.GetPhotoAsMediaFile(fileResult);
                Pic3.Source = ImageSource.FromStream(() => mediaFile3.GetStream());
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var mediaStore = CrossMedia.Current;
                var options = new StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium

                };
                var file = await mediaStore.TakePhotoAsync(options);
                if (file == null)
                {
                    return;
                }
                mediaFile3 = file;

                Pic3.Source = ImageSource.FromStream(() =>
                {
                    return mediaFile3.GetStream();
                });
            }
        }

        /// <summary>
        /// Validation runs in order: the visible form's fields first, then its photos, and only
        /// then the request. Fields are rejected when empty, whether never typed into or cleared.
        /// </summary>
        async void Upload_Clicked(System.Object sender, System.EventArgs e)
        {
            
            // This starting value is overwritten in both branches below before it is used.
            string ifCompany = "false";
            if (personalView.IsVisible)
            {
                // IsNullOrEmpty lets whitespace through, so a name of a single space passes this
                // check and is sent as is.
                if (string.IsNullOrEmpty(personalName.Text) || string.IsNullOrEmpty(personalPhone.Text) || string.IsNullOrEmpty(personalAddress.Text) || string.IsNullOrEmpty(personalCID.Text))
                {
                    SimpleDialogNoTitle simpleDialogNoTitle2 = new SimpleDialogNoTitle("请完善资料！", "");
                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle2);
                    return;
                }
            }
            // A separate check of six company fields, including the tax number; it runs only while
            // the company view is visible.
            if (companyView.IsVisible)
            {
                if (string.IsNullOrEmpty(companyApplyName.Text) || string.IsNullOrEmpty(companyName.Text) || string.IsNullOrEmpty(companyTaxNum.Text) || string.IsNullOrEmpty(companyPhone.Text) || string.IsNullOrEmpty(companyAddress.Text) || string.IsNullOrEmpty(companyCID.Text))
                {
                    SimpleDialogNoTitle simpleDialogNoTitle2 = new SimpleDialogNoTitle("请完善资料！", "");
                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle2);
                    return;
                }
            }
            // The branch depends on personalView alone, so the else side runs whenever the
            // personal view is hidden. Photos are checked only after the fields, so an empty field
            // is reported first even if photos are missing.
            if (personalView.IsVisible)
            {
                ifCompany = "false";
                if (mediaFile1 == null || mediaFile2 == null)
                {
                    SimpleDialogNoTitle simpleDialogNoTitle3 = new SimpleDialogNoTitle("请上传身份证照片", "");
                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle3);
                    return;
                }
                // The bytes are read from the files at upload time, not when they were picked, so
                // the latest pick for each button is sent.
                b1 = OtherMethods.GetImageStreamAsBytes(mediaFile1.GetStream());
                b2 = OtherMethods.GetImageStreamAsBytes(mediaFile2.GetStream());

                // The body is built by string concatenation: text fields go through JsonEscape,
                // and Base64 output holds no quote or backslash. For example, a 3000-byte photo
                // becomes 4000 Base64 characters. Task.Run moves uploadMethod off the UI thread,
                // and its returned string becomes the dialog message.
                SimpleDialogNoTitle simpleDialogNoTitle1 = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod("{\r\n    \"postID\":\"AccStop\",\r\n    \"ifCompany\":\"" + ifCompany + "\",\r\n    \"Name\":\"" + OtherMethods.JsonEscape(personalName.Text) + "\",\r\n    \"CompanyName\":\"\",\r\n    \"PhoneNumber\":\"" + OtherMethods.JsonEscape(personalPhone.Text) + "\",\r\n    \"Address\":\"" + OtherMethods.JsonEscape(personalAddress.Text) + "\",\r\n    \"IDCard\":\"\",\r\n    \"ID\":\"" + AccStopPage.ID + "\",\r\n    \"CID\":\"" + OtherMethods.JsonEscape(personalCID.Text) + "\",\r\n    \"PicData1\":\"" + Convert.ToBase64String(b1) + "\",\r\n    \"PicData2\":\"" + Convert.ToBase64String(b2) + "\"\r\n}", "AccStop")), "");
                await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle1);
            }
            else
            {
                // Company branch: only mediaFile3 is needed, and photos 1 and 2 are ignored even
                // if picked.
                ifCompany = "true";
                if (mediaFile3 == null)
                {
                    SimpleDialogNoTitle simpleDialogNoTitle3 = new SimpleDialogNoTitle("请上传所有要求资料", "");
                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle3);
                    return;
                }
                b3 = OtherMethods.GetImageStreamAsBytes(mediaFile3.GetStream());

                // Unlike the personal body, this one fills CompanyName, adds TaxNum, places b3 in
                // PicData1 and leaves PicData2 empty.
                SimpleDialogNoTitle simpleDialogNoTitle1 = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod("{\r\n    \"postID\":\"AccStop\",\r\n    \"ifCompany\":\"" + ifCompany + "\",\r\n    \"Name\":\"" + OtherMethods.JsonEscape(companyApplyName.Text) + "\",\r\n    \"CompanyName\":\"" + OtherMethods.JsonEscape(companyName.Text) + "\",\r\n    \"PhoneNumber\":\"" + OtherMethods.JsonEscape(companyPhone.Text) + "\",\r\n    \"Address\":\"" + OtherMethods.JsonEscape(companyAddress.Text) + "\",\r\n    \"IDCard\":\"\",\r\n    \"ID\":\"" + AccStopPage.ID + "\",\r\n    \"CID\":\"" + OtherMethods.JsonEscape(companyCID.Text) + "\",\r\n    \"TaxNum\":\"" + OtherMethods.JsonEscape(companyTaxNum.Text) + "\",\r\n    \"PicData1\":\"" + Convert.ToBase64String(b3) + "\",\r\n    \"PicData2\":\"\"\r\n}", "AccStop")), "");
                await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle1);
            }
            
        }
    }
}
