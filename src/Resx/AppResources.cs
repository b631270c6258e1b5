using System.Resources;

namespace WaterApp.Resx
{
    // The strings behind grial:Translate: its binding reads "[Key]" through this indexer.
    public class AppResources
    {
        static readonly ResourceManager ResourceManager = new ResourceManager(typeof(AppResources));

        public string this[string key] => ResourceManager.GetString(key);
    }
}
