/*
 * Collects an application either as a person or as a company, switched by two buttons that restyle
 * themselves and show one of two sub-forms. Three image slots are filled from the gallery or the
 * camera and kept as MediaFile fields until submit. Upload checks the visible sub-form's text
 * entries and its required images, then reads the images into bytes. It builds a JSON string with
 * the page ID and the Base64 images, sends it through WebMethods.uploadMethod on a worker thread,
 * and shows the returned text in a popup.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using WaterApp.Helpers.Webs;
using WaterApp.Helpers.Others;

namespace WaterApp.Views.Business
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoreChangePage : ContentPage
    {

        /// <summary>
        /// Because ID and ifDelete are static, every instance shares them, and the most recently
        /// built page overwrites the ID that Upload_Clicked later sends; ifDelete is reset to false
        /// on each construction.
        /// </summary>
        public BoreChangePage(string id)
        {
            InitializeComponent();
            ID = id;
            ifDelete = false;
        }
        /// <summary>
        /// Read by Upload_Clicked and written into the "ID" field of the request without passing
        /// through JsonEscape.
        /// </summary>
        public static string ID
        {
            get; set;
        }
        public static bool ifDelete
        {
            get; set;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
       
        /// <summary>
        /// Fills the personal button with the highlighted style and white text and sets the company
        /// button back to the outlined style. Upload_Clicked tests personalView.IsVisible, so this
        /// choice decides which fields are checked and which request is sent.
        /// </summary>
        void personalBtn_Clicked(object sender, EventArgs e)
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
        /// Mirrors personalBtn_Clicked with the roles swapped, showing the company form; here the
        /// personal button also gets a border width of 1.
        /// </summary>
        void companyBtn_Clicked(object sender, EventArgs e)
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
        /// These byte arrays are filled only inside Upload_Clicked, from the matching MediaFile,
        /// just before Base64 encoding.
        /// </summary>
        public byte[] b1;
        public byte[] b2;
        public byte[] b3;
        /// <summary>
        /// Photos stay in these fields when the user switches sub-forms, so a personal image chosen
        /// earlier is still held after switching to the company view.
        /// </summary>
        MediaFile mediaFile1;
        MediaFile mediaFile2;
        MediaFile mediaFile3;
        /// <summary>
        /// The three picture handlers differ only in which ImageButton and MediaFile field they
        /// use. Upload reads only the MediaFile fields, which the gallery and camera branches
        /// assign.
        /// </summary>
        async void Pic1_Clicked(object sender, EventArgs e)
        {
            // DisplayActionSheet returns the text of the pressed button, or null when the sheet is
            // dismissed; both the cancel text and null end the handler with the old photo kept.
            string action = await DisplayActionSheet("请选择方式：", "取消", null, new string[]
               {"相册选择", "相机拍摄" });
            if (action == "取消" || action == null)
            {
                return;
            }
            if (action == "相册选择")
            {
                // PickPhotoAsync gives null when the user backs out of the picker, and the check
                // below then leaves mediaFile1 unchanged.
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "请选一张照片"
                });
                if (photo == null)
                    return;
                // The picked FileResult is turned into a MediaFile so that the gallery and camera
                // branches store the same type, which Upload reads through GetStream.
                mediaFile1 = await OtherMethods.GetPhotoAsMediaFile(photo);
                // FromStream takes a factory, so GetStream is called again whenever the image
                // loads, rather than reusing one consumed stream.
                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());

            }
            else
            {
                // The camera branch requires both camera availability and photo support before it
                // continues.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                // SaveToAlbum also stores the captured photo in the device album, in addition to
                // handing it back here.
                StoreVideoOptions options = new StoreVideoOptions()
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium//视频质量
                };
                var file = await CrossMedia.Current.TakePhotoAsync(options);
                // The file is kept in a field so that Upload can re-read it. TakePhotoAsync yields
                // null when the user cancels, and the earlier capture is kept.
                if (file == null)
                    return;
                mediaFile1 = file;
                Pic1.Source = ImageSource.FromStream(() => mediaFile1.GetStream());
            }
        }
        /// <summary>
        /// Same flow as Pic1_Clicked, but it fills mediaFile2 and shows the result in Pic2.
        /// </summary>
        async void Pic2_Clicked(object sender, EventArgs e)
        {
            string action = await DisplayActionSheet("请选择方式：", "取消", null, new string[]
               {"相册选择", "相机拍摄" });
            if (action == "取消" || action == null)
            {
                return;
            }
            if (action == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "请选一张照片"
                });
                if (photo == null)
                    return;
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
                StoreVideoOptions options = new StoreVideoOptions()
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium//视频质量
                };
                var file = await CrossMedia.Current.TakePhotoAsync(options);
                if (file == null)
                    return;
                mediaFile2 = file;
                Pic2.Source = ImageSource.FromStream(() => mediaFile2.GetStream());
            }
        }
   
        /// <summary>
        /// Same flow as Pic1_Clicked, but it fills mediaFile3 and shows the result in Pic3, the
        /// single image the company branch needs.
        /// </summary>
        async void Pic3_Clicked(object sender, EventArgs e)
        {
            string action = await DisplayActionSheet("请选择方式：", "取消", null, new string[]
               {"相册选择", "相机拍摄" });
            if (action == "取消" || action == null)
            {
                return;
            }
            if (action == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "请选一张照片"
                });
                if (photo == null)
                    return;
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
                StoreVideoOptions options = new StoreVideoOptions()
                {
                    SaveToAlbum = true,
                    Quality = VideoQuality.Medium//视频质量
                };
                var file = await CrossMedia.Current.TakePhotoAsync(options);
                if (file == null)
                    return;
                mediaFile3 = file;
                Pic3.Source = ImageSource.FromStream(() => mediaFile3.GetStream());
            }
        }

        /// <summary>
        /// The visible sub-form decides which branch runs: the personal form needs both
        /// identity-card images (mediaFile1, mediaFile2), the company form needs only the letter
        /// image (mediaFile3). The required-field checks reject null and empty text, so each Entry
        /// must have been given some text.
        /// </summary>
        async void Upload_Clicked(object sender, EventArgs e)
        {
            // Sent as a quoted string ("false" or "true"), not as a JSON boolean.
            string ifCompany = "false";
            // Text fields are checked before images, so a user missing both sees the
            // fill-in-details dialog first.
            if (personalView.IsVisible == true)
            {
                if (string.IsNullOrEmpty(personalName.Text) || string.IsNullOrEmpty(personalPhone.Text) || string.IsNullOrEmpty(personalAddress.Text) || string.IsNullOrEmpty(personalCID.Text))
                {
                    var model = new SimpleDialogNoTitle("请完善资料！", "");
                    await PopupNavigation.Instance.PushAsync(model, true);
                    return;
                }
            }
            // With the two toggle handlers exactly one sub-form is visible, so only one of these
            // checks applies.
            if (companyView.IsVisible == true)
            {
                if (string.IsNullOrEmpty(companyApplyName.Text) || string.IsNullOrEmpty(companyName.Text) || string.IsNullOrEmpty(companyTaxNum.Text) ||string.IsNullOrEmpty(companyPhone.Text) || string.IsNullOrEmpty(companyAddress.Text) || string.IsNullOrEmpty(companyCID.Text))
                {
                    var model = new SimpleDialogNoTitle("请完善资料！", "");
                    await PopupNavigation.Instance.PushAsync(model, true);
                    return;
                }
            }
            // The else branch below runs whenever the personal view is hidden, so it is the
            // company path.
            if (personalView.IsVisible == true)
            {
                ifCompany = "false";
                if (mediaFile1 == null|| mediaFile2 == null)
                {
                    var model = new SimpleDialogNoTitle("请上传身份证照片", "");
                    await PopupNavigation.Instance.PushAsync(model, true);
                    return;
                }
                // The images are read into bytes only at submit time, from the photos kept by the
                // gallery or camera branch.
                b1 = OtherMethods.GetImageStreamAsBytes(mediaFile1.GetStream());
                b2 = OtherMethods.GetImageStreamAsBytes(mediaFile2.GetStream());
                // The body is built by string concatenation; user text goes through JsonEscape,
                // while CompanyName and IDCard are sent empty. Base64 grows the data by a third: a
                // 300,000-byte image becomes 400,000 characters. uploadMethod runs inside Task.Run
                // so the UI thread stays free while it works, and its returned string becomes the
                // popup message.
                var model2 = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod("{\r\n    \"postID\":\"ChangeBore\",\r\n    \"ifCompany\":\"" + ifCompany + "\",\r\n    \"Name\":\"" + OtherMethods.JsonEscape(personalName.Text) + "\",\r\n    \"CompanyName\":\"\",\r\n    \"PhoneNumber\":\"" + OtherMethods.JsonEscape(personalPhone.Text) + "\",\r\n    \"Address\":\"" + OtherMethods.JsonEscape(personalAddress.Text) + "\",\r\n    \"IDCard\":\"\",\r\n    \"ID\":\"" + ID + "\",\r\n    \"CID\":\"" + OtherMethods.JsonEscape(personalCID.Text) + "\",\r\n    \"PicData1\":\"" + Convert.ToBase64String(b1) + "\",\r\n    \"PicData2\":\"" + Convert.ToBase64String(b2)  + "\"\r\n}", "ChangeBore")), "");
                // The server's reply is shown whether it reports success or failure, and the form
                // is left filled in either way.
                await PopupNavigation.Instance.PushAsync(model2, true);
            }
            else
            {
                // The company request also needs a letter image, so it is checked after the text
                // fields pass.
                ifCompany = "true";
                if (mediaFile3 == null)
                {
                    var model = new SimpleDialogNoTitle("请上传所有要求资料", "");
                    await PopupNavigation.Instance.PushAsync(model, true);
                    return;
                }
                // Only the third photo is encoded here; mediaFile1 and mediaFile2 are ignored on
                // this path even if set.
                b3 = OtherMethods.GetImageStreamAsBytes(mediaFile3.GetStream());
                // Unlike the personal body, this one fills CompanyName and adds TaxNum; the single
                // image goes in PicData1 and PicData2 is sent empty.
                var model2 = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod("{\r\n    \"postID\":\"ChangeBore\",\r\n    \"ifCompany\":\"" + ifCompany + "\",\r\n    \"Name\":\"" + OtherMethods.JsonEscape(companyApplyName.Text) + "\",\r\n    \"CompanyName\":\"" + OtherMethods.JsonEscape(companyName.Text) + "\",\r\n    \"PhoneNumber\":\"" + OtherMethods.JsonEscape(companyPhone.Text) + "\",\r\n    \"Address\":\"" + OtherMethods.JsonEscape(companyAddress.Text) + "\",\r\n    \"IDCard\":\"\",\r\n    \"ID\":\"" + ID + "\",\r\n    \"CID\":\"" + OtherMethods.JsonEscape(companyCID.Text) + "\",\r\n    \"TaxNum\":\"" + OtherMethods.JsonEscape(companyTaxNum.Text) + "\",\r\n    \"PicData1\":\"" + Convert.ToBase64String(b3) + "\",\r\n    \"PicData2\":\"\"\r\n}", "ChangeBore")), "");
                // Shown the same way as the personal reply, leaving the form filled in.
                await PopupNavigation.Instance.PushAsync(model2, true);
            }

        }
    }
}
