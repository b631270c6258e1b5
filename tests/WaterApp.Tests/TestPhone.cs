using Phone;
using WaterApp.Helpers.Webs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WaterApp.Tests
{
    /// <summary>The real App on the Phone stand-in platform against the server stand-in started in-process.</summary>
    public sealed class TestPhone : IDisposable
    {
        static int _port = 5180;
        readonly Microsoft.AspNetCore.Builder.WebApplication _server;
        readonly string _properties = Path.GetTempFileName();

        public PhonePlatform Phone { get; private set; }
        public WaterServer.Store Store => (WaterServer.Store)_server.Services.GetService(typeof(WaterServer.Store));

        public TestPhone()
        {
            var address = "http://127.0.0.1:" + Interlocked.Increment(ref _port) + "/";
            _server = WaterServer.Server.Start(address);
            WebMethods.ServerAddress = address;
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
            WebMethods.setPassWord(Json("CreatePassWord", phone, password));
        }

        /// <summary>Registers a user, then logs in on the login screen; returns the user's ID.</summary>
        public string LogIn(string phone = "13800000001", string password = "abc123")
        {
            Register(phone, password);
            Do("tap btnClose", "type phoneNumberEntry " + phone, "type passwordEntry " + password, "tap ifPrivacy", "tap btnLogin");
            return RootFlyoutPage.ID;
        }

        static string Json(string postID, string phone, string password) =>
            "{\"postID\":\"" + postID + "\",\"phoneNum\":\"" + phone + "\",\"passWord\":\"" + password + "\",\"ID\":\"\"}";

        public void Dispose()
        {
            _server.StopAsync().Wait();
            File.Delete(_properties);
        }
    }
}
