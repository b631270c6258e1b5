using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UXDivers.Grial;
using WaterApp.ViewModels;
using WaterApp.DB;
using WaterApp.Models;
using static WaterApp.Constants;
using Plugin.Media;
using System.Linq;
using RestSharp;
using Newtonsoft.Json;
using static WaterApp.RestApi;
using WaterApp.Utils;
using System.Diagnostics;

namespace WaterApp
{
    public partial class TabPage : TabbedPage
    {
        Picker pickerCID;
        ListView listCustomerInfo;
        Button btnBinding;
        ListView listCustomerArreage;
        Button btnArreage;
        DatePicker dpReadingHistoryStart;
        DatePicker dpReadingHistoryEnd;
        ListView listCustomerReadingHistory;
        Button btnReadingHistory;
        DatePicker dpBillHistoryStart;
        DatePicker dpBillHistoryEnd;
        ListView listCustomerBill;
        Button btnBillHistory;
        ListView listbusinessHistory;
        CustomActivityIndicator activityIndicator;
        Button btnBusinessHistory;

        public TabPage()
        {
            InitializeComponent();

            // Runs after every tab has been built, because loading fills the lists and the picker
            // created in InitializeComponent. It is async void, so the constructor returns before
            // the server answers.
            LoadCustomerInfo();
        }

        /// <summary>
        /// Builds the tabs in code. The order of Children sets the tab order, and each Create
        /// method also assigns the fields that the event handlers use later.
        /// </summary>
        void InitializeComponent()
        {
            var translate = new TranslateExtension { Key = "PageTitleTab" };
            SetBinding(TitleProperty, ((IMarkupExtension<Binding>)translate).ProvideValue(null));
            SetDynamicResource(BackgroundColorProperty, "BaseTabbedPageColor");
            SetDynamicResource(BarBackgroundColorProperty, "BaseTabbedPageColor");
            SetDynamicResource(SelectedTabColorProperty, "AccentColor");

            Children.Add(CreateCustomerPage());
            Children.Add(CreateArreagePage());
            Children.Add(CreateReadingHistoryPage());
            Children.Add(CreateBillHistoryPage());
            Children.Add(CreateBusinessHistoryPage());
        }

        /// <summary>
        /// Three fixed rows of 160, 300 and 300. Only rows 0 and 1 get a card, so row 2 only adds
        /// blank scroll height.
        /// </summary>
        ContentPage CreateCustomerPage()
        {
            var outerGrid = new Grid();
            outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(160) });
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(300) });
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(300) });

            var selectGrid = CreateCardGrid(2, new GridLength(35), new GridLength(80));
            AddCardHeader(selectGrid, "户号选择");
            var pickerLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5)
            };
            Grid.SetRow(pickerLayout, 1);
            Grid.SetColumn(pickerLayout, 0);
            Grid.SetColumnSpan(pickerLayout, 2);
            pickerCID = new Picker
            {
                HeightRequest = 40,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The handler is attached before any items exist, so filling the picker later raises
            // it for each selection change it causes.
            pickerCID.SelectedIndexChanged += pickerCID_SelectedIndexChanged;
            pickerLayout.Children.Add(pickerCID);
            selectGrid.Children.Add(pickerLayout);
            var selectCard = CreateCard(selectGrid, 0);
            // Card height is set below the row height of 160, which leaves space around the card.
            selectCard.HeightRequest = 130;
            outerGrid.Children.Add(selectCard);

            var infoGrid = CreateCardGrid(1, new GridLength(35), GridLength.Star);
            AddCardHeader(infoGrid, "用户信息");
            listCustomerInfo = CreateItemsList(1, LoadCustomerInfoTemplate);
            infoGrid.Children.Add(listCustomerInfo);
            var infoCard = CreateCard(infoGrid, 1);
            infoCard.HeightRequest = 130;
            outerGrid.Children.Add(infoCard);

            var layout = new StackLayout();
            layout.Children.Add(new ScrollView { Content = outerGrid });
            btnBinding = CreateActionButton("绑定户号", btnBinding_Clicked);
            layout.Children.Add(btnBinding);

            return new ContentPage { Title = "户号管理", Content = layout };
        }

        ContentPage CreateArreagePage()
        {
            var outerGrid = CreateOuterGrid(460);
            var cardGrid = CreateCardGrid(1, new GridLength(35), GridLength.Star);
            AddCardHeader(cardGrid, "欠费查询");
            listCustomerArreage = CreateItemsList(1, LoadCustomerArreageTemplate);
            cardGrid.Children.Add(listCustomerArreage);
            outerGrid.Children.Add(CreateFillCard(cardGrid));

            var layout = new StackLayout();
            layout.Children.Add(new ScrollView { Content = outerGrid });
            btnArreage = CreateActionButton("查询", btnArreage_Clicked);
            layout.Children.Add(btnArreage);

            return new ContentPage { Title = "欠费查询", Content = layout };
        }

        /// <summary>
        /// The date pickers and the list are created before CreateHistoryGrid, because that method
        /// places them at fixed cells. Example: start goes to row 1, column 0, end to row 1, column
        /// 1, and the list goes to row 2.
        /// </summary>
        ContentPage CreateReadingHistoryPage()
        {
            dpReadingHistoryStart = new DatePicker();
            dpReadingHistoryEnd = new DatePicker();
            listCustomerReadingHistory = CreateItemsList(2, LoadReadingHistoryTemplate);
            var outerGrid = CreateOuterGrid(460);
            outerGrid.Children.Add(CreateFillCard(CreateHistoryGrid("历史抄表", dpReadingHistoryStart, dpReadingHistoryEnd, listCustomerReadingHistory)));

            var layout = new StackLayout();
            layout.Children.Add(new ScrollView { Content = outerGrid });
            btnReadingHistory = CreateActionButton("查询", btnReadingHistory_Clicked);
            layout.Children.Add(btnReadingHistory);

            return new ContentPage { Title = "历史抄表", Content = layout };
        }

        ContentPage CreateBillHistoryPage()
        {
            dpBillHistoryStart = new DatePicker();
            dpBillHistoryEnd = new DatePicker();
            listCustomerBill = CreateItemsList(2, LoadBillHistoryTemplate);
            var outerGrid = CreateOuterGrid(460);
            outerGrid.Children.Add(CreateFillCard(CreateHistoryGrid("历史账单", dpBillHistoryStart, dpBillHistoryEnd, listCustomerBill)));

            var layout = new StackLayout();
            layout.Children.Add(outerGrid);
            btnBillHistory = CreateActionButton("查询", btnBillHistory_Clicked);
            // These Grid settings have no effect, because the button's parent is a StackLayout,
            // not a Grid.
            Grid.SetRow(btnBillHistory, 2);
            Grid.SetColumn(btnBillHistory, 0);
            Grid.SetColumnSpan(btnBillHistory, 2);
            layout.Children.Add(btnBillHistory);

            return new ContentPage { Title = "历史账单", Content = layout };
        }

        ContentPage CreateBusinessHistoryPage()
        {
            var outerGrid = CreateOuterGrid(480);
            var cardGrid = CreateCardGrid(1, new GridLength(35), GridLength.Star);
            AddCardHeader(cardGrid, "业务历史");
            listbusinessHistory = CreateItemsList(1, LoadBusinessHistoryTemplate);
            cardGrid.Children.Add(listbusinessHistory);
            activityIndicator = new CustomActivityIndicator
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumnSpan(activityIndicator, 2);
            Grid.SetRow(activityIndicator, 1);
            cardGrid.Children.Add(activityIndicator);
            outerGrid.Children.Add(CreateFillCard(cardGrid));

            var layout = new StackLayout();
            layout.Children.Add(outerGrid);
            btnBusinessHistory = CreateActionButton("查询", btnBusinessHistory_Clicked);
            Grid.SetRow(btnBusinessHistory, 1);
            Grid.SetColumn(btnBusinessHistory, 0);
            Grid.SetColumnSpan(btnBusinessHistory, 2);
            layout.Children.Add(btnBusinessHistory);

            return new ContentPage { Title = "业务记录", Content = layout };
        }

        /// <summary>
        /// The grid has two columns, so header, list and pickers can span both or take one each.
        /// Rows are 35 for the header, 45 for the dates, and the rest for the list.
        /// </summary>
        static Grid CreateHistoryGrid(string title, DatePicker start, DatePicker end, ListView list)
        {
            var grid = CreateCardGrid(2, new GridLength(35), new GridLength(45), GridLength.Star);
            AddCardHeader(grid, title);
            start.Margin = new Thickness(5);
            Grid.SetRow(start, 1);
            Grid.SetColumn(start, 0);
            grid.Children.Add(start);
            end.Margin = new Thickness(5);
            Grid.SetRow(end, 1);
            Grid.SetColumn(end, 1);
            grid.Children.Add(end);
            grid.Children.Add(list);
            return grid;
        }

        static Grid CreateOuterGrid(double rowHeight)
        {
            var grid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(rowHeight) });
            return grid;
        }

        /// <summary>
        /// Every column gets an equal star width. Rows are added in the order of the parameters, so
        /// rows[0] is the header row that AddCardHeader fills.
        /// </summary>
        static Grid CreateCardGrid(int columns, params GridLength[] rows)
        {
            var grid = new Grid { RowSpacing = 0 };
            for (int i = 0; i < columns; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }
            foreach (var height in rows)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = height });
            }
            return grid;
        }

        /// <summary>
        /// The header always spans two columns; in a one-column grid the span is clamped to that
        /// single column.
        /// </summary>
        static void AddCardHeader(Grid grid, string title)
        {
            var background = new BoxView
            {
                Style = GetStyle("TabPageBackgroundStyle"),
                Opacity = 1
            };
            Grid.SetRow(background, 0);
            Grid.SetColumn(background, 0);
            Grid.SetColumnSpan(background, 2);
            grid.Children.Add(background);

            var label = new Label
            {
                Text = title,
                Style = GetStyle("LabelBoldStyle"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            label.SetDynamicResource(Label.TextColorProperty, "OverImageTextColor");
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, 0);
            Grid.SetColumnSpan(label, 2);
            grid.Children.Add(label);
        }

        static CardView CreateCard(Grid content, int row)
        {
            var card = new CardView { Margin = new Thickness(10) };
            card.SetValue(CardView.CornerRadiusProperty, 10d);
            Grid.SetRow(card, row);
            card.Children.Add(content);
            return card;
        }

        static CardView CreateFillCard(Grid content)
        {
            var card = CreateCard(content, 0);
            card.VerticalOptions = LayoutOptions.FillAndExpand;
            return card;
        }

        /// <summary>
        /// The row is set on each list so it sits below the header. ItemsSource is bound to "Items"
        /// on the page's BindingContext, and the handlers may replace it directly.
        /// </summary>
        static ListView CreateItemsList(int row, Func<object> loadTemplate)
        {
            // RecycleElement reuses cells, so each template must be built entirely from its
            // bindings and not keep state from one item to the next.
            var listView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(loadTemplate)
            };
            Grid.SetColumnSpan(listView, 2);
            listView.SetBinding(ListView.ItemsSourceProperty, "Items");
            Grid.SetRow(listView, row);
            return listView;
        }

        static Button CreateActionButton(string text, EventHandler clicked)
        {
            var button = new Button
            {
                Text = text,
                Margin = new Thickness(10),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = GetStyle("MainMenuOrModalBackgroundStyle")
            };
            button.SetDynamicResource(Button.TextColorProperty, "InverseTextColor");
            button.Clicked += clicked;
            return button;
        }

        /// <summary>
        /// The cast throws if the resource holds something that is not a Style; a missing key
        /// throws KeyNotFoundException.
        /// </summary>
        static Style GetStyle(string key)
        {
            return (Style)Application.Current.Resources[key];
        }

        /// <summary>
        /// The town lookup is not awaited, so it may still be running while the customer details
        /// request is sent.
        /// </summary>
        async void LoadCustomerInfo()
        {
            GetTownCustomerInfo(localmodel.townCode);
            await LoadCustomerInfoFromServer(localmodel.customerNumber);
        }

        public bool isValidateInitiative;
        void pickerCID_SelectedIndexChanged(object sender, EventArgs e)
        {
            const string str = "请输入有效户号！";
            // Index 0 is never mapped to an account: an entry at index n corresponds to the
            // (n-1)th key of selectedCustomers, so index 0 leaves SelectedCustomerNumber
            // unchanged.
            if (pickerCID.SelectedIndex > 0)
            {
                // The picker order must match the key order of selectedCustomers; if items are
                // added to the picker in a different order the wrong account number is activated.
                SelectedCustomerNumber = selectedCustomers.Keys.ToList()[pickerCID.SelectedIndex - 1];
                ActiveNewCustomerNumber(SelectedCustomerNumber);
            }
            // When this flag is set, every selection change refreshes the details list, even when
            // index 0 leaves the account number unchanged.
            if (isValidateInitiative)
            {
                var items = iteminfo_GroupCustomerInfo.ListItems;
                // A null item list is taken as an unknown account number and shown as an alert
                // instead of clearing the list.
                if (items == null)
                {
                    DependencyService.Get<IShowAlertMessage>().ShowAlertMessage("", str);
                }
                else
                {
                    listCustomerInfo.ItemsSource = items;
                }
            }
        }

        private string SelectedCustomerNumber;

        void btnBinding_Clicked(object sender, EventArgs e)
        {
            string str = "绑定户号";
            // Binding is offered only when localmodel.isOfficeArea is true; otherwise the button
            // does nothing and shows no message.
            if (localmodel.isOfficeArea)
            {
                // Nothing has been chosen in the picker yet, so there is no account number to
                // bind.
                if (SelectedCustomerNumber == null)
                {
                    DependencyService.Get<IShowAlertMessage>().ShowAlertMessage(null, str);
                    return;
                }
                string str2 = string.Format("确定绑定户号(*n{0}*n)吗？", SelectedCustomerNumber);
                MessageView messageView = new MessageView();
                messageView.Title = "绑定提醒";
                messageView.Message = str2;
                messageView.Left = DependencyService.Get<IShowAlertMessage>().MessageNO();
                messageView.Right = DependencyService.Get<IShowAlertMessage>().MessageYes();
                messageView.Cancel += delegate
                {
                };
                // The account is activated only on Discard, the right-hand "yes" button; Cancel
                // closes the dialog without changing anything.
                messageView.Discard += delegate
                {
                    ActiveNewCustomerNumber(SelectedCustomerNumber);
                };
                messageView.Show();
            }
        }

        void btnArreage_Clicked(object sender, EventArgs e)
        {
            GetCustomerArrearageInfomation(localmodel.customerNumber);
        }

        void btnReadingHistory_Clicked(object sender, EventArgs e)
        {
            // The comparison uses only the date part, so start and end on the same day are
            // accepted.
            if (dpReadingHistoryStart.Date > dpReadingHistoryEnd.Date)
            {
                DependencyService.Get<IShowAlertMessage>().ShowAlertMessage("警告", "开始时间不能大于结束时间");
                return;
            }
            GetReadingHistoryInfo(localmodel.customerNumber);
        }

        void btnBillHistory_Clicked(object sender, EventArgs e)
        {
            if (dpBillHistoryStart.Date > dpBillHistoryEnd.Date)
            {
                DependencyService.Get<IShowAlertMessage>().ShowAlertMessage("警告", "开始时间不能大于结束时间");
                return;
            }
            GetBillHistoryInfo(localmodel.customerNumber);
        }

        async void btnBusinessHistory_Clicked(object sender, EventArgs e)
        {
            Debug.WriteLine("定时器等待前" + DateTime.Now);
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            // The short delay yields to the UI thread so the indicator can appear before
            // GetBusinessHistory runs; that call is not awaited, so the indicator is hidden as
            // soon as it returns.
            await Task.Delay(100);
            GetBusinessHistory();
            activityIndicator.IsRunning = false;
            activityIndicator.IsVisible = false;
            Debug.WriteLine("定时器等待后" + DateTime.Now);
        }
    }
}
