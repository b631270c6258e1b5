// Stand-in for UXDivers.Grial's TranslateExtension: {grial:Translate Key} binds to the key on the
// app's string resources, registered as Application.Current.Resources["DefaultStringResources"].
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UXDivers.Grial
{
    [ContentProperty(nameof(Key))]
    public class TranslateExtension : IMarkupExtension<Binding>
    {
        public string Key { get; set; }

        public IValueConverter Converter { get; set; }

        // The service provider is not used, so code may pass null.
        public Binding ProvideValue(IServiceProvider serviceProvider) =>
            new Binding("[" + Key + "]", converter: Converter, source: Application.Current.Resources["DefaultStringResources"]);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
