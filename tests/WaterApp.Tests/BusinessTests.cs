/*
 * Drives each application tile on the 业务办理 page from end to end. Every test starts logged in on
 * that page, with WATERAPP_CAMERA naming a small image file. It then opens a tile and its personal
 * or company form through Open, and fills the fields and takes photos through Submit, whose
 * scripted steps go to t.Do. Each Theory row pairs a tile with the fields its form shows, the
 * photo buttons to press and the prompt expected when photos are missing. Results are checked both
 * in the text t.Do returns and in t.Store.Applications, which is expected to gain a filing only
 * for a complete form.
 */
using Xamarin.Forms;
using Xunit;

namespace WaterApp.Tests
{
    /// <summary>The dashboard's nine application pages, filed with camera photos against the in-process server.</summary>
    public class BusinessTests : IDisposable
    {
        /// <summary>
        /// Field lists behind the "P" and "C" shorthands in the rows below. A name ending in Btn is
        /// tapped by Open; the rest are typed by Submit.
        /// </summary>
        const string Personal = "personalName personalPhone personalAddress personalCID";
        const string Company = "companyBtn companyApplyName companyName companyTaxNum companyPhone companyAddress companyCID";
        /// <summary>
        /// The double quote inside the typed name checks that text reaches the server unchanged,
        /// since the first theory looks for this exact value among the filed fields.
        /// </summary>
        const string Typed = "王\"五";
        static readonly string Picture = Path.Combine(Path.GetTempPath(), "waterapp-business.png");
        readonly TestPhone t = new TestPhone();

        public BusinessTests()
        {
            // xUnit builds a new instance for each test, so these steps run before every test.
            // Setting the process-wide WATERAPP_CAMERA here also restores it after
            // NoCameraShowsTheAlert cleared it.
            File.WriteAllBytes(Picture, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEklEQVR4nGP4z8CAFWEXHbQSACj/P8Fu7N9hAAAAAElFTkSuQmCC"));
            Environment.SetEnvironmentVariable("WATERAPP_CAMERA", Picture);
            t.LogIn();
            t.Do("menu", "tap 业务办理");
        }

        public void Dispose() => t.Dispose();

        /// <summary>Opens the tile's page and its form (company button first); returns the fields to type.</summary>
        string[] Open(string tile, string form)
        {
            // Example: form "C" yields the seven Company names, and a literal list such as
            // "personalName personalPhone personalCID" is used as given.
            var fields = (form == "P" ? Personal : form == "C" ? Company : form).Split(' ');
            // The tile is tapped first so that a Btn tap, e.g. companyBtn, acts on the page the
            // tile opened.
            t.Do(fields.Where(f => f.EndsWith("Btn")).Select(f => "tap " + f).Prepend("tap " + tile).ToArray());
            // For "C" this returns the six company fields without companyBtn.
            return fields.Where(f => !f.EndsWith("Btn")).ToArray();
        }

        /// <summary>Types every field (the account number 100001; elsewhere a name), takes the photos, submits.</summary>
        string Submit(string[] fields, string photos) => t.Do(fields.Select(f => "type " + f + " " + (f.EndsWith("CID") ? "100001" : Typed))
            .Concat(photos.Split(' ', StringSplitOptions.RemoveEmptyEntries).SelectMany(p => new[] { "tap " + p, "answer 相机拍摄" }))
            .Append("tap 提交申请").ToArray());

        [Theory]
        [InlineData("立户报装", "personalName personalPhone personalAddress", "Pic1 Pic2", "请上传身份证照片")]
        [InlineData("立户报装", "companyBtn companyAppName companyName companyTaxID companyPhone companyAddress", "Pic3", "请上传营业执照")]
        [InlineData("用户更名", "personalNewName personalOldName personalPhone personalAddress personalCID", "Pic1 Pic2 Pic3", "请上传申请人身份证照片")]
        [InlineData("用户更名", "companyBtn companyApplyName companyOldName companyNewName companyTaxNum companyPhone companyAddress companyCID", "Pic7 Pic8 Pic9 Pic10", "请上传法人身份证照片")]
        [InlineData("用户过户", "P", "Pic1 Pic2 Pic3 Pic4 Pic5", "请上传双方身份证照片")]
        [InlineData("用户过户", "C", "Pic9 Pic10 Pic11", "请上传所有要求资料")]
        [InlineData("用户销户", "P", "Pic1 Pic2", "请上传身份证照片")]
        [InlineData("用户销户", "C", "Pic3", "请上传所有要求资料")]
        [InlineData("水表报停", "P", "Pic1 Pic2", "请上传身份证照片")]
        [InlineData("水表报停", "C", "Pic3", "请上传所有要求资料")]
        [InlineData("水表扩缩径", "P", "Pic1 Pic2", "请上传身份证照片")]
        [InlineData("水表扩缩径", "C", "Pic3", "请上传所有要求资料")]
        [InlineData("阶梯水量核增", "P", "Pic1", "请上传所有要求资料")]
        [InlineData("低保减免", "personalName personalPhone personalCID", "Pic1 Pic2 Pic3 Pic4", "请上传所有要求资料")]
        [InlineData("水表移位", "P", "upload1 upload2", "请上传身份证照片")]
        [InlineData("水表移位", "C", "upload3", "请上传所有要求资料")]
        public void PageFilesItsApplicationWithPhotos(string tile, string form, string photos, string photoPrompt)
        {
            var fields = Open(tile, form);
            // The tile is expected to push exactly one page over the dashboard in the flyout's
            // detail navigation.
            Assert.Equal(2, ((FlyoutPage)t.Phone.App.MainPage).Detail.Navigation.NavigationStack.Count);
            // An untouched form is refused before any photo check.
            Assert.Contains("请完善资料！", t.Do("tap 提交申请"));
            t.Do("back");
            // With photos "" Submit's split keeps no entries, so it types the fields and taps 提交申请
            // without photos. Otherwise each photo adds two steps, the tap and the 相机拍摄 answer.
            Assert.Contains(photoPrompt, Submit(fields, ""));
            t.Do("back");

            // The store numbers a filing by its count of applications, so the expected number 1
            // also shows the two refused attempts stored nothing.
            Assert.Contains("申请已提交，申请编号：1，", Submit(fields, photos));
            var filed = t.Store.Applications.Single();
            // One stored picture is expected per photo taken.
            Assert.Equal(photos.Split(' ').Length, filed.Pictures.Count);
            Assert.Contains(Typed, filed.Fields.Values);
        }

        [Theory]
        [InlineData("用户过户", "P", "Pic1 Pic2 Pic3 Pic4", "请至少上传一张相关文件图片")]
        [InlineData("用户更名", "personalNewName personalOldName personalPhone personalAddress personalCID", "Pic1 Pic2", "请至少上传一张相关文件图片")]
        [InlineData("用户更名", "companyBtn companyApplyName companyOldName companyNewName companyTaxNum companyPhone companyAddress companyCID", "Pic7 Pic8", "请上传营业执照")]
        [InlineData("用户更名", "companyBtn companyApplyName companyOldName companyNewName companyTaxNum companyPhone companyAddress companyCID", "Pic7 Pic8 Pic9", "请至少上传一张相关文件图片")]
        public void PageAsksForTheDocumentsStillMissing(string tile, string form, string photos, string prompt)
        {
            // With fields filled but a required photo group still short, the page's prompt is
            // expected and nothing is filed.
            Assert.Contains(prompt, Submit(Open(tile, form), photos));
            Assert.Empty(t.Store.Applications);
        }

        [Fact]
        public void NoCameraShowsTheAlert()
        {
            // With the variable cleared, taking a photo on the first tile is expected to give the
            // no-camera alert.
            Environment.SetEnvironmentVariable("WATERAPP_CAMERA", null);

            Assert.Contains("无相机 :( 无可用相机", t.Do("tap 立户报装", "tap Pic1", "answer 相机拍摄"));
        }
    }
}
