using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace WaterApp
{
    /// <summary>
    /// The articles of a page, read from the data file shipped with the app under the page's name
    /// (ArticlesClassicViewPage.xaml: ArticlesClassicViewPage.json, an embedded resource).
    /// </summary>
    public class ArticlesListViewModel
    {
        public ArticlesListViewModel(string pageFileName)
        {
            var name = "WaterApp." + Path.ChangeExtension(pageFileName, ".json");
            using (var reader = new StreamReader(typeof(ArticlesListViewModel).Assembly.GetManifestResourceStream(name)))
                List = JsonConvert.DeserializeObject<List<ArticleData>>(reader.ReadToEnd());
        }

        public List<ArticleData> List { get; }
    }
}
