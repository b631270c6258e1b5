// Stand-in for UXDivers.Grial's GridView: one tile per item of ItemsSource, made from ItemTemplate
// and laid out in ColumnCount columns; tapping a tile runs ItemClickCommand with its item.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace UXDivers.Grial
{
    public class GridView : Grid
    {
        public static readonly BindableProperty ColumnCountProperty = Create(nameof(ColumnCount), typeof(int), 1);
        public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable));
        public static readonly BindableProperty ItemTemplateProperty = Create(nameof(ItemTemplate), typeof(DataTemplate));
        public static readonly BindableProperty ItemClickCommandProperty = BindableProperty.Create(nameof(ItemClickCommand), typeof(ICommand), typeof(GridView));

        public int ColumnCount { get => (int)GetValue(ColumnCountProperty); set => SetValue(ColumnCountProperty, value); }
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public ICommand ItemClickCommand { get => (ICommand)GetValue(ItemClickCommandProperty); set => SetValue(ItemClickCommandProperty, value); }

        static BindableProperty Create(string name, Type type, object defaultValue = null) =>
            BindableProperty.Create(name, type, typeof(GridView), defaultValue, propertyChanged: (b, o, n) => ((GridView)b).OnLayoutChanged(o, n));

        void OnLayoutChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= Fill;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += Fill;
            Fill(this, EventArgs.Empty);
        }

        void Fill(object sender, EventArgs e)
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            for (var column = 0; column < ColumnCount; column++)
                ColumnDefinitions.Add(new ColumnDefinition());
            if (ItemsSource == null || ItemTemplate == null)
                return;
            var index = 0;
            foreach (var item in ItemsSource)
            {
                var tile = (View)ItemTemplate.CreateContent();
                tile.BindingContext = item;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, a) =>
                {
                    if (ItemClickCommand?.CanExecute(item) == true)
                        ItemClickCommand.Execute(item);
                };
                tile.GestureRecognizers.Add(tap);
                SetColumn(tile, index % ColumnCount);
                SetRow(tile, index++ / ColumnCount);
                Children.Add(tile);
            }
        }
    }
}
