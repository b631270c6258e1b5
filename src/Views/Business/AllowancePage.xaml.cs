/*
 * Lets the user submit an allowance request with four photos. Each of the four Pic handlers offers
 * an action sheet to pick a photo from the album or take one with the camera. It stores the result
 * in its own MediaFile field and shows it on the matching image control. Upload_Clicked reads
 * those four fields, so photos must be chosen before upload. It checks the personal text fields,
 * converts each photo to bytes and Base64, posts a JSON body through WebMethods.uploadMethod on a
 * background task, and shows the returned string in a popup.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.Serialization.Json;
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using WaterApp.Helpers.Webs;
using WaterApp.Helpers.Others;

namespace WaterApp.Views.Business
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllowancePage : ContentPage
    {
        /// <summary>
        /// Static, so every instance shares it; each constructor call overwrites it, and
        /// Upload_Clicked reads it only at send time.
        /// </summary>
        public static string ID { get; set; }
        public static bool ifDelete { get; set; }
        /// <summary>
        /// b1 to b3 here and b4 below hold byte copies of the four photos; only Upload_Clicked
        /// fills them, just before Base64 encoding, and they stay null until an upload reaches that
        /// step.
        /// </summary>
        public byte[] b1;
        public byte[] b2;
        public byte[] b3;
        /// <summary>
        /// The chosen photo for each of the four slots, null until the matching Pic handler
        /// succeeds; a later pick replaces it, while a cancelled pick leaves it unchanged.
        /// </summary>
        private MediaFile mediaFile1;
        private MediaFile mediaFile2;
        private MediaFile mediaFile3;
        private MediaFile mediaFile4;
        public byte[] b4;

        public AllowancePage(string id)
        {
            InitializeComponent();
            // Because ID is static, the id passed to the page constructed last is the one any
            // upload sends.
            ID = id;
            ifDelete = false;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Fills photo slot 1. Cancel, a dismissed sheet, a closed picker or camera, or a missing
        /// camera each return without touching mediaFile1.
        /// </summary>
        private async void Pic1_Clicked(object sender, EventArgs e)
        {
            // The sheet returns the tapped button's text, or null when dismissed without a choice;
            // any answer other than cancel, null or the album option falls through to the camera
            // branch.
            var actionSheet = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (actionSheet == "取消" || actionSheet == null)
            {
                return;
            }
            else if (actionSheet == "相册选择")
            {
                // Xamarin.Essentials returns null here when the user closes the picker without
                // choosing.
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "请选一张照片"
                });
                if (photo == null)
                {
                    return;
                }
                // Converts the picked FileResult into a MediaFile, so both branches store the same
                // type that Upload_Clicked reads.
                mediaFile1 = await OtherMethods.GetPhotoAsMediaFile(photo);
                // The lambda reads the mediaFile1 field when the image asks for a stream, not when
                // the source is built, so each load opens a fresh stream on whatever photo the
                // field then holds.
                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());
            }
            else
            {
                // Both the camera and photo-capture support checks must pass before a photo is
                // taken.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                // SaveToAlbum also keeps a copy of each photo in the device album. TakePhotoAsync
                // may return null if the user backs out of the camera; the earlier photo is kept.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium
                });
                if (file == null)
                {
                    return;
                }
                mediaFile1 = file;
                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());
            }
        }
        /// <summary>
        /// Same flow as Pic1_Clicked for slot 2: fills mediaFile2 and shows it on Pic2.
        /// </summary>
        private async void Pic2_Clicked(object sender, EventArgs e)
        {
            var actionSheet = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (actionSheet == "取消" || actionSheet == null)
            {
                return;
            }
            else if (actionSheet == "相册选择")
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

                var file = await CrossMedia.Current.TakePhotoAsync(new StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium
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
        /// Same flow as Pic1_Clicked for slot 3: fills mediaFile3 and shows it on Pic3.
        /// </summary>
        private async void Pic3_Clicked(object sender, EventArgs e)
        {
            var actionSheet = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (actionSheet == "取消" || actionSheet == null)
            {
                return;
            }
            else if (actionSheet == "相册选择")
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

                var file = await CrossMedia.Current.TakePhotoAsync(new StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium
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
        /// Same flow as Pic1_Clicked for slot 4: fills mediaFile4 and shows it on Pic4.
        /// </summary>
        private async void Pic4_Clicked(object sender, EventArgs e)
        {
            var actionSheet = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (actionSheet == "取消" || actionSheet == null)
            {
                return;
            }
            else if (actionSheet == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "请选一张照片"
                });
                if (photo == null)
                {
                    return;
                }
                mediaFile4 = await OtherMethods.GetPhotoAsMediaFile(photo);
                Pic4.Source = ImageSource.FromStream(() => mediaFile4.GetStream());
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium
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
        /// Builds and sends one allowance request. Checks run in order: text fields, then all four
        /// photos, then image encoding and upload; any failed check shows a popup and returns
        /// before anything is sent.
        /// </summary>
        private async void Upload_Clicked(object sender, EventArgs e)
        {
            // Sent as the ifCompany value in the JSON body; the personal path sends "false".
            string isBusiness = "false";

            // An Entry never typed into (null) or typed into and then cleared ("") is rejected.
            if (personalView.IsVisible==true && (string.IsNullOrEmpty(personalName.Text) || string.IsNullOrEmpty(personalPhone.Text)||string.IsNullOrEmpty(personalCID.Text)))
            {
                // Returning right after pushing the popup means no photo is read or encoded and
                // nothing is sent.
                var s = new SimpleDialogNoTitle("请完善资料！", "");
                await PopupNavigation.Instance.PushAsync(s, true);
                return;
            }

            // The text-field check above applies only while the personal form is visible; the
            // photo check, encoding and upload below also run only in that case.
            if (personalView.IsVisible == true)
            {
                isBusiness = "false";

                // The album and camera branches of each Pic handler assign these fields.
                if (mediaFile1 == null || mediaFile2 == null || mediaFile3==null || mediaFile4==null)
                {
                    var s = new SimpleDialogNoTitle("请上传所有要求资料", "");
                    await PopupNavigation.Instance.PushAsync(s, true);
                    return;
                }
                // Each call opens a new stream on the stored photo, so the preview streams handed
                // to the image buttons stay separate from these.
                b1 = OtherMethods.GetImageStreamAsBytes(mediaFile1.GetStream());
                b2 = OtherMethods.GetImageStreamAsBytes(mediaFile2.GetStream());
                b3 = OtherMethods.GetImageStreamAsBytes(mediaFile3.GetStream());
                b4 = OtherMethods.GetImageStreamAsBytes(mediaFile4.GetStream());

                // The body is built by string concatenation. Typed text goes through
                // OtherMethods.JsonEscape and each photo is sent as Base64; the company and
                // address fields and PicData5 to PicData8 are sent empty. Base64 turns every 3
                // bytes into 4 characters, so a 300 KB photo adds about 400 KB to the body.
                // Task.Run keeps the upload off the UI thread, and the string it returns becomes
                // the popup's message.
                var s2 = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod("{\r\n    \"postID\":\"Allowance\",\r\n    \"ifCompany\":\"" + isBusiness + "\",\r\n    \"Name\":\"" + OtherMethods.JsonEscape(personalName.Text) + "\",\r\n    \"CompanyName\":\"\",\r\n    \"PhoneNumber\":\"" + OtherMethods.JsonEscape(personalPhone.Text) + "\",\r\n    \"Address\":\"\",\r\n    \"IDCard\":\"\",\r\n    \"ID\":\"" + ID + "\",\r\n    \"CID\":\"" + OtherMethods.JsonEscape(personalCID.Text) + "\",\r\n    \"PicData1\":\"" + Convert.ToBase64String(b1) + "\",\r\n    \"PicData2\":\"" + Convert.ToBase64String(b2) + "\",\r\n    \"PicData3\":\"" + Convert.ToBase64String(b3) + "\",\r\n    \"PicData4\":\"" + Convert.ToBase64String(b4) + "\",\r\n    \"PicData5\":\"\",\r\n    \"PicData6\":\"\",\r\n    \"PicData7\":\"\",\r\n    \"PicData8\":\"\"\r\n}", "Allowance")), "");
                // Shown only after the upload finishes. Fields and photos are left as they were,
                // so tapping upload again sends the same data again.
                await PopupNavigation.Instance.PushAsync(s2, true);

            }
            else
            {
                isBusiness = "true";
            }
        }
    }
}
