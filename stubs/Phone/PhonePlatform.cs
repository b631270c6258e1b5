// Stand-in for the phone: a Xamarin.Forms platform without a screen. It runs the real App on one
// main-thread loop, keeps Application.Properties in a file, answers alerts, action sheets and
// prompts through typed commands, and prints the screen as text. Tests use this same class.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>A command that does not fit the screen; the app is not told.</summary>
    public class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }

    public class PhonePlatform
    {
        readonly MainLoop _loop = new MainLoop();
        readonly List<string> _crashes = new List<string>();
        object _dialog;
        Page _dialogPage;

        public Application App { get; private set; }

        /// <summary>Sets up the platform with Application.Properties kept in <paramref name="propertiesFile"/>.</summary>
        public PhonePlatform(string propertiesFile)
        {
            _loop.OnCrash = e => _crashes.Add(e.ToString());
            Device.PlatformServices = new Services(_loop);
            Device.Info = new Info();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(propertiesFile));
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => Show(p, a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => Show(p, a));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (p, a) => Show(p, a));
        }

        void Show(Page page, object dialog)
        {
            _dialog = dialog;
            _dialogPage = page;
        }

        /// <summary>Creates the app on the main-thread loop and shows its main page.</summary>
        public void Start(Func<Application> createApp)
        {
            // A new start shows no popups of an earlier app.
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync(false);
            Run(() => App = createApp());
        }

        /// <summary>The alert, action sheet or prompt that waits for an answer, if any.</summary>
        public object Dialog => _dialog;

        /// <summary>Exceptions that escaped the app's handlers, as a phone reports a crash.</summary>
        public IReadOnlyList<string> Crashes => _crashes;

        /// <summary>Runs <paramref name="action"/> on the main-thread loop, then everything it started, until the app is idle.</summary>
        public void Run(Action action)
        {
            // The caller's thread is the main thread while it runs the loop.
            _loop.ThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(_loop);
            _loop.Post(_ => action(), null);
            // Handlers still awaiting work (a request, a timer) are waited for, up to ten seconds,
            // unless they wait for the user to answer a dialog.
            var until = DateTime.UtcNow.AddSeconds(10);
            do
            {
                _loop.RunUntilIdle();
                foreach (var page in Pages())
                    page.IsPlatformEnabled = true;
            } while (_loop.HasWork || _loop.Busy && _dialog == null && DateTime.UtcNow < until);
            // Properties are written after every command has run. On a phone they are saved only
            // when the app calls SavePropertiesAsync or goes to sleep.
            var saved = App?.SavePropertiesAsync() ?? Task.CompletedTask;
            while (!saved.IsCompleted)
                _loop.RunUntilIdle();
        }

        /// <summary>Carries out one typed command; returns false for quit.</summary>
        public bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "": return true;
                case "quit": return false;
                case "tap": Run(() => Tap(arg)); break;
                case "type": Run(() => Type(arg)); break;
                case "pick": Run(() => Pick(arg)); break;
                case "date": Run(() => SetDate(arg)); break;
                case "answer": Run(() => Answer(arg)); break;
                case "back": Run(Back); break;
                case "menu": Run(() => (Find<FlyoutPage>(App.MainPage) ?? throw new CommandException("这一屏没有菜单")).IsPresented = true); break;
                default: throw new CommandException("未知命令: " + parts[0] + " (tap, type, pick, date, answer, back, menu, quit)");
            }
            return true;
        }

        // ---- what is on the screen ----

        IEnumerable<Page> Pages()
        {
            if (App?.MainPage == null)
                yield break;
            var pages = new List<Page> { App.MainPage };
            pages.AddRange(App.MainPage.Navigation.ModalStack);
            pages.AddRange(PopupNavigation.Instance.PopupStack);
            for (int i = 0; i < pages.Count; i++)
            {
                yield return pages[i];
                if (pages[i] is NavigationPage nav)
                    pages.AddRange(nav.Navigation.NavigationStack);
                else if (pages[i] is FlyoutPage flyout)
                    pages.AddRange(new[] { flyout.Flyout, flyout.Detail }.Where(p => p != null));
                else if (pages[i] is TabbedPage tabs)
                    pages.AddRange(tabs.Children);
            }
        }

        /// <summary>The page the user sees: the top popup, else the top modal page, else the main page.</summary>
        public Page TopPage()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
                return popups[popups.Count - 1];
            var modals = App.MainPage.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : App.MainPage;
        }

        /// <summary>The innermost shown page of <paramref name="page"/>.</summary>
        static Page Shown(Page page)
        {
            switch (page)
            {
                case NavigationPage nav: return Shown(nav.CurrentPage);
                case FlyoutPage flyout: return Shown(flyout.IsPresented ? flyout.Flyout : flyout.Detail);
                case TabbedPage tabs: return tabs.CurrentPage == null ? tabs : Shown(tabs.CurrentPage);
                default: return page;
            }
        }

        /// <summary>The tabbed page shown in <paramref name="page"/>, if any.</summary>
        static TabbedPage Tabs(Page page) => page switch
        {
            NavigationPage nav => Tabs(nav.CurrentPage),
            FlyoutPage flyout => flyout.IsPresented ? null : Tabs(flyout.Detail),
            TabbedPage tabs => tabs,
            _ => null,
        };

        static T Find<T>(Page page) where T : Page
        {
            while (!(page is T))
            {
                if (page is NavigationPage nav) page = nav.CurrentPage;
                else if (page is FlyoutPage flyout) page = flyout.Detail;
                else return null;
            }
            return (T)page;
        }

        /// <summary>The elements on the shown page, in screen order, that are visible.</summary>
        public List<Element> Visible()
        {
            var list = new List<Element>();
            Walk(Shown(TopPage()), list);
            return list;
        }

        static void Walk(Element e, List<Element> list)
        {
            if (e == null || e is VisualElement v && !v.IsVisible)
                return;
            list.Add(e);
            switch (e)
            {
                case ContentPage page: Walk(page.Content, list); break;
                case ListView listView:
                    foreach (var cell in ((ITemplatedItemsView<Cell>)listView).TemplatedItems)
                        Walk(cell, list);
                    break;
                case ViewCell cell: Walk(cell.View, list); break;
                case UXDivers.Grial.Checkbox checkbox: Walk(checkbox.Content, list); break;
                case Layout layout:
                    foreach (var child in layout.Children)
                        Walk(child, list);
                    break;
            }
        }

        /// <summary>The screen as text: title, controls, the top modal page or popup, and any dialog.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            var top = TopPage();
            var shown = Shown(top);
            sb.AppendLine("==== " + (shown.Title ?? shown.GetType().Name) + " (" + shown.GetType().Name + ")"
                + (top is PopupPage ? " [弹窗]" : top != App.MainPage ? " [模态]" : ""));
            if (Tabs(App.MainPage) is TabbedPage tabs && top == App.MainPage)
                sb.AppendLine("  标签: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]" : c.Title)));
            foreach (var e in Visible())
            {
                var line = Describe(e);
                if (line != null)
                    sb.AppendLine("  " + line);
            }
            switch (_dialog)
            {
                case AlertArguments a:
                    sb.AppendLine("  ** 提示: " + a.Title + " " + a.Message + Buttons(a.Accept, a.Cancel));
                    break;
                case ActionSheetArguments s:
                    sb.AppendLine("  ** 选项: " + s.Title + Buttons(s.Buttons.Append(s.Destruction).Append(s.Cancel).ToArray()));
                    break;
                case PromptArguments p:
                    sb.AppendLine("  ** 输入: " + p.Title + " " + p.Message + Buttons(p.Accept, p.Cancel));
                    break;
            }
            foreach (var crash in _crashes)
                sb.AppendLine("  !! 应用异常: " + crash);
            _crashes.Clear();
            return sb.ToString();
        }

        static string Buttons(params string[] buttons) => string.Concat(buttons.Where(b => b != null).Select(b => " [" + b + "]"));

        static string Name(Element e) => string.IsNullOrEmpty(e.StyleId) ? "" : "(" + e.StyleId + ")";

        static string Describe(Element e)
        {
            switch (e)
            {
                case Label l when (l.FormattedText?.ToString() ?? l.Text ?? "").Any(c => !char.IsWhiteSpace(c) && (c < '\ue000' || c > '\uf8ff')):
                    return "文字" + Name(e) + ": " + (l.FormattedText?.ToString() ?? l.Text);
                case Entry en:
                    return "输入框" + Name(e) + ": " + (string.IsNullOrEmpty(en.Text) ? "<" + en.Placeholder + ">" : en.IsPassword ? new string('*', en.Text.Length) : en.Text);
                case Editor ed:
                    return "输入框" + Name(e) + ": " + ed.Text;
                case Button b:
                    return "按钮" + Name(e) + ": " + b.Text;
                case ImageButton ib:
                    return "图片按钮" + Name(e);
                case Picker p:
                    return "选择框" + Name(e) + ": " + (p.SelectedIndex < 0 ? "<" + p.Title + ">" : p.Items[p.SelectedIndex]) + "  {" + string.Join(" | ", p.Items) + "}";
                case DatePicker d:
                    return "日期" + Name(e) + ": " + d.Date.ToString("yyyy-MM-dd");
                case CheckBox c:
                    return "勾选框" + Name(e) + ": " + (c.IsChecked ? "[x]" : "[ ]");
                case UXDivers.Grial.Checkbox c:
                    return "勾选框" + Name(e) + ": " + (c.IsChecked ? "[x]" : "[ ]");
                case TextCell t:
                    return "列表项: " + t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " " + t.Detail);
                case ListView lv:
                    return "列表" + Name(e) + ":";
                default:
                    return null;
            }
        }

        // ---- commands ----

        static string Text(Element e) => e switch
        {
            Button b => b.Text,
            Label l => l.FormattedText?.ToString() ?? l.Text,
            TextCell t => t.Text,
            _ => null,
        };

        IEnumerable<Element> Matches(string name)
        {
            var visible = Visible();
            return visible.Where(e => e.StyleId == name).Concat(visible.Where(e => Text(e)?.Trim() == name));
        }

        Element Control(string name) => Matches(name).FirstOrDefault() ?? throw new CommandException("屏幕上没有: " + name);

        void Tap(string name)
        {
            if (Tabs(App.MainPage) is TabbedPage tabs && TopPage() == App.MainPage && tabs.Children.FirstOrDefault(c => c.Title == name) is Page tab)
            {
                tabs.CurrentPage = tab;
                return;
            }
            foreach (var e in Matches(name))
                if (Tap(e))
                    return;
            throw new CommandException("不能点击: " + name);
        }

        /// <summary>Taps the control, or the nearest tappable view or list row around it; false when nothing there takes taps.</summary>
        static bool Tap(Element e)
        {
            if (e is IButtonController button)
            {
                button.SendClicked();
                return true;
            }
            for (var x = e; x != null && !(x is Page); x = x.Parent)
            {
                if (x is Cell cell && cell.Parent is ListView listView)
                {
                    var cells = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
                    listView.NotifyRowTapped(cells.GetGlobalIndexOfItem(cell.BindingContext), cell);
                    return true;
                }
                if (x is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(view);
                    return true;
                }
            }
            return false;
        }

        void Type(string arg)
        {
            var parts = arg.Split(' ', 2);
            var text = parts.Length > 1 ? parts[1] : "";
            switch (Control(parts[0]))
            {
                case Entry entry: entry.Text = text; break;
                case Editor editor: editor.Text = text; break;
                default: throw new CommandException("不是输入框: " + parts[0]);
            }
        }

        void Pick(string arg)
        {
            var parts = arg.Split(' ', 2);
            var picker = Control(parts[0]) as Picker ?? throw new CommandException("不是选择框: " + parts[0]);
            var index = picker.Items.IndexOf(parts.Length > 1 ? parts[1] : "");
            picker.SelectedIndex = index >= 0 ? index : throw new CommandException("没有这一项: " + arg);
        }

        void SetDate(string arg)
        {
            var parts = arg.Split(' ', 2);
            var picker = Control(parts[0]) as DatePicker ?? throw new CommandException("不是日期框: " + parts[0]);
            picker.Date = DateTime.ParseExact(parts[1], "yyyy-MM-dd", null);
        }

        void Answer(string text)
        {
            var dialog = _dialog ?? throw new CommandException("没有等待回答的提示");
            _dialog = null;
            switch (dialog)
            {
                case AlertArguments a: a.SetResult(text != "" && text == a.Accept); break;
                case ActionSheetArguments s: s.SetResult(text == "" ? s.Cancel : text); break;
                case PromptArguments p: p.SetResult(text == "" ? null : text); break;
            }
        }

        void Back()
        {
            if (_dialog != null)
                Answer("");
            else if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync();
            else if (App.MainPage.Navigation.ModalStack.Count > 0)
            {
                var modal = App.MainPage.Navigation.ModalStack.Last();
                if (!modal.SendBackButtonPressed())
                    App.MainPage.Navigation.PopModalAsync();
            }
            else
                App.MainPage.SendBackButtonPressed();
        }

        // ---- platform services ----

        class MainLoop : SynchronizationContext
        {
            readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
            public int ThreadId;
            public Action<Exception> OnCrash;

            int _handlers;

            public bool HasWork => _queue.Count > 0;

            /// <summary>True while an async event handler has not finished.</summary>
            public bool Busy => Volatile.Read(ref _handlers) > 0;

            public override void OperationStarted() => Interlocked.Increment(ref _handlers);

            public override void OperationCompleted() => Interlocked.Decrement(ref _handlers);

            public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Environment.CurrentManagedThreadId == ThreadId)
                    d(state);
                else
                {
                    using var done = new ManualResetEventSlim();
                    Post(s => { try { d(s); } finally { done.Set(); } }, state);
                    done.Wait();
                }
            }

            /// <summary>Runs queued work until none arrives for a short while (work from other threads, such as a finished request, comes back here).</summary>
            public void RunUntilIdle()
            {
                while (_queue.TryTake(out var item, 50))
                {
                    try { item.Item1(item.Item2); }
                    catch (Exception e) when (!(e is CommandException)) { OnCrash(e); }
                }
            }
        }

        class Services : IPlatformServices
        {
            readonly MainLoop _loop;
            public Services(MainLoop loop) => _loop = loop;
            public bool IsInvokeRequired => Environment.CurrentManagedThreadId != _loop.ThreadId;
            /// <summary>
            /// Always Light in this stub, whatever the host's setting, whereas a phone reports its
            /// own system theme. As a result, theme-dependent values never take their Dark variant
            /// here.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            /// <summary>
            /// Fixed to Android, so every Device.RuntimePlatform or OnPlatform check in the app
            /// takes its Android branch.
            /// </summary>
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => _loop.Post(_ => action(), null);
            public Ticker CreateTicker() => new NoAnimations();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(input)));
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
            public IIsolatedStorageFile GetUserStoreForApplication() => new Store();
            /// <summary>
            /// In this stub the address is only printed to the console and nothing opens, whereas a
            /// phone hands it to another app such as the browser.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine("(打开网址 " + uri + ")");
            public void QuitApplication() { }
            /// <summary>
            /// Every view measures 100 by 40 whatever its content and the constraints given,
            /// whereas a real platform measures the native control. Sizes and positions here
            /// therefore say nothing about the phone's layout.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

            /// <summary>
            /// A fixed table: targetElementType and useOldSizes are ignored.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small or NamedSize.Caption => 12, NamedSize.Medium => 16,
                NamedSize.Large => 20, NamedSize.Title => 22, NamedSize.Header => 24, _ => 14,
            };

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => _loop.Post(__ =>
                {
                    if (callback())
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                        timer.Dispose();
                }, null), null, interval, Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>No screen refresh: animations jump to their end, as with animations switched off on a phone.</summary>
        class NoAnimations : Ticker
        {
            public override bool SystemEnabled => false;
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        /// <summary>The app's own storage (image cache), in a folder of the temp directory.</summary>
        class Store : IIsolatedStorageFile
        {
            static readonly string Root = Path.Combine(Path.GetTempPath(), "WaterAppStore");
            static string P(string path) => Path.Combine(Root, path);
            /// <summary>
            /// The store lives in one folder of the temp directory, so it outlives runs and is
            /// shared by every run under the same user. A phone's app storage, by contrast, is
            /// private to the installed app.
            /// </summary>
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)File.GetLastWriteTime(P(path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult((Stream)File.Open(P(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult((Stream)File.Open(P(path), mode, access, share));
        }

        class Info : DeviceInfo
        {
            /// <summary>
            /// In this stub every run reports a 360 by 640 unit screen at scale 3, whereas a phone
            /// reports its own screen.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// An empty dictionary, so the Device.Styles system styles such as BodyStyle find no
            /// entries here. The Android platform fills them from its own theme.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Application.Properties in a JSON file, kept across runs as a phone keeps them.</summary>
        class PropertiesFile : IDeserializer
        {
            readonly string _path;
            public PropertiesFile(string path) => _path = path;

            /// <summary>
            /// Values come back as Newtonsoft.Json reads untyped JSON: whole numbers as long and
            /// nested objects or arrays as JObject or JArray. A value saved as an int is therefore
            /// a long after a restart, whereas Xamarin.Forms' own store gives back the saved types.
            /// </summary>
            public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult(File.Exists(_path)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(_path))
                : (IDictionary<string, object>)new Dictionary<string, object>());

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
                File.WriteAllText(_path, JsonConvert.SerializeObject(properties));
                return Task.CompletedTask;
            }
        }
    }
}
