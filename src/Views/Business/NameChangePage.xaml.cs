/*
 * Builds a name-change request from one of two forms, personal or company, plus up to thirteen
 * photo slots, and sends it as one JSON string. The two buttons decide which form is visible, and
 * Upload_Clicked uses personalView.IsVisible to pick which fields and photos to send. Each
 * PicN_Clicked handler fills its own mediaFileN field from the album or the camera and shows a
 * preview. On upload, the filled mediaFile fields are checked, read into the bN byte arrays and
 * base64-encoded into PicData fields. The text returned by WebMethods.uploadMethod is then shown
 * in a popup.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WaterApp.Helpers.Others;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;

using RestSharp;
using WaterApp.Helpers.Webs;
using Newtonsoft.Json.Linq;
namespace WaterApp.Views.Business
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NameChangePage : ContentPage
    {
        /// <summary>
        /// Upload_Clicked fills these from the personal-form photos just before sending. b1 and b2
        /// always hold image bytes there, because both photos are required. b3 becomes an empty
        /// array when mediaFile3 is absent, and an empty array encodes to "" in base64.
        /// </summary>
        public byte[] b1;
        public byte[] b2;
        public byte[] b3;
        /// <summary>
        /// An album pick or a camera capture fills these. Upload_Clicked checks them for null to
        /// decide which photos exist, and it reads their streams again when it sends.
        /// </summary>
        MediaFile mediaFile1;
        /// <summary>
        /// mediaFile1 and mediaFile2 must both be set before the personal form can upload.
        /// mediaFile3 counts toward the rule that at least one of mediaFile3 to mediaFile6 must be
        /// present.
        /// </summary>
        MediaFile mediaFile2;
        MediaFile mediaFile3;

        /// <summary>
        /// These belong to the personal form's optional document slots. Any combination of
        /// mediaFile3 to mediaFile6 is accepted as long as one of them is set. Each missing slot
        /// makes its bN an empty array, so its PicData field is sent as "".
        /// </summary>
        public byte[] b4;
        public byte[] b5;
        public byte[] b6;
        /// <summary>
        /// mediaFile4 to mediaFile6 go out as PicData4 to PicData6 on the personal path. They are
        /// ignored on the company path.
        /// </summary>
        MediaFile mediaFile4;
        MediaFile mediaFile5;
        MediaFile mediaFile6;

        /// <summary>
        /// These are the company form's required slots. mediaFile7 and mediaFile8 are checked
        /// together and mediaFile9 on its own, and the three go out as PicData1 to PicData3.
        /// </summary>
        public byte[] b7;
        public byte[] b8;
        public byte[] b9;
        /// <summary>
        /// None of these three may be null when the company form is uploaded. Each missing one
        /// stops the upload with its own message.
        /// </summary>
        MediaFile mediaFile7;
        MediaFile mediaFile8;
        MediaFile mediaFile9;

        /// <summary>
        /// These are the first two of the company form's optional document slots, sent as PicData4
        /// and PicData5. A missing slot becomes an empty array and is sent as "".
        /// </summary>
        public byte[] b10;
        public byte[] b11;
        /// <summary>
        /// mediaFile10 and mediaFile11 count toward the company rule that at least one of
        /// mediaFile10 to mediaFile13 must be present.
        /// </summary>
        MediaFile mediaFile10;
        MediaFile mediaFile11;

        /// <summary>
        /// These are the last two optional company slots, sent as PicData6 and PicData7. The
        /// company path never fills PicData8.
        /// </summary>
        public byte[] b12;
        public byte[] b13;
        /// <summary>
        /// mediaFile12 and mediaFile13 are checked with mediaFile10 and mediaFile11 in one combined
        /// test.
        /// </summary>
        MediaFile mediaFile12;
        MediaFile mediaFile13;

        /// <summary>
        /// Takes the id that Upload_Clicked sends as the "ID" field on both paths. Because ID is
        /// static, creating another page replaces the value every instance sends.
        /// </summary>
        public NameChangePage(string id)
        {
            
            InitializeComponent();

            // Stored before any button can be pressed, so the upload always sends the id of the
            // most recently constructed page.
            ID = id;

            ifDelete = false;

        }

        /// <summary>
        /// Static, so the value is shared by every NameChangePage rather than held per page.
        /// </summary>
        public static string ID {get;set;}
        public static bool ifDelete { get; set; }
       
        protected override void OnAppearing()
        {
            base.OnAppearing();
          
        }

        /// <summary>
        /// Shows the personal form and hides the company form. Upload_Clicked branches on
        /// personalView.IsVisible, so this switch also decides which fields, photos and "ifCompany"
        /// value are sent. Photos already chosen in the other form stay in their fields, but they
        /// are not sent.
        /// </summary>
        private void personalBtn_Clicked(object sender, EventArgs e)
        {
            // The company button takes the unselected style and the personal button the selected
            // one, so the highlighted button matches the visible form.
            companyBtn.Style = (Style)Application.Current.Resources["BusinessButtonStyle"];
            companyBtn.TextColor = Color.FromHex("#076693");
            companyBtn.BorderColor = Color.FromHex("#1aa6e6");

            personalBtn.Style = (Style)Application.Current.Resources["MainMenuOrModalBackgroundStyle"];
            personalBtn.TextColor = Color.White;

            personalView.IsVisible = true;
            companyView.IsVisible = false;
            // The row is resized to fit the visible form: 2100 for the personal form here, and
            // 3000 for the company form in companyBtn_Clicked.
            rowDefine.Height = 2100;
        }

        /// <summary>
        /// Mirror of personalBtn_Clicked. Hiding personalView sends Upload_Clicked into its else
        /// branch, which validates and sends the company fields with "ifCompany" set to "true".
        /// </summary>
        private void companyBtn_Clicked(object sender, EventArgs e)
        {
            companyBtn.Style = (Style)Application.Current.Resources["MainMenuOrModalBackgroundStyle"];
            companyBtn.TextColor = Color.White;

            personalBtn.TextColor = Color.FromHex("#076693");
            personalBtn.BorderColor = Color.FromHex("#1aa6e6");
            personalBtn.BorderWidth = 1;
            personalBtn.Style = (Style)Application.Current.Resources["BusinessButtonStyle"];

            personalView.IsVisible = false;
            companyView.IsVisible = true;
            // The company form is taller, so its row gets 3000 against the personal form's 2100.
            rowDefine.Height = 3000;
        }

        /// <summary>
        /// Fills slot 1, the first required personal photo. The user picks from the album or takes
        /// a photo, and the result is previewed in Pic1. Any cancel along the way returns early and
        /// leaves the previous mediaFile1 and preview untouched.
        /// </summary>
        async private void Pic1_Clicked(object sender, EventArgs e)
        {
            // The sheet returns the text of the tapped button. The album option and the camera
            // option are told apart by comparing against the same literals passed here, so
            // changing the labels means changing the comparisons below too.
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            // A null result covers the sheet being dismissed without a button, and it is treated
            // the same as pressing "取消".
            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                // PickPhotoAsync yields null when the user backs out of the picker. This is
                // handled next so that the stored file is not cleared.
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // The picked file is turned into the same MediaFile type the camera path stores.
                // Upload_Clicked can then read both kinds through GetStream alike.
                mediaFile1 = await OtherMethods.GetPhotoAsMediaFile(photo);

                // The delegate reads the field each time the image loads, so every load opens a
                // new stream from whatever mediaFile1 holds at that moment.
                Pic1.Source = ImageSource.FromStream(delegate { return mediaFile1.GetStream(); });
            }
            else
            {
                // This checks for a camera that takes photos before capture. The "无相机" alert is
                // shown and nothing is stored when the check fails.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    // The capture options ask for the photo to be saved to the device album and
                    // set Medium for the Quality property.
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A cancelled capture returns null, and the earlier photo for this button is
                    // kept.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    // The field is replaced only after a successful capture. Upload_Clicked checks
                    // this field for null to decide whether slot 1 is filled.
                    mediaFile1 = xx;

                    Pic1.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile1.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 2, the second required personal photo, in the same way as Pic1_Clicked. The
        /// result goes to mediaFile2 and is previewed in Pic2.
        /// </summary>
        async private void Pic2_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            // A null or "取消" result ends the handler with mediaFile2 unchanged.
            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // Stored as a MediaFile so Upload_Clicked can read it the same way as a camera
                // capture.
                mediaFile2 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic2.Source = ImageSource.FromStream(delegate { return mediaFile2.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A null result means the capture was cancelled, and the earlier mediaFile2 is
                    // kept.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile2 = xx;

                    Pic2.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile2.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 3, the first of the personal form's optional document photos. The result goes
        /// to mediaFile3 and is previewed in Pic3.
        /// </summary>
        async private void Pic3_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // When mediaFile3 is set, the personal "at least one document" check passes even
                // if slots 4 to 6 are empty.
                mediaFile3 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic3.Source = ImageSource.FromStream(delegate { return mediaFile3.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A cancelled capture leaves mediaFile3 as it was, including null. In that
                    // case b3 is later sent as an empty array.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile3 = xx;

                    Pic3.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile3.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 4, an optional personal document photo. The result goes to mediaFile4 and
        /// Pic4, and it is sent as PicData4.
        /// </summary>
        async private void Pic4_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // Album path result. Any cancel before this line leaves mediaFile4 unchanged.
                mediaFile4 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic4.Source = ImageSource.FromStream(delegate { return mediaFile4.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // Camera path. A null result returns early, as in the other slots.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile4 = xx;

                    Pic4.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile4.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 5, an optional personal document photo. The result goes to mediaFile5 and
        /// Pic5, and it is sent as PicData5.
        /// </summary>
        async private void Pic5_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // Stored for Upload_Clicked, which reads it again through GetStream when it sends.
                mediaFile5 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic5.Source = ImageSource.FromStream(delegate { return mediaFile5.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A cancelled capture returns null and keeps the earlier mediaFile5.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile5 = xx;

                    Pic5.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile5.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 6, the last optional personal document photo. The result goes to mediaFile6
        /// and Pic6, and it is sent as PicData6.
        /// </summary>
        async private void Pic6_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // Any one of mediaFile3 to mediaFile6 being set is enough for the personal upload
                // to proceed.
                mediaFile6 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic6.Source = ImageSource.FromStream(delegate { return mediaFile6.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A null result from a cancelled capture leaves mediaFile6 unchanged.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile6 = xx;

                    Pic6.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile6.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 7, the first required company photo. The result goes to mediaFile7 and Pic7,
        /// and it is sent as PicData1 on the company path.
        /// </summary>
        async private void Pic7_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // mediaFile7 and mediaFile8 are checked together, and a company upload stops until
                // both are set.
                mediaFile7 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic7.Source = ImageSource.FromStream(delegate { return mediaFile7.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A cancelled capture keeps the previous mediaFile7.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile7 = xx;

                    Pic7.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile7.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 8, the second required company photo. The result goes to mediaFile8 and Pic8,
        /// and it is sent as PicData2.
        /// </summary>
        async private void Pic8_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // Album path result for the company form's second required photo.
                mediaFile8 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic8.Source = ImageSource.FromStream(delegate { return mediaFile8.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A null capture result returns early with mediaFile8 unchanged.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile8 = xx;

                    Pic8.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile8.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 9, the third required company photo, which has its own missing-photo message
        /// in Upload_Clicked. The result goes to mediaFile9 and Pic9, and it is sent as PicData3.
        /// </summary>
        async private void Pic9_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // Without mediaFile9, the company upload stops after the check on slots 7 and 8
                // has passed.
                mediaFile9 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic9.Source = ImageSource.FromStream(delegate { return mediaFile9.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A cancelled capture leaves mediaFile9 as it was.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile9 = xx;

                    Pic9.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile9.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 10, the first optional company document photo. The result goes to mediaFile10
        /// and Pic10, and it is sent as PicData4.
        /// </summary>
        async private void Pic10_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // If this is set, the company "at least one document" check passes even when slots
                // 11 to 13 are empty.
                mediaFile10 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic10.Source = ImageSource.FromStream(delegate { return mediaFile10.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A cancelled capture keeps the earlier mediaFile10.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile10 = xx;

                    Pic10.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile10.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 11, an optional company document photo. The result goes to mediaFile11 and
        /// Pic11, and it is sent as PicData5.
        /// </summary>
        async private void Pic11_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // Album path result for slot 11.
                mediaFile11 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic11.Source = ImageSource.FromStream(delegate { return mediaFile11.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A null capture result leaves mediaFile11 unchanged.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile11 = xx;

                    Pic11.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile11.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 12, an optional company document photo. The result goes to mediaFile12 and
        /// Pic12, and it is sent as PicData6.
        /// </summary>
        async private void Pic12_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // Album path result for slot 12.
                mediaFile12 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic12.Source = ImageSource.FromStream(delegate { return mediaFile12.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A null capture result leaves mediaFile12 unchanged.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile12 = xx;

                    Pic12.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile12.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Fills slot 13, the last optional company document photo. The result goes to mediaFile13
        /// and Pic13, and it is sent as PicData7, the highest PicData field the company path fills.
        /// </summary>
        async private void Pic13_Clicked(object sender, EventArgs e)
        {
            var dict = await DisplayActionSheet("请选择方式：", "取消", null, "相册选择", "相机拍摄");

            if (dict == "取消" || dict == null)
            {
                return;
            }
            else if (dict == "相册选择")
            {
                var photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "请选一张照片" });

                if (photo == null)
                {
                    return;
                }

                // Album path result for slot 13.
                mediaFile13 = await OtherMethods.GetPhotoAsMediaFile(photo);

                Pic13.Source = ImageSource.FromStream(delegate { return mediaFile13.GetStream(); });
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("无相机", ":( 无可用相机", "OK");
                    return;
                }
                else
                {
                    var x = CrossMedia.Current;
                    StoreVideoOptions z = new StoreVideoOptions();
                    z.SaveToAlbum = true;
                    z.Quality = VideoQuality.Medium;

                    // A null capture result leaves mediaFile13 unchanged.
                    MediaFile xx = await x.TakePhotoAsync(z);
                    if (xx == null)
                    {
                        return;
                    }

                    mediaFile13 = xx;

                    Pic13.Source = ImageSource.FromStream(delegate
                    {
                        return mediaFile13.GetStream();
                    });
                }
            }
        }

        /// <summary>
        /// Validates and sends the form that is visible. The order is: text fields, then required
        /// photos, then at least one document photo, then the byte reads and the upload. Every
        /// failed check shows a SimpleDialogNoTitle popup and returns before anything is sent. On
        /// success, the string returned by WebMethods.uploadMethod becomes the text of the final
        /// popup.
        /// </summary>
        async private void Upload_Clicked(object sender, EventArgs e)
        {
            // This value is set again inside each branch below and sent as a quoted string,
            // "false" or "true", not as a JSON boolean.
            string ifCompany = "false";
            // Text is null while an Entry has never been typed in, and "" once typed in and then
            // cleared; both fail this check.
            if (personalView.IsVisible == true)
            {
                if (string.IsNullOrEmpty(personalNewName.Text) || string.IsNullOrEmpty(personalOldName.Text) || string.IsNullOrEmpty(personalPhone.Text) || string.IsNullOrEmpty(personalAddress.Text) || string.IsNullOrEmpty(personalCID.Text))
                {
                    SimpleDialogNoTitle waitingDialog = new SimpleDialogNoTitle("请完善资料！", "");
                    await PopupNavigation.Instance.PushAsync(waitingDialog); //显示弹窗
                    return;
                }
            }
            // This check is separate from the personal one, so only the text fields of the visible
            // form are required.
            if (companyView.IsVisible == true)
            {
                if (string.IsNullOrEmpty(companyApplyName.Text) || string.IsNullOrEmpty(companyOldName.Text) || string.IsNullOrEmpty(companyNewName.Text) || string.IsNullOrEmpty(companyTaxNum.Text) || string.IsNullOrEmpty(companyPhone.Text) || string.IsNullOrEmpty(companyAddress.Text) || string.IsNullOrEmpty(companyCID.Text))
                {
                    SimpleDialogNoTitle waitingDialog = new SimpleDialogNoTitle("请完善资料！", "");
                    await PopupNavigation.Instance.PushAsync(waitingDialog); //显示弹窗
                    return;
                }
            }


            // The branch is chosen by personalView alone. The else branch runs whenever
            // personalView is hidden, whatever companyView shows.
            if (personalView.IsVisible == true)
            {
                ifCompany = "false";

                // Both personal slots 1 and 2 are required. If either is missing, the upload stops
                // before any bytes are read.
                if (mediaFile1 == null || mediaFile2 == null)
                {
                    SimpleDialogNoTitle waitingDialog = new SimpleDialogNoTitle("请上传申请人身份证照片", "");
                    await PopupNavigation.Instance.PushAsync(waitingDialog); //显示弹窗
                    return;
                }

                // The upload is blocked only when all four document slots are empty. Example:
                // slots 3 and 5 filled and slots 4 and 6 empty passes this check.
                if (mediaFile3 == null && mediaFile4 == null && mediaFile5 == null && mediaFile6 == null)
                {
                    SimpleDialogNoTitle waitingDialog = new SimpleDialogNoTitle("请至少上传一张相关文件图片", "");
                    await PopupNavigation.Instance.PushAsync(waitingDialog); //显示弹窗
                    return;
                }


                // The streams are read here, at send time, not when the photo was chosen. Each
                // call opens a new stream from the stored MediaFile.
                b1 = OtherMethods.GetImageStreamAsBytes(mediaFile1.GetStream());
                b2 = OtherMethods.GetImageStreamAsBytes(mediaFile2.GetStream());


                // An empty slot becomes a zero-length array rather than null, so
                // Convert.ToBase64String below yields "". In the example with only slots 3 and 5,
                // PicData4 and PicData6 go out as "".
                if (mediaFile3 == null)
                {
                    b3 = new byte[0];
                }
                else
                {
                    b3 = OtherMethods.GetImageStreamAsBytes(mediaFile3.GetStream());
                }
                if (mediaFile4 == null)
                {
                    b4 = new byte[0];
                }
                else
                {
                    b4 = OtherMethods.GetImageStreamAsBytes(mediaFile4.GetStream());
                }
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

             
                // Task.Run moves the upload call off the UI thread, and the await resumes on the
                // UI thread to build the popup. User text passes through JsonEscape before it is
                // placed between quotes. The personal path fills PicData1 to PicData6 from b1 to
                // b6 and sends PicData7, PicData8, CompanyName and IDCard as "".
                SimpleDialogNoTitle waitingDialog1 = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod
                    ("{\r\n" +
                    "    \"postID\":\"ChangeName\",\r\n" +
                    "    \"ifCompany\":\"" + ifCompany + "\",\r\n" +
                    "    \"OldName\":\"" + OtherMethods.JsonEscape(personalOldName.Text) + "\",\r\n" +
                    "    \"NewName\":\"" + OtherMethods.JsonEscape(personalNewName.Text) + "\",\r\n" +
                    "    \"CompanyName\":\"" + "" + "\",\r\n" +
                    "    \"PhoneNumber\":\"" + OtherMethods.JsonEscape(personalPhone.Text) + "\",\r\n" +
                    "    \"Address\":\"" + OtherMethods.JsonEscape(personalAddress.Text) + "\",\r\n" +
                    "    \"IDCard\":\"" + "" + "\",\r\n" +
                    "    \"ID\":\"" + ID + "\",\r\n" +
                    "    \"CID\":\"" + OtherMethods.JsonEscape(personalCID.Text) + "\",\r\n" +
                    "    \"PicData1\":\"" + Convert.ToBase64String(b1) + "\",\r\n" +
                    "    \"PicData2\":\"" + Convert.ToBase64String(b2) + "\",\r\n" +
                    "    \"PicData3\":\"" + Convert.ToBase64String(b3) + "\",\r\n" +
                    "    \"PicData4\":\"" + Convert.ToBase64String(b4) + "\",\r\n" +
                    "    \"PicData5\":\"" + Convert.ToBase64String(b5) + "\",\r\n" +
                    "    \"PicData6\":\"" + Convert.ToBase64String(b6) + "\",\r\n" +
                    "    \"PicData7\":\"" + "" + "\",\r\n" +
                    "    \"PicData8\":\"" + "" + "\"\r\n" +
                    "}",
         "ChangeName")), "");


                // This popup shows whatever text uploadMethod returned, whether or not the server
                // accepted the request.
                await PopupNavigation.Instance.PushAsync(waitingDialog1); //显示弹窗


                           

            }

            else
            {
                // The company path sends "ifCompany" as "true" and renumbers its photos: slots 7
                // to 13 become PicData1 to PicData7.
                ifCompany = "true";

                // Slots 7 and 8 are checked as a pair and share one message. Slot 9 is checked
                // next with its own message.
                if (mediaFile7 == null || mediaFile8 == null)
                {
                    SimpleDialogNoTitle waitingDialog = new SimpleDialogNoTitle("请上传法人身份证照片", "");
                    await PopupNavigation.Instance.PushAsync(waitingDialog); //显示弹窗
                    return;
                }
                if (mediaFile9 == null)
                {
                    SimpleDialogNoTitle waitingDialog = new SimpleDialogNoTitle("请上传营业执照", "");
                    await PopupNavigation.Instance.PushAsync(waitingDialog); //显示弹窗
                    return;
                }

                // These three reads happen before the document check below, so b7 to b9 are
                // already filled if that check then stops the upload.
                b7 = OtherMethods.GetImageStreamAsBytes(mediaFile7.GetStream());
                b8 = OtherMethods.GetImageStreamAsBytes(mediaFile8.GetStream());
                b9 = OtherMethods.GetImageStreamAsBytes(mediaFile9.GetStream());

                // As on the personal path, only the case where all of slots 10 to 13 are empty
                // stops the upload.
                if (mediaFile10 == null && mediaFile11 == null && mediaFile12 == null && mediaFile13 == null)
                {
                    SimpleDialogNoTitle waitingDialog = new SimpleDialogNoTitle("请至少上传一张相关文件图片", "");
                    await PopupNavigation.Instance.PushAsync(waitingDialog); //显示弹窗
                    return;
                }


                // A missing optional slot becomes an empty array, which encodes to "" in its
                // PicData field.
                if (mediaFile10 == null)
                {
                    b10 = new byte[0];
                }
                else
                {
                    b10 = OtherMethods.GetImageStreamAsBytes(mediaFile10.GetStream());
                }
                if (mediaFile11 == null)
                {
                    b11 = new byte[0];
                }
                else
                {
                    b11 = OtherMethods.GetImageStreamAsBytes(mediaFile11.GetStream());
                }
                if (mediaFile12 == null)
                {
                    b12 = new byte[0];
                }
                else
                {
                    b12 = OtherMethods.GetImageStreamAsBytes(mediaFile12.GetStream());
                }
                if (mediaFile13 == null)
                {
                    b13 = new byte[0];
                }
                else
                {
                    b13 = OtherMethods.GetImageStreamAsBytes(mediaFile13.GetStream());
                }
              
                // The company body uses different keys from the personal one: Name,
                // CompanyOldName, CompanyNewName and TaxNum replace OldName, NewName and
                // CompanyName. IDCard and PicData8 are always "".
                SimpleDialogNoTitle waitingDialog1 = new SimpleDialogNoTitle(await Task.Run(() => WebMethods.uploadMethod
                    ("{\r\n" +
                    "    \"postID\":\"ChangeName\",\r\n" +
                    "    \"ifCompany\":\"" + ifCompany + "\",\r\n" +
                    "    \"Name\":\"" + OtherMethods.JsonEscape(companyApplyName.Text) + "\",\r\n" +
                    "    \"CompanyOldName\":\"" + OtherMethods.JsonEscape(companyOldName.Text) + "\",\r\n" +
                    "    \"CompanyNewName\":\"" + OtherMethods.JsonEscape(companyNewName.Text) + "\",\r\n" +
                    "    \"PhoneNumber\":\"" + OtherMethods.JsonEscape(companyPhone.Text) + "\",\r\n" +
                    "    \"Address\":\"" + OtherMethods.JsonEscape(companyAddress.Text) + "\",\r\n" +
                    "    \"IDCard\":\"" + "" + "\",\r\n" +
                    "    \"ID\":\"" + ID + "\",\r\n" +
                    "    \"CID\":\"" + OtherMethods.JsonEscape(companyCID.Text) + "\",\r\n" +
                    "    \"TaxNum\":\"" + OtherMethods.JsonEscape(companyTaxNum.Text) + "\",\r\n" +
                    "    \"PicData1\":\"" + Convert.ToBase64String(b7) + "\",\r\n" +
                    "    \"PicData2\":\"" + Convert.ToBase64String(b8) + "\",\r\n" +
                    "    \"PicData3\":\"" + Convert.ToBase64String(b9) + "\",\r\n" + 
                    "    \"PicData4\":\"" + Convert.ToBase64String(b10) + "\",\r\n" +
                    "    \"PicData5\":\"" + Convert.ToBase64String(b11) + "\",\r\n" +
                    "    \"PicData6\":\"" + Convert.ToBase64String(b12) + "\",\r\n" +
                    "    \"PicData7\":\"" + Convert.ToBase64String(b13) + "\",\r\n" +
                    "    \"PicData8\":\"" + "" + "\"\r\n" +
                    "}",
         "ChangeName")), "");


                // As on the personal path, the popup's text is the string uploadMethod returned
                // for the company request.
                await PopupNavigation.Instance.PushAsync(waitingDialog1); //显示弹窗



            }

        }
    }
}
