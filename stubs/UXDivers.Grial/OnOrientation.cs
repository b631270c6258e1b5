// Stand-in for UXDivers.Grial's OnOrientationDouble / OnOrientationLayoutOptions /
// OnOrientationThickness: a value chosen by orientation and idiom. Landscape when the main page is
// wider than high; portrait otherwise (also while its size is still unknown). The most specific
// value set wins (e.g. LandscapePhone, then Landscape, then Default); with none, the target
// property keeps its default.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UXDivers.Grial
{
    public abstract class OnOrientation<T> : IMarkupExtension<T>
    {
        readonly Dictionary<string, T> values = new Dictionary<string, T>();

        public T Default { get => Get(); set => Set(value); }
        public T Portrait { get => Get(); set => Set(value); }
        public T Landscape { get => Get(); set => Set(value); }
        public T PortraitPhone { get => Get(); set => Set(value); }
        public T LandscapePhone { get => Get(); set => Set(value); }
        public T PortraitTablet { get => Get(); set => Set(value); }
        public T LandscapeTablet { get => Get(); set => Set(value); }

        T Get([CallerMemberName] string key = null) => values.TryGetValue(key, out var value) ? value : default;

        void Set(T value, [CallerMemberName] string key = null) => values[key] = value;

        public T ProvideValue(IServiceProvider serviceProvider)
        {
            var page = Application.Current?.MainPage;
            var orientation = page != null && page.Height > 0 && page.Width > page.Height ? "Landscape" : "Portrait";
            var idiom = Device.Idiom == TargetIdiom.Tablet ? "Tablet" : "Phone";
            foreach (var key in new[] { orientation + idiom, orientation, nameof(Default) })
                if (values.TryGetValue(key, out var value))
                    return value;
            var target = serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            return target?.TargetProperty is BindableProperty property && property.DefaultValue is T d ? d : default;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public class OnOrientationDouble : OnOrientation<double>
    {
    }

    public class OnOrientationLayoutOptions : OnOrientation<LayoutOptions>
    {
    }

    public class OnOrientationThickness : OnOrientation<Thickness>
    {
    }
}
