/*
 * Lets a user enter a name and ID card number, record a short face video and send it for
 * verification. The constructor stores the caller's ID in a static property. The button handler
 * checks the two fields, records the video and base64-encodes it. It builds a JSON body from these
 * values and the stored ID, and passes it to WebMethods.uploadVideo.
 */
using System;
using Plugin.Media;
using Plugin.Media.Abstractions;

using Rg.Plugins.Popup.Services;
using WaterApp.Helpers.Webs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WaterApp.Helpers.Others;

namespace WaterApp.Views.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealNameVerify : ContentPage
    {
        /// <summary>
        /// Static, so every instance shares this value and each new page overwrites it.
        /// </summary>
        public static String ID { get; set; }
       
        private MediaFile mediaFile1;

        public byte[] b1;

        public RealNameVerify(String id)
        {
            InitializeComponent();
            ID = id;
        }
        private async void shot_Clicked(object sender, EventArgs e)
        {
            // An empty name or ID card field shows a popup and stops before any camera use.
            if (string.IsNullOrEmpty(Name.Text) || string.IsNullOrEmpty(IdCard.Text))
            {
                SimpleDialogNoTitle w = new SimpleDialogNoTitle("请完善资料！", "");
                await PopupNavigation.Instance.PushAsync(w);
                return;
            }
            SimpleDialogNoTitle d = new SimpleDialogNoTitle("请拍摄一段3至5秒的正脸视频", "");
            await PopupNavigation.Instance.PushAsync(d);

            // Checked after the video prompt popup has already been pushed.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
            {
                await DisplayAlert("No Camera", ":( No camera available.", "OK");
                return;
            }

            var file = await CrossMedia.Current.TakeVideoAsync(new StoreVideoOptions
            {
                SaveToAlbum = true,
                Quality = VideoQuality.Medium
            });


            mediaFile1 = file;


            // TakeVideoAsync returns null when no video is captured, such as on cancel, so nothing
            // is uploaded.
            if (mediaFile1 == null)
                return;

            // The whole video is read into memory, then base64-encoded into PicData1.
            b1 = OtherMethods.GetImageStreamAsBytes(mediaFile1.GetStream());

            // Typed fields are escaped for the hand-built JSON; both were checked as filled above.
            String json1 = "{\r\n" +
                "    \"postID\":\"UploadVideo\",\r\n" +
                "    \"ifCompany\":\"\",\r\n" +
                "    \"Name\":\"" + OtherMethods.JsonEscape(Name.Text.ToString().Trim()) + "\",\r\n" +
                "    \"CompanyName\":\"\",\r\n" +
                "    \"PhoneNumber\":\"\",\r\n" +
                "    \"Address\":\"\",\r\n" +
                "    \"IDCard\":\"" + OtherMethods.JsonEscape(IdCard.Text.ToString().Trim()) + "\",\r\n" +
                "    \"ID\":\"" + ID + "\",\r\n" +
                "    \"PicData1\":\"" + Convert.ToBase64String(b1)  + "\",\r\n" +
                "    \"PicData2\":\"\"\r\n" +
                "}";
            WebMethods.uploadVideo(json1);

           // Pushed after uploadVideo returns, with fixed text that does not depend on the upload.
           SimpleDialogNoTitle s = new SimpleDialogNoTitle("result", "");
            await PopupNavigation.Instance.PushAsync(s);
        }
    }
}
