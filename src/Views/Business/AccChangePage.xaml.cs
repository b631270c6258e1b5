/*
 * Lets the user submit an account-change request, either as a person or as a company, with
 * supporting photos. Two toggle buttons choose the mode by showing personalView or companyView.
 * Eleven picture buttons each store a chosen or captured photo in their own mediaFile field.
 * Upload_Clicked uses whichever view is visible to pick the fields and photos to check. It then
 * turns the photos into Base64, builds a JSON body by hand, posts it through
 * WebMethods.uploadMethod and shows the returned text in a popup.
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
    public partial class AccChangePagexaml : ContentPage
    {
        /// <summary>
        /// Static, so it is shared by every instance of this page. Each constructor call overwrites
        /// it, and both upload bodies send whatever value it holds at that moment.
        /// </summary>
        public static string ID { get; set; }
        public static bool ifDelete { get; set; }

        /// <summary>
        /// bN holds the raw bytes of mediaFileN. Upload_Clicked fills these fields just before
        /// Base64 encoding, and nothing reads them earlier.
        /// </summary>
        public byte[] b1;
        public byte[] b2;
        public byte[] b3;
        /// <summary>
        /// mediaFileN is assigned by the album or camera branch of PicN_Clicked. Upload_Clicked checks
        /// these fields, not the image previews, to decide whether a picture was supplied.
        /// </summary>
        MediaFile mediaFile1, mediaFile2, mediaFile3;
        /// <summary>
        /// b4 is filled from a required personal picture. b5 and b6 come from optional personal
        /// pictures and become empty arrays when no picture was chosen.
        /// </summary>
        public byte[] b4;
        public byte[] b5;
        public byte[] b6;
        /// <summary>
        /// In personal mode mediaFile4 is required. mediaFile5 and mediaFile6 belong to the group
        /// of four of which at least one must be set.
        /// </summary>
        MediaFile mediaFile4, mediaFile5, mediaFile6;
        public byte[] b7;
        public byte[] b8;
        public byte[] b9;
        /// <summary>
        /// mediaFile7 and mediaFile8 belong to the personal "at least one" group. mediaFile9 is the
        /// first of the three pictures that company mode requires.
        /// </summary>
        MediaFile mediaFile7, mediaFile8, mediaFile9;
        public byte[] b10;
        public byte[] b11;
        /// <summary>
        /// Both are required in company mode, together with mediaFile9.
        /// </summary>
        MediaFile mediaFile10, mediaFile11;

        /// <summary>
        /// The id passed in is kept in the static ID and later embedded unescaped in the "ID" key
        /// of the upload body.
        /// </summary>
        public AccChangePagexaml(string id)
        {
            InitializeComponent();

            ID = id;

            // Reset to false on each new page because the property is static and would otherwise
            // keep a value from an earlier instance.
            ifDelete = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        /// <summary>
        /// Switches to personal mode. The view visibility set here is what Upload_Clicked tests to
        /// choose its validation and upload branch, so the two must stay in step.
        /// </summary>
        private void personalBtn_Clicked(object sender, EventArgs e)
        {
            // Company button gets the outlined look: business style with blue text and border. The
            // personal button gets the filled menu style.
            companyBtn.Style = (Style)(Application.Current.Resources["BusinessButtonStyle"]);
            companyBtn.TextColor = Color.FromHex("#076693");
            companyBtn.BorderColor = Color.FromHex("#1aa6e6");

            personalBtn.Style = (Style)(Application.Current.Resources["MainMenuOrModalBackgroundStyle"]);
            personalBtn.TextColor = Color.White;

            personalView.IsVisible = true;
            companyView.IsVisible = false;

            // The personal form gets a taller row (3000) than the company form (1800), set in
            // companyBtn_Clicked.
            rowDefine.Height = 3000;
        }

        /// <summary>
        /// Mirror of personalBtn_Clicked. Hiding personalView here makes Upload_Clicked take its
        /// company branch.
        /// </summary>
        private void companyBtn_Clicked(object sender, EventArgs e)
        {
            companyBtn.Style = (Style)(Application.Current.Resources["MainMenuOrModalBackgroundStyle"]);
            companyBtn.TextColor = Color.White;

            // Values set directly on the element take precedence over setters from a Style, so
            // these survive the style assignment a few lines below.
            personalBtn.BackgroundColor = Color.White;
            personalBtn.TextColor = Color.FromHex("#076693");
            personalBtn.BorderColor = Color.FromHex("#1aa6e6");
            personalBtn.BorderWidth = 1;
            personalBtn.Style = (Style)(Application.Current.Resources["BusinessButtonStyle"]);


            personalView.IsVisible = false;
            companyView.IsVisible = true;

            // Shorter row than the 3000 used in personal mode.
            rowDefine.Height = 1800;
        }

        /// <summary>
        /// Pic1 to Pic11 share this flow: the action sheet offers the album or the camera, and the
        /// chosen image is shown in the button. Cancel ("取消") and dismissing the sheet (null) both
        /// return without a change.
        /// </summary>
        private async void Pic1_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                // The picked photo is kept in mediaFile1 as a camera shot is, for the upload check.
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });
                // PickPhotoAsync yields null when the user backs out of the picker. Returning here
                // leaves mediaFile1 and the preview unchanged, so an earlier choice survives.
                if (currentPhoto == null)
                {
                    return;
                }

                // Converting the picker result to a MediaFile gives both branches the same field
                // type. Upload_Clicked can then call GetStream without knowing where the photo
                // came from.
                mediaFile1 = await OtherMethods.GetPhotoAsMediaFile(currentPhoto);
                // The lambda reads the field each time the image source asks for a stream, not a
                // copy taken at this moment.
                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());

            }
            else
            {
                // The camera path requires a camera that can take photos.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    // The alert is awaited before returning. mediaFile1 keeps any earlier picture.
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                // SaveToAlbum also keeps a copy of the shot in the device's photo album. The same
                // options are repeated in every picture handler.
                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });
                // A null result means the capture was cancelled. The earlier picture, if any,
                // stays selected.
                if (file == null)
                {
                    return;
                }
                mediaFile1 = file;

                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());

            }


        }

        /// <summary>
        /// Same flow as Pic1_Clicked, storing into mediaFile2 and previewing in Pic2. Personal mode
        /// requires this picture.
        /// </summary>
        private async void Pic2_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });
                if (currentPhoto == null)
                {
                    return;
                }

                mediaFile2 = await OtherMethods.GetPhotoAsMediaFile(currentPhoto);
                Pic2.Source = ImageSource.FromStream(() => mediaFile2.GetStream());

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });
                if (file == null)
                {
                    return;
                }
                mediaFile2 = file;

                Pic2.Source = ImageSource.FromStream(() => mediaFile2.GetStream());

            }
        }

        /// <summary>
        /// Same flow as Pic1_Clicked, storing into mediaFile3 and previewing in Pic3. Personal mode
        /// requires this picture.
        /// </summary>
        private async void Pic3_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });
                if (currentPhoto == null)
                {
                    return;
                }

                mediaFile3 = await OtherMethods.GetPhotoAsMediaFile(currentPhoto);
                Pic3.Source = ImageSource.FromStream(() => mediaFile3.GetStream());

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });
                if (file == null)
                {
                    return;
                }
                mediaFile3 = file;

                Pic3.Source = ImageSource.FromStream(() => mediaFile3.GetStream());

            }
        }

        /// <summary>
        /// Same flow as Pic1_Clicked, storing into mediaFile4 and previewing in Pic4. This is the
        /// last of the four pictures personal mode requires.
        /// </summary>
        private async void Pic4_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });
                if (currentPhoto == null)
                {
                    return;
                }

                mediaFile4 = await OtherMethods.GetPhotoAsMediaFile(currentPhoto);
                Pic4.Source = ImageSource.FromStream(() => mediaFile4.GetStream());

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });
                if (file == null)
                {
                    return;
                }
                mediaFile4 = file;

                Pic4.Source = ImageSource.FromStream(() => mediaFile4.GetStream());

            }
        }

        /// <summary>
        /// Same flow as Pic1_Clicked, storing into mediaFile5. This is the first of the personal
        /// pictures of which at least one must be set.
        /// </summary>
        private async void Pic5_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });
                if (currentPhoto == null)
                {
                    return;
                }

                // Only a successful pick reaches this assignment. A cancelled pick leaves
                // mediaFile5 null or as it was.
                mediaFile5 = await OtherMethods.GetPhotoAsMediaFile(currentPhoto);
                Pic5.Source = ImageSource.FromStream(() => mediaFile5.GetStream());

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });
                if (file == null)
                {
                    return;
                }
                mediaFile5 = file;

                Pic5.Source = ImageSource.FromStream(() => mediaFile5.GetStream());

            }
        }

        /// <summary>
        /// Same flow as Pic1_Clicked, storing into mediaFile6, one of the personal "at least one"
        /// group.
        /// </summary>
        private async void Pic6_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });
                if (currentPhoto == null)
                {
                    return;
                }

                mediaFile6 = await OtherMethods.GetPhotoAsMediaFile(currentPhoto);
                Pic6.Source = ImageSource.FromStream(() => mediaFile6.GetStream());

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });
                if (file == null)
                {
                    return;
                }
                mediaFile6 = file;

                Pic6.Source = ImageSource.FromStream(() => mediaFile6.GetStream());

            }
        }

        /// <summary>
        /// Same flow as Pic1_Clicked, storing into mediaFile7, one of the personal "at least one"
        /// group.
        /// </summary>
        private async void Pic7_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });
                if (currentPhoto == null)
                {
                    return;
                }

                mediaFile7 = await OtherMethods.GetPhotoAsMediaFile(currentPhoto);
                Pic7.Source = ImageSource.FromStream(() => mediaFile7.GetStream());

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });
                if (file == null)
                {
                    return;
                }
                mediaFile7 = file;

                Pic7.Source = ImageSource.FromStream(() => mediaFile7.GetStream());

            }
        }

        /// <summary>
        /// Same flow as Pic1_Clicked, storing into mediaFile8, the last of the personal "at least
        /// one" group.
        /// </summary>
        private async void Pic8_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });
                if (currentPhoto == null)
                {
                    return;
                }

                mediaFile8 = await OtherMethods.GetPhotoAsMediaFile(currentPhoto);
                Pic8.Source = ImageSource.FromStream(() => mediaFile8.GetStream());

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });
                if (file == null)
                {
                    return;
                }
                mediaFile8 = file;

                Pic8.Source = ImageSource.FromStream(() => mediaFile8.GetStream());

            }
        }
        /// <summary>
        /// Same flow as Pic1_Clicked, storing into mediaFile9. Company mode requires it and sends
        /// it as PicData1.
        /// </summary>
        private async void Pic9_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });
                if (currentPhoto == null)
                {
                    return;
                }

                // mediaFile9 is read only by the company branch of Upload_Clicked. A picture set
                // here is ignored while personal mode is shown.
                mediaFile9 = await OtherMethods.GetPhotoAsMediaFile(currentPhoto);
                Pic9.Source = ImageSource.FromStream(() => mediaFile9.GetStream());

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });
                if (file == null)
                {
                    return;
                }
                mediaFile9 = file;

                Pic9.Source = ImageSource.FromStream(() => mediaFile9.GetStream());

            }
        }

        /// <summary>
        /// Same flow as Pic1_Clicked, storing into mediaFile10. Company mode requires it and sends
        /// it as PicData2.
        /// </summary>
        private async void Pic10_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });
                if (currentPhoto == null)
                {
                    return;
                }

                mediaFile10 = await OtherMethods.GetPhotoAsMediaFile(currentPhoto);
                Pic10.Source = ImageSource.FromStream(() => mediaFile10.GetStream());

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });
                if (file == null)
                {
                    return;
                }
                mediaFile10 = file;

                Pic10.Source = ImageSource.FromStream(() => mediaFile10.GetStream());

            }
        }


        /// <summary>
        /// Same flow as Pic1_Clicked, storing into mediaFile11. Company mode requires it and sends
        /// it as PicData3.
        /// </summary>
        private async void Pic11_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                var currentPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
                {
                    Title = "请选一张照片"
                });
                if (currentPhoto == null)
                {
                    return;
                }

                mediaFile11 = await OtherMethods.GetPhotoAsMediaFile(currentPhoto);
                Pic11.Source = ImageSource.FromStream(() => mediaFile11.GetStream());

            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Low
                });
                if (file == null)
                {
                    return;
                }
                // The preview lambda below reads this field, so the assignment must come first.
                mediaFile11 = file;

                Pic11.Source = ImageSource.FromStream(() => mediaFile11.GetStream());

            }
        }

        /// <summary>
        /// Validates in a fixed order: text fields of the visible view, then the required pictures,
        /// then encoding and upload. Each failed check pushes one popup and returns before any
        /// bytes are read or anything is sent. Only the first failure is reported.
        /// </summary>
        private async void Upload_Clicked(object sender, EventArgs e)
        {
            // Sent as a quoted JSON string, "true" or "false", not a JSON boolean. Each upload
            // branch assigns it again.
            string isCompany = "false";

            // The text checks reject an Entry never typed in (null) or typed in and then cleared
            // ("").
            if (personalView.IsVisible == true)
            {
                // All four personal fields must be non-empty. A single empty one blocks the
                // upload.
                if (string.IsNullOrEmpty(personalName.Text) || string.IsNullOrEmpty(personalPhone.Text) || string.IsNullOrEmpty(personalAddress.Text) || string.IsNullOrEmpty(personalCID.Text))
                {
                    SimpleDialogNoTitle simpleDialogNoTitle = new SimpleDialogNoTitle("请完善资料！", "");

                    // The popup is pushed and the method returns, so no picture check or upload
                    // follows.
                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle);
                    return;
                }


            }
            // Tested independently of the personal check. Only the visibility of companyView
            // decides whether these six fields, tax number included, are required.
            if (companyView.IsVisible == true)
            {
                if (string.IsNullOrEmpty(companyApplyName.Text) || string.IsNullOrEmpty(companyName.Text) || string.IsNullOrEmpty(companyTaxNum.Text) || string.IsNullOrEmpty(companyPhone.Text) || string.IsNullOrEmpty(companyAddress.Text) || string.IsNullOrEmpty(companyCID.Text))
                {
                    SimpleDialogNoTitle simpleDialogNoTitle = new SimpleDialogNoTitle("请完善资料！", "");

                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle);
                    return;
                }

            }


            // This test picks the upload branch. Whenever personalView is hidden, the else branch
            // runs, without testing companyView again.
            if (personalView.IsVisible == true)
            {
                isCompany = "false";

                // With ||, any one missing picture among mediaFile1 to mediaFile4 stops the
                // upload.
                if (mediaFile1 == null || mediaFile2 == null || mediaFile3 == null || mediaFile4 == null)
                {
                    SimpleDialogNoTitle simpleDialogNoTitle = new SimpleDialogNoTitle("请上传双方身份证照片", "");

                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle);
                    return;

                }
                // With &&, this fails only when all four are missing. For example, setting only
                // mediaFile7 passes, and b5, b6 and b8 become empty arrays.
                if (mediaFile5 == null && mediaFile6 == null && mediaFile7 == null && mediaFile8 == null)
                {
                    SimpleDialogNoTitle simpleDialogNoTitle = new SimpleDialogNoTitle("请至少上传一张相关文件图片", "");

                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle);
                    return;

                }

                // The required pictures are read only now, after both picture checks, so GetStream
                // is never called on a null field here.
                b1 = OtherMethods.GetImageStreamAsBytes(mediaFile1.GetStream());
                b2 = OtherMethods.GetImageStreamAsBytes(mediaFile2.GetStream());
                b3 = OtherMethods.GetImageStreamAsBytes(mediaFile3.GetStream());
                b4 = OtherMethods.GetImageStreamAsBytes(mediaFile4.GetStream());

                // An empty array encodes to an empty Base64 string, so an unset picture is sent as
                // "PicData5":"".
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

                // The JSON is assembled by string concatenation, so field text goes through
                // OtherMethods.JsonEscape. "CompanyName" and "IDCard" are always sent empty in
                // this mode, and no "TaxNum" key is sent. The second argument, "AccChange",
                // matches the postID in the body.
                string result = await Task.Run(() => WebMethods.uploadMethod(
                    "{\r\n    \"postID\":\"AccChange\"," +
                    "\r\n    \"ifCompany\":\"" + isCompany + "\"," +
                    "\r\n    \"Name\":\"" + OtherMethods.JsonEscape(personalName.Text) + "\"," +
                    "\r\n    \"CompanyName\":\"" + "" + "\"," +
                    "\r\n    \"PhoneNumber\":\"" + OtherMethods.JsonEscape(personalPhone.Text) + "\"," +
                    "\r\n    \"Address\":\"" + OtherMethods.JsonEscape(personalAddress.Text) + "\"," +
                    "\r\n    \"IDCard\":\"" + "" + "\"," +
                    "\r\n    \"ID\":\"" + ID + "\"," +
                    "\r\n    \"CID\":\"" + OtherMethods.JsonEscape(personalCID.Text) + "\"," +
                    "\r\n    \"PicData1\":\"" + Convert.ToBase64String(b1) + "\"," +
                    "\r\n    \"PicData2\":\"" + Convert.ToBase64String(b2) + "\"," +
                    "\r\n    \"PicData3\":\"" + Convert.ToBase64String(b3) + "\"," +
                    "\r\n    \"PicData4\":\"" + Convert.ToBase64String(b4) + "\"," +
                    "\r\n    \"PicData5\":\"" + Convert.ToBase64String(b5) + "\"," +
                    "\r\n    \"PicData6\":\"" + Convert.ToBase64String(b6) + "\"," +
                    "\r\n    \"PicData7\":\"" + Convert.ToBase64String(b7) + "\"," +
                    "\r\n    \"PicData8\":\"" + Convert.ToBase64String(b8) + "\"" +
                    "\r\n}", "AccChange"));


                // The string returned by uploadMethod is shown as it is, whether it reports
                // success or failure. The page does not inspect it.
                SimpleDialogNoTitle resultDialog = new SimpleDialogNoTitle(result, "");

                // The await after Task.Run returns here on the UI context, so the popup is pushed
                // from the UI thread.
                await PopupNavigation.Instance.PushAsync(resultDialog);

            }
            else
            {
                // Company branch: only pictures 9 to 11 are checked and sent. Pictures 1 to 8 are
                // ignored even when set.
                isCompany = "true";


                // All three company pictures are required. Any one missing stops the upload with a
                // single popup.
                if (mediaFile9 == null || mediaFile10 == null || mediaFile11 == null)
                {
                    SimpleDialogNoTitle simpleDialogNoTitle = new SimpleDialogNoTitle("请上传所有要求资料", "");

                    await PopupNavigation.Instance.PushAsync(simpleDialogNoTitle);
                    return;

                }

                // Reached only when all three fields are non-null, so each GetStream call has a
                // file behind it.
                b9 = OtherMethods.GetImageStreamAsBytes(mediaFile9.GetStream());
                b10 = OtherMethods.GetImageStreamAsBytes(mediaFile10.GetStream());
                b11 = OtherMethods.GetImageStreamAsBytes(mediaFile11.GetStream());


                // Same key layout as the personal body, with these differences: Name comes from
                // the applicant field, CompanyName is filled, TaxNum is added, PicData1 to
                // PicData3 carry b9 to b11, and PicData4 to PicData8 are written as empty strings.
                // The upload itself runs on a thread-pool thread through Task.Run.
                string result = await Task.Run(() => WebMethods.uploadMethod(
                    "{\r\n    \"postID\":\"AccChange\"," +
                    "\r\n    \"ifCompany\":\"" + isCompany + "\"," +
                     "\r\n    \"Name\":\"" + OtherMethods.JsonEscape(companyApplyName.Text) + "\"," +
                    "\r\n    \"CompanyName\":\"" + OtherMethods.JsonEscape(companyName.Text) + "\"," +
                    "\r\n    \"PhoneNumber\":\"" + OtherMethods.JsonEscape(companyPhone.Text) + "\"," +
                    "\r\n    \"Address\":\"" + OtherMethods.JsonEscape(companyAddress.Text) + "\"," +
                    "\r\n    \"IDCard\":\"" + "" + "\"," +
                    "\r\n    \"ID\":\"" + ID + "\"," +
                    "\r\n    \"CID\":\"" + OtherMethods.JsonEscape(companyCID.Text) + "\"," +
                    "\r\n    \"TaxNum\":\"" + OtherMethods.JsonEscape(companyTaxNum.Text) + "\"," +
                    "\r\n    \"PicData1\":\"" + Convert.ToBase64String(b9) + "\"," +
                    "\r\n    \"PicData2\":\"" + Convert.ToBase64String(b10) + "\"," +
                    "\r\n    \"PicData3\":\"" + Convert.ToBase64String(b11) + "\"," +
                    "\r\n    \"PicData4\":\"" + "" + "\"," +
                    "\r\n    \"PicData5\":\"" + "" + "\"," +
                    "\r\n    \"PicData6\":\"" + "" + "\"," +
                    "\r\n    \"PicData7\":\"" + "" + "\"," +
                    "\r\n    \"PicData8\":\"" + "" + "\"" +
                    "\r\n}", "AccChange"));
                // As in the personal branch, the returned text goes straight into the popup
                // without any check.
                SimpleDialogNoTitle resultDialog = new SimpleDialogNoTitle(result, "");

                await PopupNavigation.Instance.PushAsync(resultDialog);
            }
        }
    }
}
