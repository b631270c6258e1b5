using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using WaterApp.Helpers.Others;
using WaterApp.Helpers.Webs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp.Views.Business
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccChangePagexaml : ContentPage
    {
        /// <summary>
        /// Static, so every instance of this page shares the same account id; the constructor
        /// overwrites it each time a page is built, and it is sent as the "ID" field on upload.
        /// </summary>
        public static string ID { get; set; }
        /// <summary>
        /// Set to false on construction and not read anywhere in this class.
        /// </summary>
        public static bool ifDelete { get; set; }

        /// <summary>
        /// b1 to b8 hold the personal-mode pictures and b9 to b11 the company-mode ones. Each is
        /// filled from the matching mediaFile only at upload time, just before it is
        /// Base64-encoded.
        /// </summary>
        public byte[] b1;
        public byte[] b2;
        public byte[] b3;
        /// <summary>
        /// mediaFileN is assigned only by the camera branch of PicN_Clicked. Upload_Clicked checks
        /// these fields, not the image previews, to decide whether a picture was supplied.
        /// </summary>
        MediaFile mediaFile1, mediaFile2, mediaFile3;
        public byte[] b4;
        public byte[] b5;
        public byte[] b6;
        MediaFile mediaFile4, mediaFile5, mediaFile6;
        public byte[] b7;
        public byte[] b8;
        public byte[] b9;
        MediaFile mediaFile7, mediaFile8, mediaFile9;
        public byte[] b10;
        public byte[] b11;
        MediaFile mediaFile10, mediaFile11;

        /// <summary>
        /// id becomes the shared static ID used in the upload payload. Personal mode is the initial
        /// view because companyView starts hidden in the XAML.
        /// </summary>
        public AccChangePagexaml(string id)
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
        /// Switches to personal mode: swaps the button styles so the active tab uses the filled
        /// style, then shows the personal form. The outer row must grow back to 3000 to fit the
        /// personal grid, whose rows are 450 + 2550.
        /// </summary>
        private void personalBtn_Clicked(object sender, EventArgs e)
        {
            companyBtn.Style = (Style)(Application.Current.Resources["BusinessButtonStyle"]);
            companyBtn.TextColor = Color.FromHex("#076693");
            companyBtn.BorderColor = Color.FromHex("#1aa6e6");

            personalBtn.Style = (Style)(Application.Current.Resources["MainMenuOrModalBackgroundStyle"]);
            personalBtn.TextColor = Color.White;

            personalView.IsVisible = true;
            companyView.IsVisible = false;

            // Must match the personal grid's rows (450 + 2550 = 3000). A smaller value would clip
            // the lower picture slots inside the ScrollView.
            rowDefine.Height = 3000;
        }

        /// <summary>
        /// Switches to company mode. Which grid is visible is also how Upload_Clicked decides which
        /// form to validate and send.
        /// </summary>
        private void companyBtn_Clicked(object sender, EventArgs e)
        {
            companyBtn.Style = (Style)(Application.Current.Resources["MainMenuOrModalBackgroundStyle"]);
            companyBtn.TextColor = Color.White;

            // BackgroundColor, BorderColor and BorderWidth are set by hand because the XAML gave
            // them only to companyBtn. The style is applied afterwards, and locally set values
            // take precedence over a style's setters.
            personalBtn.BackgroundColor = Color.White;
            personalBtn.TextColor = Color.FromHex("#076693");
            personalBtn.BorderColor = Color.FromHex("#1aa6e6");
            personalBtn.BorderWidth = 1;
            personalBtn.Style = (Style)(Application.Current.Resources["BusinessButtonStyle"]);


            personalView.IsVisible = false;
            companyView.IsVisible = true;

            // The company grid's rows add up to 1650 (650 + 1000). 1800 leaves room below it
            // without the long empty scroll area of personal mode.
            rowDefine.Height = 1800;
        }

        /// <summary>
        /// Pic1 to Pic11 share this flow: the action sheet offers the album or the camera, and the
        /// chosen image is shown in the button. Cancel and dismissing the sheet both avoid the
        /// camera branch only when the sheet returns the "取消" string. Any other result, including
        /// null, falls through to the camera.
        /// </summary>
        private async void Pic1_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消")
            {
                return;
            }
            else if (action == "相册选择")
            {
                // This branch only sets the preview. It does not assign mediaFile1, so a gallery
                // pick alone does not satisfy the upload check.
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });

                var stream1 = await currentPhoto.OpenReadAsync();
                var stream = stream1;
                // The lambda returns the same opened stream every time it is invoked, so the
                // source can be read from it only once.
                Pic1.Source = ImageSource.FromStream(() => stream);

            }
            else
            {
                // The camera path also requires IsTakeVideoSupported, so devices that report no
                // video capture get the "no camera" alert even though only a photo is taken.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                // StoreVideoOptions is accepted here because it derives from the photo options
                // type. SaveToAlbum also keeps a copy in the device album, and Quality is a video
                // setting.
                mediaFile1 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });

                // GetStream is called each time the source needs data, so the preview can be
                // reloaded. The same mediaFile is read again at upload.
                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());

            }


        }

        private async void Pic2_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消")
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });

                var stream1 = await currentPhoto.OpenReadAsync();
                var stream = stream1;
                Pic2.Source = ImageSource.FromStream(() => stream);

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                mediaFile2 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });

                Pic2.Source = ImageSource.FromStream(() => mediaFile2.GetStream());

            }
        }

        private async void Pic3_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消")
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });

                var stream1 = await currentPhoto.OpenReadAsync();
                var stream = stream1;
                Pic3.Source = ImageSource.FromStream(() => stream);

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                mediaFile3 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });

                Pic3.Source = ImageSource.FromStream(() => mediaFile3.GetStream());

            }
        }

        private async void Pic4_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消")
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });

                var stream1 = await currentPhoto.OpenReadAsync();
                var stream = stream1;
                Pic4.Source = ImageSource.FromStream(() => stream);

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                mediaFile4 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });

                Pic4.Source = ImageSource.FromStream(() => mediaFile4.GetStream());

            }
        }

        private async void Pic5_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消")
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });

                var stream1 = await currentPhoto.OpenReadAsync();
                var stream = stream1;
                Pic5.Source = ImageSource.FromStream(() => stream);

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                mediaFile5 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });

                Pic5.Source = ImageSource.FromStream(() => mediaFile5.GetStream());

            }
        }

        private async void Pic6_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消")
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });

                var stream1 = await currentPhoto.OpenReadAsync();
                var stream = stream1;
                Pic6.Source = ImageSource.FromStream(() => stream);

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                mediaFile6 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });

                Pic6.Source = ImageSource.FromStream(() => mediaFile6.GetStream());

            }
        }

        private async void Pic7_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消")
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });

                var stream1 = await currentPhoto.OpenReadAsync();
                var stream = stream1;
                Pic7.Source = ImageSource.FromStream(() => stream);

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                mediaFile7 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });

                Pic7.Source = ImageSource.FromStream(() => mediaFile7.GetStream());

            }
        }

        private async void Pic8_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消")
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });

                var stream1 = await currentPhoto.OpenReadAsync();
                var stream = stream1;
                Pic8.Source = ImageSource.FromStream(() => stream);

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                mediaFile8 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });

                Pic8.Source = ImageSource.FromStream(() => mediaFile8.GetStream());

            }
        }
        private async void Pic9_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消")
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });

                var stream1 = await currentPhoto.OpenReadAsync();
                var stream = stream1;
                Pic9.Source = ImageSource.FromStream(() => stream);

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                mediaFile9 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });

                Pic9.Source = ImageSource.FromStream(() => mediaFile9.GetStream());

            }
        }

        private async void Pic10_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消")
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });

                var stream1 = await currentPhoto.OpenReadAsync();
                var stream = stream1;
                Pic10.Source = ImageSource.FromStream(() => stream);

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                mediaFile10 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });

                Pic10.Source = ImageSource.FromStream(() => mediaFile10.GetStream());

            }
        }


        private async void Pic11_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消")
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });

                var stream1 = await currentPhoto.OpenReadAsync();
                var stream = stream1;
                Pic11.Source = ImageSource.FromStream(() => stream);

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                mediaFile11 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });

                Pic11.Source = ImageSource.FromStream(() => mediaFile11.GetStream());

            }
        }

        /// <summary>
        /// Validates and submits whichever form is visible. Checks run in this order: text fields,
        /// then required pictures, then encoding, then a call whose reply text is shown to the
        /// user. Each failed check shows a popup and returns before anything is sent.
        /// </summary>
        private async void Upload_Clicked(object sender, EventArgs e)
        {
            string isCompany = "false";

            // The text checks test only for null. An Entry that was typed in and then cleared
            // holds "", which passes.
            if (personalView.IsVisible == true)
            {
                if (personalName.Text == null || personalPhone.Text == null || personalAddress.Text == null || personalCID.Text == null)
                {
                    SimpleDialogNoTitle simpleDialogNoTitle = new SimpleDialogNoTitle("请完善资料！", "");

                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle);
                    return;
                }


            }
            if (companyView.IsVisible == true)
            {
                if (companyApplyName.Text == null || companyName.Text == null || companyTaxNum.Text == null || companyPhone.Text == null || companyAddress.Text == null || companyCID.Text == null)
                {
                    SimpleDialogNoTitle simpleDialogNoTitle = new SimpleDialogNoTitle("请完善资料！", "");

                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle);
                    return;
                }

            }


            // Personal mode needs all four ID-card sides (1 to 4) and at least one of the four
            // property documents (5 to 8).
            if (personalView.IsVisible == true)
            {
                isCompany = "false";

                if (mediaFile1 == null || mediaFile2 == null || mediaFile3 == null || mediaFile4 == null)
                {
                    SimpleDialogNoTitle simpleDialogNoTitle = new SimpleDialogNoTitle("请上传双方身份证照片", "");

                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle);
                    return;

                }
                // All four must be null to reject, so supplying any single one of 5 to 8 is
                // enough.
                if (mediaFile5 == null && mediaFile6 == null && mediaFile7 == null && mediaFile8 == null)
                {
                    SimpleDialogNoTitle simpleDialogNoTitle = new SimpleDialogNoTitle("请至少上传一张相关文件图片", "");

                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle);
                    return;

                }

                b1 = OtherMethods.GetImageStreamAsBytes(mediaFile1.GetStream());
                b2 = OtherMethods.GetImageStreamAsBytes(mediaFile2.GetStream());
                b3 = OtherMethods.GetImageStreamAsBytes(mediaFile3.GetStream());
                b4 = OtherMethods.GetImageStreamAsBytes(mediaFile4.GetStream());

                // A missing optional document becomes an empty array, which Convert.ToBase64String
                // turns into "". The server therefore always receives all eight PicData keys.
                if (mediaFile5 == null)
                {
                    b5 = new byte[0];
                }
                else
                {
                    b5 = OtherMethods.GetImageStreamAsBytes(mediaFile5.GetStream());
                }

                if (mediaFile6 == null)
                {
                    b6 = new byte[0];
                }
                else
                {
                    b6 = OtherMethods.GetImageStreamAsBytes(mediaFile6.GetStream());
                }

                if (mediaFile7 == null)
                {
                    b7 = new byte[0];
                }
                else
                {
                    b7 = OtherMethods.GetImageStreamAsBytes(mediaFile7.GetStream());
                }

                if (mediaFile8 == null)
                {
                    b8 = new byte[0];
                }
                else
                {
                    b8 = OtherMethods.GetImageStreamAsBytes(mediaFile8.GetStream());
                }

                // The JSON is assembled by string concatenation, so field text is inserted
                // verbatim with no escaping. "CompanyName" and "IDCard" are always sent empty in
                // this mode, and no "TaxNum" key is sent. The second argument, "AccChange",
                // matches the postID in the body.
                string result = WebMethods.uploadMethod(
                    "{\r\n    \"postID\":\"AccChange\"," +
                    "\r\n    \"ifCompany\":\"" + isCompany + "\"," +
                    "\r\n    \"Name\":\"" + personalName.Text + "\"," +
                    "\r\n    \"CompanyName\":\"" + "" + "\"," +
                    "\r\n    \"PhoneNumber\":\"" + personalPhone.Text + "\"," +
                    "\r\n    \"Address\":\"" + personalAddress.Text + "\"," +
                    "\r\n    \"IDCard\":\"" + "" + "\"," +
                    "\r\n    \"ID\":\"" + ID + "\"," +
                    "\r\n    \"CID\":\"" + personalCID.Text + "\"," +
                    "\r\n    \"PicData1\":\"" + Convert.ToBase64String(b1) + "\"," +
                    "\r\n    \"PicData2\":\"" + Convert.ToBase64String(b2) + "\"," +
                    "\r\n    \"PicData3\":\"" + Convert.ToBase64String(b3) + "\"," +
                    "\r\n    \"PicData4\":\"" + Convert.ToBase64String(b4) + "\"," +
                    "\r\n    \"PicData5\":\"" + Convert.ToBase64String(b5) + "\"," +
                    "\r\n    \"PicData6\":\"" + Convert.ToBase64String(b6) + "\"," +
                    "\r\n    \"PicData7\":\"" + Convert.ToBase64String(b7) + "\"," +
                    "\r\n    \"PicData8\":\"" + Convert.ToBase64String(b8) + "\"" +
                    "\r\n}", "AccChange");


                // Whatever text uploadMethod returns is shown as-is, whether it is a success or an
                // error message.
                SimpleDialogNoTitle resultDialog = new SimpleDialogNoTitle(result, "");

                await PopupNavigation.Instance.PushAsync(resultDialog);

            }
            else
            {
                // The else branch is taken whenever personalView is hidden. The toggle handlers
                // keep exactly one view visible, so this means company mode.
                isCompany = "true";


                // All three company documents are mandatory, unlike personal mode, where one of
                // four documents is enough.
                if (mediaFile9 == null || mediaFile10 == null || mediaFile11 == null)
                {
                    SimpleDialogNoTitle simpleDialogNoTitle = new SimpleDialogNoTitle("请上传所有要求资料", "");

                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle);
                    return;

                }

                b9 = OtherMethods.GetImageStreamAsBytes(mediaFile9.GetStream());
                b10 = OtherMethods.GetImageStreamAsBytes(mediaFile10.GetStream());
                b11 = OtherMethods.GetImageStreamAsBytes(mediaFile11.GetStream());


                // The company pictures are sent as PicData1 to PicData3, and PicData4 to PicData8
                // are sent as "" so the key set matches personal mode. This mode adds "TaxNum",
                // and "Name" carries the applicant's name, not the organization's.
                string result = WebMethods.uploadMethod(
                    "{\r\n    \"postID\":\"AccChange\"," +
                    "\r\n    \"ifCompany\":\"" + isCompany + "\"," +
                     "\r\n    \"Name\":\"" + companyApplyName.Text + "\"," +
                    "\r\n    \"CompanyName\":\"" + companyName.Text + "\"," +
                    "\r\n    \"PhoneNumber\":\"" + companyPhone.Text + "\"," +
                    "\r\n    \"Address\":\"" + companyAddress.Text + "\"," +
                    "\r\n    \"IDCard\":\"" + "" + "\"," +
                    "\r\n    \"ID\":\"" + ID + "\"," +
                    "\r\n    \"CID\":\"" + companyCID.Text + "\"," +
                    "\r\n    \"TaxNum\":\"" + companyTaxNum.Text + "\"," +
                    "\r\n    \"PicData1\":\"" + Convert.ToBase64String(b9) + "\"," +
                    "\r\n    \"PicData2\":\"" + Convert.ToBase64String(b10) + "\"," +
                    "\r\n    \"PicData3\":\"" + Convert.ToBase64String(b11) + "\"," +
                    "\r\n    \"PicData4\":\"" + "" + "\"," +
                    "\r\n    \"PicData5\":\"" + "" + "\"," +
                    "\r\n    \"PicData6\":\"" + "" + "\"," +
                    "\r\n    \"PicData7\":\"" + "" + "\"," +
                    "\r\n    \"PicData8\":\"" + "" + "\"" +
                    "\r\n}", "AccChange");
                // As in personal mode, the raw server reply becomes the popup text.
                SimpleDialogNoTitle resultDialog = new SimpleDialogNoTitle(result, "");

                await PopupNavigation.Instance.PushAsync(resultDialog);
            }
        }
    }
}
