using Phone;
using WaterApp.Helpers.Webs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WaterApp.Tests
{
    /// <summary>The real App on the Phone stand-in platform against the server stand-in started in-process.</summary>
    public sealed class TestPhone : IDisposable
    {
        readonly Microsoft.AspNetCore.Builder.WebApplication _server;
        readonly string _properties = Path.GetTempFileName();

        public PhonePlatform Phone { get; private set; }
        public WaterServer.Store Store => (WaterServer.Store)_server.Services.GetService(typeof(WaterServer.Store));

        public TestPhone()
        {
            _server = WaterServer.Server.Start("http://127.0.0.1:0/");
            WebMethods.ServerAddress = _server.Urls.First() + "/";
            File.Delete(_properties);
            Restart();
        }

        /// <summary>Starts the app again, as after quitting it; the stored properties stay.</summary>
        public void Restart()
        {
            Phone = new PhonePlatform(_properties);
            Phone.Start(() => new App());
        }

        /// <summary>Carries out the commands, one a line, and returns the screen after the last.</summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
                Phone.Execute(command);
            Assert.Empty(Phone.Crashes);
            return Phone.Screen();
        }

        /// <summary>Registers a user on the server, as sign-up does.</summary>
        public void Register(string phone, string password = "abc123")
        {
            WebMethods.getVcode(Json("Register", phone, ""));
            WebMethods.postMethod("{\"postID\":\"CheckVcode\",\"phoneNum\":\"" + phone + "\",\"Vcode\":\"" + Store.Codes[phone] + "\"}");
            WebMethods.setPassWord(Json("CreatePassWord", phone, password));
        }

        /// <summary>Registers a user, then logs in on the login screen; returns the user's ID.</summary>
        public string LogIn(string phone = "13800000001", string password = "abc123")
        {
            Register(phone, password);
            Do("tap btnClose", "type phoneNumberEntry " + phone, "type passwordEntry " + password, "tap ifPrivacy", "tap btnLogin");
            return RootFlyoutPage.ID;
        }

        /// <summary>Binds accounts to the user on the server, as the account tab does.</summary>
        public void Bind(string id, params string[] accounts)
        {
            foreach (var account in accounts)
                WebMethods.bindAccCID("{\"postID\":\"BindAccCID\",\"phoneNum\":\"" + account + "\",\"passWord\":\"\",\"ID\":\"" + id + "\"}");
        }

        static string Json(string postID, string phone, string password) =>
            "{\"postID\":\"" + postID + "\",\"phoneNum\":\"" + phone + "\",\"passWord\":\"" + password + "\",\"ID\":\"\"}";

        public void Dispose()
        {
            Task.Run(() => _server.StopAsync()).Wait();
            File.Delete(_properties);
        }
    }
}
