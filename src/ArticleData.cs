namespace WaterApp
{
    /// <summary>
    /// One notice of the articles page, as the data file holds it.
    /// </summary>
    public class ArticleData
    {
        public string Title { get; set; }
        public string Date { get; set; }
        public string Text { get; set; }
        public string Image { get; set; }
    }
}
