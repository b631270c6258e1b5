/*
 * Builds a five-tab page in code for one given ID and sends each tab's query to the server through
 * WebMethods as hand-built JSON text. The constructor fills the account picker from the server.
 * Picking an account stores it in the static CID, which the arrears, reading, bill and
 * business-history buttons require before they send anything. Each reply is read as a delimited
 * string: its trailing separator is cut, and the pieces become rows of a new ObservableCollection
 * assigned to the matching ListView. InitializeComponent must run before any control field is
 * touched, because the tab builders are what create those controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using WaterApp.Helpers.Webs;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Threading.Tasks;
using UXDivers.Grial;
using Plugin.Media;
using System.Linq;
using RestSharp;
using Newtonsoft.Json;
using System.Diagnostics;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabPage : TabbedPage
    {
        public ObservableCollection<string> Items { get; set; }
        /// <summary>
        /// Static, so every TabPage instance shares it; the constructor overwrites it, and it fills
        /// the ID field of the account requests.
        /// </summary>
        public static string ID { get; set; }
        /// <summary>
        /// Selected account number, also static; it stays empty until the picker raises
        /// SelectedIndexChanged, and the query handlers treat empty as "no account chosen".
        /// </summary>
        public static string CID { get; set; }
        // Observable, so the picker also shows the accounts bound after it was filled.
        public static ObservableCollection<string> list { get; set; }
        /// <summary>
        /// These control fields are assigned by the Create...Page builders, so they stay null until
        /// InitializeComponent has run.
        /// </summary>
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
        /// <summary>
        /// Order matters here: InitializeComponent creates pickerCID, and the fetched account list
        /// is assigned to that picker at the end.
        /// </summary>
        public TabPage(string id)
        {
            InitializeComponent();
            ID = id;
            // Resets any selection left by an earlier instance, since CID is static.
            CID = "";
            // ID goes through JsonEscape so that quotes or backslashes in it cannot break the JSON
            // text.
            string numberJson = @"{
    ""postID"":""GetAccCID"",
    ""phoneNum"":"""",
    ""passWord"":"""",
    ""ID"":""" + JsonEscape(ID) + @"""
}";
            // A fresh list replaces any list an earlier instance left in the static property.
            list = new ObservableCollection<string>();
            string Numbers = WebMethods.getAccCID(numberJson);
            // An empty reply means no bound accounts; the picker then has no ItemsSource until an
            // account is bound.
            if (Numbers != "")
            {
                // The reply ends with a separator, so "A1,B2," becomes "A1,B2" and then the picker
                // items A1 and B2.
                Numbers = Numbers.Substring(0, Numbers.Length - 1);
                for (int i = 0; i < Numbers.Split(',').Length; i++)
                {
                    list.Add(Numbers.Split(',')[i]);
                }
                pickerCID.ItemsSource = list;
            }
        }

        /// <summary>
        /// Builds in code what a XAML file would declare. The title is bound through
        /// TranslateExtension, and the theme colours are dynamic resources so they follow resource
        /// changes. The five tabs follow, and their Add order is their tab order.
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
        /// Account tab: a picker card and a customer-info card sit in fixed-height rows of a
        /// scrolling grid. The bind button sits below, outside the ScrollView, so it stays in view.
        /// </summary>
        ContentPage CreateCustomerPage()
        {
            var outerGrid = new Grid();
            outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(160) });
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(300) });
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(300) });

            // Two columns, so the picker layout can span the full card width under the header row.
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
            // StyleId carries the field's name, as x:Name does for controls declared in XAML.
            pickerCID = new Picker
            {
                StyleId = "pickerCID",
                HeightRequest = 40,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Every index change runs the detail request at once; no separate button is needed.
            pickerCID.SelectedIndexChanged += pickerCID_SelectedIndexChanged;
            pickerLayout.Children.Add(pickerCID);
            selectGrid.Children.Add(pickerLayout);
            // The picker card takes row 0 of the outer grid and the info card takes row 1.
            var selectCard = CreateCard(selectGrid, 0);
            selectCard.HeightRequest = 130;
            outerGrid.Children.Add(selectCard);

            var infoGrid = CreateCardGrid(1, new GridLength(35), GridLength.Star);
            AddCardHeader(infoGrid, "用户信息");
            // Row 1 places the list under the header row of the info card.
            listCustomerInfo = CreateItemsList(1, LoadCustomerInfoTemplate);
            infoGrid.Children.Add(listCustomerInfo);
            var infoCard = CreateCard(infoGrid, 1);
            infoCard.HeightRequest = 130;
            outerGrid.Children.Add(infoCard);

            var layout = new StackLayout();
            layout.Children.Add(new ScrollView { Content = outerGrid });
            // The handler is attached here, so a click can arrive only after the page exists.
            btnBinding = CreateActionButton("绑定户号", btnBinding_Clicked);
            layout.Children.Add(btnBinding);

            return new ContentPage { Title = "户号管理", Content = layout };
        }

        /// <summary>
        /// Arrears tab: one full-height card with a header and a list, plus a query button below
        /// the scroll view.
        /// </summary>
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
        /// The date pickers and the list are created first because CreateHistoryGrid places them
        /// and the click handler reads them back from these fields.
        /// </summary>
        ContentPage CreateReadingHistoryPage()
        {
            dpReadingHistoryStart = new DatePicker { StyleId = "dpReadingHistoryStart" };
            dpReadingHistoryEnd = new DatePicker { StyleId = "dpReadingHistoryEnd" };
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
            dpBillHistoryStart = new DatePicker { StyleId = "dpBillHistoryStart" };
            dpBillHistoryEnd = new DatePicker { StyleId = "dpBillHistoryEnd" };
            // Row 2 puts the list under the header row and the date row.
            listCustomerBill = CreateItemsList(2, LoadBillHistoryTemplate);
            var outerGrid = CreateOuterGrid(460);
            outerGrid.Children.Add(CreateFillCard(CreateHistoryGrid("历史账单", dpBillHistoryStart, dpBillHistoryEnd, listCustomerBill)));

            var layout = new StackLayout();
            layout.Children.Add(outerGrid);
            btnBillHistory = CreateActionButton("查询", btnBillHistory_Clicked);
            Grid.SetRow(btnBillHistory, 2);
            Grid.SetColumn(btnBillHistory, 0);
            Grid.SetColumnSpan(btnBillHistory, 2);
            layout.Children.Add(btnBillHistory);

            return new ContentPage { Title = "历史账单", Content = layout };
        }

        /// <summary>
        /// The business tab also carries an activity indicator. It stays hidden until a query
        /// starts and shares the list's grid cell, so it draws over the list.
        /// </summary>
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
        /// Lays out a history card: the header in row 0, the start date in column 0 and the end
        /// date in column 1 of row 1. The list keeps the row set by CreateItemsList.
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

        /// <summary>
        /// One star column and a single fixed-height row, which the card fills.
        /// </summary>
        static Grid CreateOuterGrid(double rowHeight)
        {
            var grid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(rowHeight) });
            return grid;
        }

        /// <summary>
        /// Adds the given number of equal star columns and one row per height, in order, so the
        /// first height is row 0.
        /// </summary>
        static Grid CreateCardGrid(int columns, params GridLength[] rows)
        {
            // Zero row spacing keeps the header background flush against the row beneath it.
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
        /// Gives row 0 of a card a styled background box with a bold centred title; both span two
        /// columns. The label is added second so it draws above the box.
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

        /// <summary>
        /// Wraps the grid in a CardView with rounded corners and a margin of 10, and places the
        /// card on the given row of its parent grid.
        /// </summary>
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
        /// Takes the row index and a template factory; the factory runs for each cell the list
        /// creates.
        /// </summary>
        static ListView CreateItemsList(int row, Func<object> loadTemplate)
        {
            // RecycleElement reuses cells while scrolling, which suits templates that only bind,
            // as LoadItemTemplate does.
            var listView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(loadTemplate)
            };
            Grid.SetColumnSpan(listView, 2);
            // The click handlers below later assign ItemsSource directly, with a new collection on
            // each query.
            listView.SetBinding(ListView.ItemsSourceProperty, "Items");
            Grid.SetRow(listView, row);
            return listView;
        }

        /// <summary>
        /// Builds a full-width themed button that EndAndExpand pushes to the bottom of its
        /// StackLayout, and attaches the handler.
        /// </summary>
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

        static Style GetStyle(string key)
        {
            // The key must exist in the application resources, and its value is cast to Style.
            return (Style)Application.Current.Resources[key];
        }

        /// <summary>
        /// Every list holds plain strings, one a row.
        /// </summary>
        static object LoadItemTemplate()
        {
            var cell = new TextCell();
            // The "." path binds the cell text to the item itself, the row's string.
            cell.SetBinding(TextCell.TextProperty, ".");
            return cell;
        }

        /// <summary>
        /// All five loaders return the same kind of cell; each list still gets its own entry point.
        /// </summary>
        static object LoadCustomerInfoTemplate() => LoadItemTemplate();
        static object LoadCustomerArreageTemplate() => LoadItemTemplate();
        static object LoadReadingHistoryTemplate() => LoadItemTemplate();
        static object LoadBillHistoryTemplate() => LoadItemTemplate();
        static object LoadBusinessHistoryTemplate() => LoadItemTemplate();

        /// <summary>
        /// Prompts for an account number, asks the server to bind it to ID, and on success appends
        /// it to the picker's list.
        /// </summary>
        private async void btnBinding_Clicked(object sender, EventArgs e)
        {
            string result = await DisplayPromptAsync("请输入编号","");
            // DisplayPromptAsync returns null when the prompt is cancelled, so a cancel sends
            // nothing; an empty answer is still sent.
            if (result != null)
            {
                // The account number travels in the phoneNum field, escaped like the other values.
                string bindJson = @"{
    ""postID"":""BindAccCID"",
    ""phoneNum"":""" + JsonEscape(result) + @""",
    ""passWord"":"""",
    ""ID"":""" + JsonEscape(ID) + @"""
}";
                string bool_result = WebMethods.bindAccCID(bindJson);
                // Success is recognised by the 编号: marker in the reply; any other reply counts as
                // failure.
                if(bool_result.Contains("编号:"))
                {
                    // Keeps the last six characters as the account number: a reply ending in
                    // 编号:123456 adds 123456. A reply shorter than six characters makes Substring
                    // throw. Adding to the observable list updates the picker.
                    list.Add(bool_result.Substring(bool_result.Length-6,6));
                    pickerCID.ItemsSource = list;
                }
                else
                {
                    await DisplayAlert("", "绑定失败", "确定");
                }
            }
        }

        /// <summary>
        /// Loads the chosen account's details into the info list and records the account as CID for
        /// the other tabs.
        /// </summary>
        void pickerCID_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            string[] tempString = new string[0];
            Items = new ObservableCollection<string>();
            // SelectedItem must be non-null at this point; Trim drops spaces around the stored
            // number.
            CID = pickerCID.SelectedItem.ToString().Trim();
            string getInfoJson = @"{
    ""postID"":""GetAccCIDDetail"",
    ""phoneNum"":""" + JsonEscape(CID) + @""",
    ""passWord"":"""",
    ""ID"":""" + JsonEscape(ID) + @"""
}";
            string resullt2 = WebMethods.getAccCID(getInfoJson);
            // An empty reply shows one placeholder row rather than an empty list.
            if (resullt2 == "")
            {
                Items.Add("您目前没有绑定户号");
            }
            else
            {
                resullt2 = resullt2.Substring(0, resullt2.Length - 1);
                // Detail fields are separated by ';', one row each.
                tempString = resullt2.Substring(0, resullt2.Length - 1).Split(';');
                for (var i = 0; i < tempString.Length; i++)
                {
                    Items.Add(tempString[i]);
                }
            }
            // A new collection is assigned on every selection, so the previous account's rows are
            // replaced rather than appended.
            listCustomerInfo.ItemsSource = Items;
        }

        /// <summary>
        /// Queries arrears for CID; with no account chosen it shows a popup and sends nothing.
        /// </summary>
        private async void btnArreage_Clicked(object sender, System.EventArgs e)
        {
            if (CID == "")
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请选择户号", "");
                // The popup goes through the Rg.Plugins.Popup navigation stack, and the return
                // stops the query.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                return;
            }
            string[] tempString = new string[0];
            Items = new ObservableCollection<string>();
            string getInfoJson2 = @"{
    ""postID"":""GetArreage"",
    ""phoneNum"":""" + JsonEscape(CID) + @""",
    ""passWord"":"""",
    ""ID"":""" + JsonEscape(ID) + @"""
}";
            string Arreage = WebMethods.getArrearage(getInfoJson2);
            if (Arreage == "")
            {
                Items.Add("您目前没有欠费");
            }
            else
            {
                // Cuts the trailing comma, so "x,y," gives the rows x and y.
                tempString = Arreage.Substring(0, Arreage.Length - 1).Split(',');
                for (var i = 0; i < tempString.Length; i++)
                {
                    Items.Add(tempString[i]);
                }
            }
            listCustomerArreage.ItemsSource = Items;
        }

        /// <summary>
        /// Bill history for CID across two months; it checks the account first, then the date
        /// order, before any request.
        /// </summary>
        private async void btnBillHistory_Clicked(object sender, EventArgs e)
        {
            if (CID == "")
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请选择户号", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                return;
            }
            // Date compares whole days, so equal start and end days pass.
            if (dpBillHistoryStart.Date > dpBillHistoryEnd.Date)
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("警告", "开始时间不能大于结束时间");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                return;
            }
            Items = new ObservableCollection<string>();
            // Only the year and two-digit month are sent, so the day picked is dropped and two
            // days in one month give equal bounds. Here CID, not ID, fills the ID field.
            string billHistoryJson = @"{
    ""postID"":""GetBillHistory"",
    ""phoneNum"":"" " + dpBillHistoryStart.Date.ToString("yyyy-MM") + @""",
    ""passWord"":""" + dpBillHistoryEnd.Date.ToString("yyyy-MM") + @""",
    ""ID"":""" + JsonEscape(CID) + @"""
}";
            string BillHistory = WebMethods.getAccHistory(billHistoryJson);

            if (BillHistory == "")
            {
                Items.Add("目前没有查到历史记录");
            }
            else
            {
                string[] tempString = new string[0];
                // Same parsing as arrears: cut the last character, then one row per
                // comma-separated piece.
                tempString = BillHistory.Substring(0, BillHistory.Length - 1).Split(',');
                for (var i = 0; i < tempString.Length; i++)
                {
                    Items.Add(tempString[i]);
                }
            }
            listCustomerBill.ItemsSource = Items;
        }

        /// <summary>
        /// Follows the bill-history flow but sends the reading-history request.
        /// </summary>
        private async void btnReadingHistory_Clicked(object sender, System.EventArgs e)
        {
            if (CID == "")
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请选择户号", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                return;
            }
            if (pickerCID.SelectedItem == null)
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请选择户号", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
            }
            // Compared at day precision, although only the months are sent.
            if (dpReadingHistoryStart.Date > dpReadingHistoryEnd.Date)
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("警告", "开始时间不能大于结束时间");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                return;
            }
            Items = new ObservableCollection<string>();
            string ReadingHistoryJson = @"{
    ""postID"":""GetReadingHistory"",
    ""phoneNum"":"" " + dpReadingHistoryStart.Date.ToString("yyyy-MM") + @""",
    ""passWord"":""" + dpReadingHistoryEnd.Date.ToString("yyyy-MM") + @""",
    ""ID"":""" + JsonEscape(CID) + @"""
}";
            // The reply is parsed like the other comma-separated lists.
            string ReadingHistory = WebMethods.getReadingHistory(ReadingHistoryJson);
            if (ReadingHistory == "")
            {
                Items.Add("目前没有查到历史记录");
            }
            else
            {
                string[] tempString = new string[0];
                tempString = ReadingHistory.Substring(0, ReadingHistory.Length - 1).Split(',');
                for (var i = 0; i < tempString.Length; i++)
                {
                    Items.Add(tempString[i]);
                }
            }
            listCustomerReadingHistory.ItemsSource = Items;
        }

        /// <summary>
        /// Business history for CID; the only handler that shows a busy indicator and moves the
        /// request off the UI thread.
        /// </summary>
        private async void btnBusinessHistory_Clicked(object sender, System.EventArgs e)
        {
            if (CID == "")
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请选择户号", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                return;
            }
            // The two Debug lines timestamp the time before and after the request.
            Debug.WriteLine("定时器等待前" + DateTime.Now);
            // The indicator is shown before the request starts and hidden only after the list is
            // filled.
            activityIndicator.IsVisible = true;
            activityIndicator.Start();
            Items = new ObservableCollection<string>();
            string businessHistoryJson = @"{
    ""postID"":""GetBusinessHistory"",
    ""phoneNum"":""" + JsonEscape(CID) + @""",
    ""passWord"":"""",
    ""ID"":""" + JsonEscape(ID) + @"""
}";
            // The request runs off the UI thread, so the indicator turns until the server answers.
            string BusinessHistory = await Task.Run(() => WebMethods.getAccHistory(businessHistoryJson));
            if (BusinessHistory == "")
            {
                Items.Add("目前没有查到历史记录");
            }
            else
            {
                string[] tempString = BusinessHistory.Substring(0, BusinessHistory.Length - 1).Split(',');
                for (var i = 0; i < tempString.Length; i++)
                {
                    Items.Add(tempString[i]);
                }
            }
            // After the await the method resumes on the UI context, so the list and the indicator
            // can be updated directly.
            listbusinessHistory.ItemsSource = Items;
            activityIndicator.Stop();
            activityIndicator.IsVisible = false;
            Debug.WriteLine("定时器等待后" + DateTime.Now);
        }

        private static string JsonEscape(string value)
        {
            var sb = new StringBuilder();
            // Null is treated as empty and yields an empty string.
            foreach (char c in value ?? "")
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
