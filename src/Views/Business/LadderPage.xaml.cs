/*
 * Collects a person's details and up to six photos, then posts them as one hand-built JSON string
 * and shows the reply in a popup. Each PicN_Clicked handler fills its own mediaFileN field and
 * preview, from either the gallery or the camera. Upload_Clicked then checks the text fields,
 * requires photo 1, reads every chosen photo into the b1–b6 byte arrays (an empty array for a slot
 * left unfilled) and sends them Base64-encoded with the escaped text. The static ID set by the
 * constructor is shared by every LadderPage and goes into the request body.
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
    public partial class LadderPage : ContentPage
    {
        /// <summary>
        /// The id is written to a static property, so it is shared by all instances: the page built
        /// most recently decides which ID every later upload sends.
        /// </summary>
        public LadderPage(string id)
        {
            // Must run before anything touches Pic1–Pic6, personalView or the personal entry
            // fields, because those XAML-named elements are only assigned here.
            InitializeComponent();
            ID = id;
            // ifDelete is static, so each new page resets it for every instance; nothing in this
            // class reads it.
            ifDelete = false;
        }
        public static string ID { get; set; }
        public static bool ifDelete { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        /// <summary>
        /// Filled only inside Upload_Clicked, just before sending; they hold the raw image bytes
        /// that are then Base64-encoded into PicData1–PicData6.
        /// </summary>
        public byte[] b1, b2, b3, b4, b5, b6;
        /// <summary>
        /// Stays null until the user picks or takes a photo for slot 1; Upload_Clicked refuses to
        /// send while it is null.
        /// </summary>
        private MediaFile mediaFile1;
        private MediaFile mediaFile2;
        private MediaFile mediaFile3;
        private MediaFile mediaFile4;
        private MediaFile mediaFile5;
        private MediaFile mediaFile6;

        /// <summary>
        /// Each picture button lets the user pick from the gallery or take a camera photo. The
        /// preview goes into the matching ImageButton, and the picked or taken photo is kept in the
        /// matching mediaFile field.
        /// </summary>
        private async void Pic1_Clicked(object sender, EventArgs e)
        {
            // The action sheet returns the text of the tapped button; a null result is treated the
            // same as tapping cancel.
            var action = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");
            if (action == "取消" || action == null)
            {
                return;
            }
            else if (action == "相册选择")
            {
                // The gallery path goes through Xamarin.Essentials, and
                // OtherMethods.GetPhotoAsMediaFile turns its result into a MediaFile so both paths
                // store the same type.
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
                if (photo == null)
                {
                    return;
                }
                mediaFile1 = await OtherMethods.GetPhotoAsMediaFile(photo);
                // FromStream takes a factory, so GetStream is called each time the image loads;
                // the lambda captures the field, so it reads whatever mediaFile1 holds at that
                // moment.
                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());
            }
            else
            {
                // Both checks must pass before the camera is opened; otherwise the user gets an
                // alert and the slot keeps its previous photo.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                // SaveToAlbum also stores a copy of the new photo in the device gallery.
                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = Plugin.Media.Abstractions.VideoQuality.Medium
                });
                // A null result, for example when the user backs out of the camera, leaves the
                // earlier photo and preview untouched.
                if (file == null)
                {
                    return;
                }
                mediaFile1 = file;
                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());
            }
        }
        /// <summary>
        /// Same flow as Pic1_Clicked, writing to mediaFile2 and the Pic2 preview.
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
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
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
                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = Plugin.Media.Abstractions.VideoQuality.Medium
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
        /// Same flow as Pic1_Clicked, writing to mediaFile3 and the Pic3 preview.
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
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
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
                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = Plugin.Media.Abstractions.VideoQuality.Medium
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
        /// Same flow as Pic1_Clicked, writing to mediaFile4 and the Pic4 preview.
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
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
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
                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                {
                    SaveToAlbum = true,
                    Quality = Plugin.Media.Abstractions.VideoQuality.Medium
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
        /// Same flow as Pic1_Clicked, writing to mediaFile5 and the Pic5 preview.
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
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
                if (photo == null)
                {
                    return;
                }
                mediaFile5 = await OtherMethods.GetPhotoAsMediaFile(photo);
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
                    Quality = Plugin.Media.Abstractions.VideoQuality.Medium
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
        /// Same flow as Pic1_Clicked, writing to mediaFile6 and the Pic6 preview.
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
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "请选一张照片" });
                if (photo == null)
                {
                    return;
                }
                mediaFile6 = await OtherMethods.GetPhotoAsMediaFile(photo);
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
                    Quality = Plugin.Media.Abstractions.VideoQuality.Medium
                });
                if (file == null)
                {
                    return;
                }
                mediaFile6 = file;
                Pic6.Source = ImageSource.FromStream(() => mediaFile6.GetStream());
            }
        }
        private static string JsonEscape(string value)
        {
            if (value == null)
            {
                return "";
            }
            // The input length is only a starting capacity, because escaping can only make the
            // output longer.
            var sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    default:
                        if (c < 0x20)
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Runs only after the photo handlers have filled the mediaFile fields; it reads them,
        /// builds the request and shows whatever text the upload returns.
        /// </summary>
        private async void Upload_Clicked(object sender, EventArgs e)
        {
            // Kept as the text "false" and placed inside quotes, so the server receives a JSON
            // string, not a boolean.
            String isCompany = "false";
            // The required-field check applies only while the personal section is visible.
            if (personalView.IsVisible == true)
            {
                // A field never typed into (null) or typed into and then cleared ("") counts as
                // missing.
                if (string.IsNullOrEmpty(personalName.Text) || string.IsNullOrEmpty(personalPhone.Text) || string.IsNullOrEmpty(personalAddress.Text) || string.IsNullOrEmpty(personalCID.Text))
                {
                    SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请完善资料！", "");
                    await PopupNavigation.Instance.PushAsync(dialog);
                    return;
                }
            }
            if (personalView.IsVisible == true)
            {
                isCompany = "false";
                // Photo 1 is the only required picture; slots 2–6 may be left empty.
                if (mediaFile1 == null)
                {
                    SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请上传所有要求资料", "");
                    await PopupNavigation.Instance.PushAsync(dialog);
                    return;
                }
                // Each call opens a new stream on the media file and reads the whole image into
                // memory.
                b1 = OtherMethods.GetImageStreamAsBytes(mediaFile1.GetStream());
                if (mediaFile2 == null)
                {
                    // An unfilled optional slot becomes a zero-length array, which
                    // Convert.ToBase64String turns into "", so its PicData field is sent as an
                    // empty string rather than left out.
                    b2 = new byte[0];
                }
                else
                    b2 = OtherMethods.GetImageStreamAsBytes(mediaFile2.GetStream());
                if (mediaFile3 == null)
                {
                    b3 = new byte[0];
                }
                else
                    b3 = OtherMethods.GetImageStreamAsBytes(mediaFile3.GetStream());
                if (mediaFile4 == null)
                {
                    b4 = new byte[0];
                }
                else
                    b4 = OtherMethods.GetImageStreamAsBytes(mediaFile4.GetStream());
                if (mediaFile5 == null)
                {
                    b5 = new byte[0];
                }
                else
                    b5 = OtherMethods.GetImageStreamAsBytes(mediaFile5.GetStream());
                if (mediaFile6 == null)
                {
                    b6 = new byte[0];
                }
                else
                    b6 = OtherMethods.GetImageStreamAsBytes(mediaFile6.GetStream());
                // The whole body is built inside the Task.Run lambda, so the concatenation and
                // Base64 encoding of the photos run on the thread pool along with the upload call.
                // Text fields go through JsonEscape; Base64 output uses only letters, digits, +, /
                // and =, so it needs no escaping. CompanyName, IDCard, PicData7 and PicData8 are
                // always sent empty.
                String result = await Task.Run(() => WebMethods.uploadMethod("{\r\n    \"postID\":\"Ladder\",\r\n    \"ifCompany\":\"" + isCompany + "\",\r\n    \"Name\":\"" + JsonEscape(personalName.Text) + "\",\r\n    \"CompanyName\":\"\",\r\n    \"PhoneNumber\":\"" + JsonEscape(personalPhone.Text) + "\",\r\n    \"Address\":\"" + JsonEscape(personalAddress.Text) + "\",\r\n    \"IDCard\":\"\",\r\n    \"ID\":\"" + JsonEscape(ID) + "\",\r\n    \"CID\":\"" + JsonEscape(personalCID.Text) + "\",\r\n    \"PicData1\":\"" + Convert.ToBase64String(b1) + "\",\r\n    \"PicData2\":\"" + Convert.ToBase64String(b2) + "\",\r\n    \"PicData3\":\"" + Convert.ToBase64String(b3) + "\",\r\n    \"PicData4\":\"" + Convert.ToBase64String(b4) + "\",\r\n    \"PicData5\":\"" + Convert.ToBase64String(b5) + "\",\r\n    \"PicData6\":\"" + Convert.ToBase64String(b6) + "\",\r\n    \"PicData7\":\"\",\r\n    \"PicData8\":\"\"\r\n}", "Ladder"));
                // Whatever text uploadMethod returns is shown to the user unchanged, whether it
                // reports success or an error.
                SimpleDialogNoTitle resultDialog = new SimpleDialogNoTitle(result, "");
                await PopupNavigation.Instance.PushAsync(resultDialog);
                return;
            }
            else
            {
                isCompany = "true";
            }
        } 
  }
}
