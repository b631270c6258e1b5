using System.Threading.Tasks;
using RestSharp;

namespace WaterApp.Helpers.Webs
{
    /// <summary>
    /// Talks to the water company's server: each method POSTs the JSON text it is given (the
    /// postID inside says what is asked) and returns the reply body.
    /// </summary>
    public static class WebMethods
    {
        /// <summary>
        /// The server's address; the phone host sets it from WATERAPP_SERVER, tests set their own.
        /// </summary>
        public static string ServerAddress { get; set; } = "http://localhost:5080/";

        public static string postMethod(string json) => Post(json);
        public static string getVcode(string json) => Post(json);
        public static string setPassWord(string json) => Post(json);
        public static string getAccCID(string json) => Post(json);
        public static string bindAccCID(string json) => Post(json);
        public static string getArrearage(string json) => Post(json);
        public static string getAccHistory(string json) => Post(json);
        public static string getReadingHistory(string json) => Post(json);
        public static string getPayDetail(string json) => Post(json);
        public static string uploadMethod(string json, string type) => Post(json);

        /// <summary>
        /// Sends the video in the background: the caller does not wait for the upload.
        /// </summary>
        public static void uploadVideo(string json) => Task.Run(() => Post(json));

        private static string Post(string json)
        {
            var request = new RestRequest(Method.POST);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            IRestResponse response = new RestClient(ServerAddress).Execute(request);
            if (response.ErrorException != null)
                throw response.ErrorException;
            return response.Content;
        }
    }
}
