/*
 * Lets a user apply for a new account as either a person or a company, attach photos, and send the
 * application to a server. Two toggle handlers swap which of the personal and company views is
 * visible. That visibility later decides which fields upload_Clicked validates and which payload
 * it builds. Three photo handlers each fill one MediaFile field from the photo library or the
 * camera and show a preview. upload_Clicked reads those fields, turns them into base64, builds a
 * JSON string with the user's text passed through JsonEscape, and shows the server's reply in a
 * popup.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WaterApp.Helpers.Webs;
using System.IO;
using WaterApp.Helpers.Others;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Text;

namespace WaterApp.Views.Business
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewAccPage : ContentPage
    {
        /// <summary>
        /// Byte copies of the photos, made by upload_Clicked just before sending. b1 and b2 are the
        /// personal photos and b3 is the company one; each is overwritten on every send.
        /// </summary>
        public byte[] b1;
        public byte[] b2;
        public byte[] b3;
        /// <summary>
        /// Hold the latest photo chosen for each slot: 1 and 2 for the personal view, 3 for the
        /// company view. Each is null until a photo is picked or taken, and a cancelled pick keeps
        /// the earlier value.
        /// </summary>
        private MediaFile mediaFile1;
        private MediaFile mediaFile2;
        private MediaFile mediaFile3;
        /// <summary>
        /// Static, so one value is shared by every NewAccPage. Each new page overwrites it in its
        /// constructor, and upload_Clicked reads it at send time as the JSON "ID" value.
        /// </summary>
        public static string ID
        {
            get; set;
        }

        public static bool ifDelete
        {
            get; set;
        }




        public interface IPhotoPickerService
        {
            Task<Stream> GetImageStreamAsync();
        }



        /// <summary>
        /// Stores the given id as the shared ID and resets ifDelete to false.
        /// </summary>
        public NewAccPage(string id)
        {
            this.InitializeComponent();
            ID = id;
            ifDelete = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


        }

        /// <summary>
        /// Fills the company slot (mediaFile3, preview Pic3). A null action-sheet answer is treated
        /// like the cancel button, and any answer other than cancel or the album option takes the
        /// camera path.
        /// </summary>
        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            string actionSheet = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (actionSheet == "取消" || actionSheet == null)
            {
                return;
            }
            else if (actionSheet == "相册选择")
            {
                var pickPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
                if (pickPhoto == null)
                {
                    return;
                }
                // OtherMethods.GetPhotoAsMediaFile converts the library result into a MediaFile,
                // so both paths leave the same field type for upload_Clicked.
                mediaFile3 = await OtherMethods.GetPhotoAsMediaFile(pickPhoto);
                // The stream factory reads the field when it runs, not a copy taken now, so it
                // returns a stream over whatever mediaFile3 holds at that moment.
                Pic3.Source = ImageSource.FromStream(() => mediaFile3.GetStream());
            }
            else
            {
                // Both checks must pass. Otherwise the user is told no camera is available, and
                // the earlier photo stays.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }


                // SaveToAlbum also keeps a copy of the capture in the device's photo album.
                var storeOptions = new StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium,


                };

                // Plugin.Media returns null when the user cancels the capture; the earlier photo is
                // kept.
                var file = await CrossMedia.Current.TakePhotoAsync(storeOptions);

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
        /// Same flow as ImageButton_Clicked, but fills the first personal slot: mediaFile1 and its
        /// preview Pic1.
        /// </summary>
        private async void ImageButton_Clicked_1(object sender, EventArgs e)
        {
            string actionSheet = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (actionSheet == "取消" || actionSheet == null)
            {
                return;
            }
            else if (actionSheet == "相册选择")
            {
                var pickPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
                if (pickPhoto == null)
                {
                    return;
                }
                mediaFile1 = await OtherMethods.GetPhotoAsMediaFile(pickPhoto);
                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }


                var storeOptions = new StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium,


                };

                var file = await CrossMedia.Current.TakePhotoAsync(storeOptions);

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
        /// Switches to company mode. The company button gets the filled background style with white
        /// text, the personal button gets the outlined style, and only companyView is shown;
        /// upload_Clicked branches on this visibility.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            companyBtn.Style = Application.Current.Resources["MainMenuOrModalBackgroundStyle"] as Style;
            companyBtn.TextColor = Color.White;
            personalBtn.BorderColor = Color.FromHex("#1aa6e6");
            personalBtn.TextColor = Color.FromHex("#076693");
            personalBtn.BorderWidth = 1;
            personalBtn.Style = Application.Current.Resources["BusinessButtonStyle"] as Style;
            personalView.IsVisible = false;
            companyView.IsVisible = true;
           

        }

        /// <summary>
        /// Mirror of Button_Clicked that switches back to personal mode by swapping the two styles
        /// and showing only personalView.
        /// </summary>
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            companyBtn.Style = Application.Current.Resources["BusinessButtonStyle"] as Style;
            companyBtn.TextColor = Color.FromHex("#076693");
            companyBtn.BorderColor = Color.FromHex("#1aa6e6");
            personalBtn.Style = Application.Current.Resources["MainMenuOrModalBackgroundStyle"] as Style;
            personalBtn.TextColor = Color.White;
            personalView.IsVisible = true;
            companyView.IsVisible = false;
           
        }




        /// <summary>
        /// Same flow as ImageButton_Clicked, but fills the second personal slot: mediaFile2 and its
        /// preview Pic2.
        /// </summary>
        private async void uploadID1_Clicked(object sender, EventArgs e)
        {
            string actionSheet = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (actionSheet == "取消" || actionSheet == null)
            {
                return;
            }
            else if (actionSheet == "相册选择")
            {
                var pickPhoto = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
                if (pickPhoto == null)
                {
                    return;
                }
                mediaFile2 = await OtherMethods.GetPhotoAsMediaFile(pickPhoto);
                Pic2.Source = ImageSource.FromStream(() => mediaFile2.GetStream());
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }


                var storeOptions = new StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium,


                };

                var file = await CrossMedia.Current.TakePhotoAsync(storeOptions);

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

        private static string JsonEscape(string s)
        {
            if (s == null)
            {
                return "";
            }
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    default:
                        if (c < 0x20)
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Validates, encodes and sends the application, then shows the server's reply. All text
        /// checks run before any photo check, so missing fields are reported first. Every failed
        /// check shows a popup and returns without sending anything.
        /// </summary>
        private async void upload_Clicked(object sender, EventArgs e)
        {
            // Inserted inside quotes, so the payload carries the string "false" or "true", not a
            // JSON boolean.
            string ifc = "false";
            if (personalView.IsVisible == true)
            {
                // An Entry never typed into (null) or typed into and then cleared ("") is
                // rejected.
                if (string.IsNullOrEmpty(personalName.Text) || string.IsNullOrEmpty(personalPhone.Text) || string.IsNullOrEmpty(personalAddress.Text))
                {

                    SimpleDialogNoTitle simi = new SimpleDialogNoTitle("请完善资料！", "");
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(simi, true);
                    return;
                }
            }
            if (companyView.IsVisible == true)
            {
                // Company mode needs all five entries to be non-empty, under the same
                // null-or-empty rule as the personal check.
                if (string.IsNullOrEmpty(companyAppName.Text) || string.IsNullOrEmpty(companyName.Text) || string.IsNullOrEmpty(companyTaxID.Text) || string.IsNullOrEmpty(companyPhone.Text) || string.IsNullOrEmpty(companyAddress.Text))
                {

                    SimpleDialogNoTitle simi = new SimpleDialogNoTitle("请完善资料！", "");
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(simi, true);
                    return;
                }
            }


            // The personal branch runs whenever personalView is visible. Otherwise the company
            // branch runs, as it does after Button_Clicked.
            if (personalView.IsVisible == true)
            {
                ifc = "false";
                // A personal application needs both ID-card sides, front (Pic1) and back (Pic2),
                // and only the picked or captured MediaFile fields are checked here.
                if (mediaFile1 == null|| mediaFile2 == null)
                {
                    SimpleDialogNoTitle simi = new SimpleDialogNoTitle("请上传身份证照片", "");
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(simi, true);
                    return;
                                    }
                // Each GetStream call opens a fresh stream over the stored photo, so reading it
                // here does not depend on the streams the previews used.
                b1 = OtherMethods.GetImageStreamAsBytes(mediaFile1.GetStream());
                b2 = OtherMethods.GetImageStreamAsBytes(mediaFile2.GetStream());
                // Task.Run keeps the upload off the UI thread, and its result becomes the popup's
                // message. Base64 output uses only letters, digits, +, / and =, so it needs no
                // JsonEscape, while every user-typed value and ID does. CompanyName and IDCard are
                // sent empty in personal mode.
                SimpleDialogNoTitle sim = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod(@"{
    ""postID"":""NewAcc"",
    ""ifCompany"":""" + ifc + @""",
    ""Name"":""" + JsonEscape(personalName.Text) + @""",
    ""CompanyName"":"""",
    ""PhoneNumber"":""" + JsonEscape(personalPhone.Text) + @""",
    ""Address"":""" + JsonEscape(personalAddress.Text) + @""",
    ""IDCard"":"""",
    ""ID"":""" + JsonEscape(ID) + @""",
    ""PicData1"":""" + Convert.ToBase64String(b1) + @""",
    ""PicData2"":""" + Convert.ToBase64String(b2) + @"""
}", "NewAcc")), "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(sim, true);

            }
            else
            {
                // Company mode sends one photo: its bytes go in PicData1, and PicData2 is sent
                // empty.
                ifc = "true";
                if (mediaFile3 == null)
                {
                    SimpleDialogNoTitle simi = new SimpleDialogNoTitle("请上传营业执照", "");
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(simi, true);
                    return;
                }
                b3 = OtherMethods.GetImageStreamAsBytes(mediaFile3.GetStream());
                // Name carries companyAppName and CompanyName carries companyName, while IDCard
                // stays empty as in personal mode.
                SimpleDialogNoTitle sim = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod(@"{
    ""postID"":""NewAcc"",
    ""ifCompany"":""" + ifc + @""",
    ""Name"":""" + JsonEscape(companyAppName.Text) + @""",
    ""CompanyName"":""" + JsonEscape(companyName.Text) + @""",
    ""PhoneNumber"":""" + JsonEscape(companyPhone.Text) + @""",
    ""Address"":""" + JsonEscape(companyAddress.Text) + @""",
    ""IDCard"":"""",
    ""ID"":""" + JsonEscape(ID) + @""",
    ""PicData1"":""" + Convert.ToBase64String(b3) + @""",
    ""PicData2"":""""
}", "NewAcc")), "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(sim, true);
            }
        }
    }


}
