// Stand-in for the phone that runs miraVan: it starts the app on its own UI thread, keeps pages' Appearing and
// Disappearing as a renderer would, shows alerts, action sheets and prompts, and takes commands one a line (as a
// user's finger would) through Run. Usable in-process: Phone.Start(args), Run(line), OnUi(f), Dispose().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace PhoneHost
{
    public sealed class PhoneOptions
    {
        public string Server;
        public string Data = Path.Combine(Directory.GetCurrentDirectory(), "phone-data");
        public List<string> Printers = new List<string>();
        public string Picture;

        public static PhoneOptions Parse(string[] args)
        {
            var o = new PhoneOptions();
            for (int i = 0; i < args.Length; i++)
            {
                string Value() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
                switch (args[i])
                {
                    case "--server": o.Server = Value(); break;
                    case "--data": o.Data = Path.GetFullPath(Value()); break;
                    case "--printer": o.Printers.Add(Value()); break;
                    case "--picture": o.Picture = Path.GetFullPath(Value()); break;
                    default:
                        throw new ArgumentException($"unknown option {args[i]} (options: --server URL, --data DIR, --printer NAME, --picture FILE)");
                }
            }
            if (o.Printers.Count == 0)
                o.Printers.Add("BlueTooth Printer");
            return o;
        }
    }

    public sealed class Phone : IDisposable
    {
        sealed class CommandError : Exception
        {
            public CommandError(string message) : base(message) { }
        }

        sealed class Dialog
        {
            public string Kind;
            public object Args;
            public string Title;
        }

        readonly object outputLock = new object();
        readonly StringBuilder output = new StringBuilder();
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly object subscriber = new object();
        readonly UiLoop loop;
        List<Page> chain = new List<Page>();
        List<Page> popupsShown = new List<Page>();
        Application app;
        bool disposed;

        // Settling: how long the app must stay quiet after its work is done, how long nothing may be queued before
        // the host stops waiting for work still in flight, and the most a command waits in all.
        public TimeSpan Grace { get; set; } = TimeSpan.FromMilliseconds(50);
        public TimeSpan IdleCutoff { get; set; } = TimeSpan.FromSeconds(1.5);
        public TimeSpan Cap { get; set; } = TimeSpan.FromSeconds(30);
        public TimeSpan Steady { get; set; } = TimeSpan.FromSeconds(2);

        public Application App => app;
        public bool HasQuit { get; private set; }

        Phone()
        {
            loop = new UiLoop();
            loop.Crash = Crash;
            loop.AfterEachItem = SyncPages;
        }

        public static Phone Start(params string[] args)
        {
            var options = PhoneOptions.Parse(args ?? new string[0]);
            var phone = new Phone();
            try
            {
                phone.Boot(options);
            }
            catch
            {
                phone.Dispose();
                throw;
            }
            return phone;
        }

        void Boot(PhoneOptions options)
        {
            HttpWatch.Start();
            PhoneTicker.Loop = loop;
            Device.PlatformServices = new PhonePlatform(loop, Print);
            Device.Info = new PhoneScreenInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            PhoneTicker.Install();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            AppSide.Prepare(options, Print);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (p, a) => Arrived(p, "alert", a, a.Title));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (p, a) => Arrived(p, "action sheet", a, a.Title));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (p, a) => Arrived(p, "prompt", a, a.Title));
            loop.Invoke(() =>
            {
                app = AppSide.CreateApp();
                app.SendStart();
            });
            Settle();
            Print(Snapshot());
        }

        // ---- in-process API ----

        // Runs one command (see Program.cs for the syntax), waits until the app has settled, and returns
        // everything printed since the last call: alerts, printouts, errors, and the screen if it changed.
        public string Run(string commandLine)
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(Phone));
            var line = (commandLine ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                return TakeOutput();
            int space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1);
            if (verb == "quit" || verb == "exit")
            {
                HasQuit = true;
                return TakeOutput();
            }
            var before = verb == "show" ? null : Snapshot();
            try
            {
                Execute(verb, rest);
            }
            catch (CommandError e)
            {
                Print("error: " + e.Message);
            }
            catch (Exception e)
            {
                Crash("unhandled exception", e);
            }
            Settle();
            var after = Snapshot();
            if (after != before)
                Print(after);
            return TakeOutput();
        }

        // Runs f on the UI thread (between work items) and returns its result.
        public T OnUi<T>(Func<T> f) => loop.Invoke(f);

        public void OnUi(Action a) => loop.Invoke(a);

        // What was printed since the last Run or TakeOutput (e.g. by background work), and clears it.
        public string TakeOutput()
        {
            lock (outputLock)
            {
                var text = output.ToString();
                output.Clear();
                return text;
            }
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName);
            loop.Stop();
            if (PhoneTicker.Loop == loop)
                PhoneTicker.Loop = null;
            // The popup service is one per process: the next phone starts with none.
            foreach (var popup in PopupNavigation.Instance.PopupStack.ToList())
                PopupNavigation.Instance.RemovePageAsync(popup, false);
        }

        // ---- output ----

        void Print(string text)
        {
            lock (outputLock)
            {
                output.Append(text);
                if (!text.EndsWith("\n"))
                    output.Append('\n');
            }
        }

        void Crash(string where, Exception e)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            // The stack down to where the host called into the app.
            var lines = e.ToString().Split('\n').TakeWhile(l => !l.Contains(" PhoneHost.")).Take(12).Select(l => "    " + l.TrimEnd());
            Print($"!!! {where} in the app: {e.GetType().Name}: {e.Message}\n" + string.Join("\n", lines));
        }

        // A page that polls the server keeps the app busy for good: once the screen has held steady for a whole spell
        // of Steady while it does, that counts as settled.
        void Settle()
        {
            string last = null;
            for (var waited = TimeSpan.Zero; waited < Cap; waited += Steady)
            {
                if (loop.Settle(() => { lock (dialogs) return dialogs.Count > 0; }, Grace, IdleCutoff, Steady) != UiLoop.Settled.Cap)
                    return;
                var now = Snapshot();
                if (now == last)
                    return;
                last = now;
            }
            Print($"(the app is still busy after {Cap.TotalSeconds:0} s)");
        }

        string Snapshot()
        {
            try
            {
                return loop.Invoke(() =>
                {
                    var page = app == null ? null : Screen.Visible(app);
                    var text = page == null ? "[no page]\n" : Screen.Render(page, Screen.Controls(page));
                    lock (dialogs)
                        foreach (var d in dialogs)
                            text += $"*** waiting for an answer: {d.Kind} {Q(d.Title)}\n";
                    return text;
                });
            }
            catch (Exception e) when (!(e is ObjectDisposedException))
            {
                return "(the screen could not be drawn: " + e.GetType().Name + ": " + e.Message + ")\n";
            }
        }

        static string Q(string s) => "\"" + s + "\"";

        // ---- pages: what a renderer does when the page in front changes ----

        void SyncPages()
        {
            if (app == null || disposed)
                return;
            foreach (var page in Screen.AllPages(app))
                if (!page.IsPlatformEnabled)
                    page.IsPlatformEnabled = true;

            var now = Screen.Chain(app);
            var old = chain;
            chain = now;
            for (int i = old.Count - 1; i >= 0; i--)
                if (!now.Contains(old[i]))
                    Lifecycle(old[i], false);
            foreach (var page in now)
                if (!old.Contains(page))
                    Lifecycle(page, true);

            // Popups lie over the page; the page under them neither disappears nor appears again.
            var popups = Screen.Popups().ToList();
            var oldPopups = popupsShown;
            popupsShown = popups;
            for (int i = oldPopups.Count - 1; i >= 0; i--)
                if (!popups.Contains(oldPopups[i]))
                    Lifecycle(oldPopups[i], false);
            foreach (var popup in popups)
                if (!oldPopups.Contains(popup))
                    Lifecycle(popup, true);
        }

        void Lifecycle(Page page, bool appearing)
        {
            try
            {
                if (appearing)
                    page.SendAppearing();
                else
                    page.SendDisappearing();
            }
            catch (Exception e)
            {
                Crash(appearing ? $"{page.GetType().Name}.OnAppearing" : $"{page.GetType().Name}.OnDisappearing", e);
            }
        }

        // ---- alerts, action sheets, prompts ----

        void Arrived(Page sender, string kind, object args, string title)
        {
            // A page of an app started by an earlier phone in this process is not on this screen.
            for (Element e = sender; e != null; e = e.Parent)
                if (e is Application a && app != null && a != app)
                    return;
            var d = new Dialog { Kind = kind, Args = args, Title = title };
            lock (dialogs)
                dialogs.Add(d);
            var sb = new StringBuilder();
            sb.Append("*** ").Append(kind).Append(' ').Append(Q(title)).Append('\n');
            string message = (args as AlertArguments)?.Message ?? (args as PromptArguments)?.Message;
            if (!string.IsNullOrEmpty(message))
                foreach (var line in message.Split('\n'))
                    sb.Append("    ").Append(line.TrimEnd('\r')).Append('\n');
            if (args is PromptArguments prompt)
                sb.Append("    (text: ").Append(Q(prompt.InitialValue ?? ""))
                  .Append(string.IsNullOrEmpty(prompt.Placeholder) ? "" : ", placeholder " + Q(prompt.Placeholder)).Append(")\n");
            sb.Append("    buttons: ").Append(string.Join(" ", Buttons(args).Select(b => "[" + b + "]")));
            Print(sb.ToString());
        }

        static List<string> Buttons(object args)
        {
            switch (args)
            {
                case AlertArguments a: return new[] { a.Accept, a.Cancel }.Where(b => b != null).ToList();
                case ActionSheetArguments s: return (s.Buttons ?? new string[0]).Concat(new[] { s.Destruction, s.Cancel }).Where(b => b != null).ToList();
                case PromptArguments p: return new[] { p.Accept, p.Cancel }.Where(b => b != null).ToList();
                default: return new List<string>();
            }
        }

        Dialog TopDialog()
        {
            lock (dialogs)
                return dialogs.Count == 0 ? null : dialogs[dialogs.Count - 1];
        }

        void Close(Dialog d, Action setResult)
        {
            lock (dialogs)
                dialogs.Remove(d);
            loop.Invoke(setResult);
        }

        void Answer(string text)
        {
            var d = TopDialog() ?? throw new CommandError("no alert, action sheet or prompt is up");
            switch (d.Args)
            {
                case AlertArguments a:
                    if (Same(text, a.Accept))
                        Close(d, () => a.SetResult(true));
                    else if (Same(text, a.Cancel))
                        Close(d, () => a.SetResult(false));
                    else
                        throw new CommandError($"the alert has no button {Q(text)}; buttons: {string.Join(", ", Buttons(a))}");
                    break;
                case ActionSheetArguments s:
                    var button = Buttons(s).FirstOrDefault(b => b == text) ?? Buttons(s).FirstOrDefault(b => Same(text, b))
                        ?? throw new CommandError($"the action sheet has no button {Q(text)}; buttons: {string.Join(", ", Buttons(s))}");
                    Close(d, () => s.SetResult(button));
                    break;
                case PromptArguments p:
                    Close(d, () => p.SetResult(text));
                    break;
            }
        }

        static bool Same(string a, string b) => b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        // The back key on a dialog: it is cancelled (an alert answers false, a sheet or prompt null).
        void Dismiss(Dialog d)
        {
            switch (d.Args)
            {
                case AlertArguments a: Close(d, () => a.SetResult(false)); break;
                case ActionSheetArguments s: Close(d, () => s.SetResult(null)); break;
                case PromptArguments p: Close(d, () => p.SetResult(null)); break;
            }
            Print($"(the {d.Kind} was dismissed)");
        }

        // ---- commands ----

        void Execute(string verb, string rest)
        {
            switch (verb)
            {
                case "show":
                    break;
                case "help":
                    Print(Program.Help);
                    break;
                case "wait":
                    if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
                        throw new CommandError("wait SECONDS");
                    Thread.Sleep(TimeSpan.FromSeconds(seconds));
                    break;
                case "answer":
                    Answer(rest);
                    break;
                case "back":
                    var dialog = TopDialog();
                    if (dialog != null)
                        Dismiss(dialog);
                    else
                        loop.Invoke(Back);
                    break;
                case "type":
                    OnControl(rest, 1, (c, text) =>
                    {
                        if (!(c.View is InputView input))
                            throw new CommandError($"{c.Kind} {c.Number} does not take text");
                        if (!input.IsEnabled || input.IsReadOnly)
                            throw new CommandError($"{c.Kind} {c.Number} is {(input.IsEnabled ? "read-only" : "disabled")}");
                        // The whole text is set in one assignment, so TextChanged fires once for
                        // the line, whereas an on-screen keyboard on a phone changes the text one
                        // key at a time; MaxLength is not applied here either, while the Android
                        // renderer stops input at MaxLength.
                        input.Text = text;
                    });
                    break;
                case "enter":
                    OnControl(rest, 0, (c, _) =>
                    {
                        switch (c.View)
                        {
                            case SearchBar sb: ((ISearchBarController)sb).OnSearchButtonPressed(); break;
                            case Entry en: ((IEntryController)en).SendCompleted(); break;
                            case Editor ed: ((IEditorController)ed).SendCompleted(); break;
                            default: throw new CommandError($"{c.Kind} {c.Number} has no enter key");
                        }
                    });
                    break;
                case "tap":
                    OnControl(rest, 0, (c, _) =>
                    {
                        if (c.Toolbar != null)
                        {
                            ((IMenuItemController)c.Toolbar).Activate();
                            return;
                        }
                        if (c.View is ListView || c.View is ItemsView)
                            throw new CommandError($"{c.Number} is a list: use item {c.Number} ROW");
                        var problem = Screen.Tap((View)c.View);
                        if (problem != null)
                            throw new CommandError($"{c.Kind} {c.Number}: {problem}");
                    });
                    break;
                case "toggle":
                    OnControl(rest, 0, (c, _) =>
                    {
                        if (!(c.View is Switch || c.View is CheckBox || c.View is RadioButton))
                            throw new CommandError($"{c.Kind} {c.Number} is not a switch, check box or radio button");
                        var problem = Screen.Tap((View)c.View);
                        if (problem != null)
                            throw new CommandError($"{c.Kind} {c.Number}: {problem}");
                    });
                    break;
                case "pick":
                    OnControl(rest, 1, Pick);
                    break;
                case "item":
                    OnControl(rest, 1, Item);
                    break;
                case "refresh":
                    OnControl(rest, 0, (c, _) =>
                    {
                        for (Element e = c.View; e != null; e = e.Parent)
                        {
                            if (e is ListView lv && lv.IsPullToRefreshEnabled)
                            {
                                ((IListViewController)lv).SendRefreshing();
                                return;
                            }
                            if (e is RefreshView rv)
                            {
                                rv.IsRefreshing = true;
                                return;
                            }
                        }
                        throw new CommandError($"{c.Kind} {c.Number} cannot be pulled to refresh");
                    });
                    break;
                default:
                    throw new CommandError($"unknown command {Q(verb)} (try help)");
            }
        }

        // Finds control N (a number that show printed, or a name) on the page in front, and runs f on the UI
        // thread with it and the rest of the line (textWords: 1 if a text follows N).
        void OnControl(string rest, int textWords, Action<Control, string> f)
        {
            var trimmed = rest.TrimStart();
            int space = trimmed.IndexOf(' ');
            var key = space < 0 ? trimmed : trimmed.Substring(0, space);
            var text = space < 0 ? "" : trimmed.Substring(space + 1);
            if (key.Length == 0)
                throw new CommandError("which control? give its number or name");
            if (textWords == 0 && text.Trim().Length > 0)
                throw new CommandError($"unexpected {Q(text.Trim())}");
            if (TopDialog() is Dialog d)
                throw new CommandError($"{(d.Kind == "prompt" ? "a" : "an")} {d.Kind} is up: answer it first (answer TEXT, or back)");
            loop.Invoke(() =>
            {
                var page = Screen.Visible(app) ?? throw new CommandError("no page is shown");
                var controls = Screen.Controls(page);
                Control c;
                if (int.TryParse(key, out var n))
                    c = n >= 1 && n <= controls.Count ? controls[n - 1] : throw new CommandError($"no control {n} (the page has {controls.Count})");
                else
                    c = controls.FirstOrDefault(x => x.Name == key)
                        ?? controls.FirstOrDefault(x => string.Equals(x.Name, key, StringComparison.OrdinalIgnoreCase))
                        ?? ByText(controls, key)
                        ?? throw new CommandError($"no visible control named {Q(key)}");
                f(c, text);
            });
        }

        // A control without a name may be given by its text when that text is one word and no other control
        // on the page shows it (e.g. "tap Save").
        static Control ByText(List<Control> controls, string key)
        {
            var matches = controls.Where(x => x.Value == Q(key)).ToList();
            return matches.Count == 1 ? matches[0] : null;
        }

        static void Pick(Control c, string value)
        {
            var v = value.Trim();
            switch (c.View)
            {
                case Picker p:
                    var items = p.Items;
                    int index = items.IndexOf(value);
                    if (index < 0)
                        index = items.ToList().FindIndex(i => Same(v, i));
                    if (index < 0)
                        throw new CommandError($"picker {c.Number} has no choice {Q(value)}; choices: {string.Join(", ", items)}");
                    p.SelectedIndex = index;
                    break;
                case DatePicker dp:
                    if (!DateTime.TryParseExact(v, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        throw new CommandError("a date is yyyy-MM-dd");
                    dp.Date = date;
                    break;
                case TimePicker tp:
                    if (!TimeSpan.TryParseExact(v, @"h\:mm", CultureInfo.InvariantCulture, out var time))
                        throw new CommandError("a time is HH:mm");
                    tp.Time = time;
                    break;
                case Slider _:
                case Stepper _:
                    if (!double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                        throw new CommandError("a number, please");
                    if (c.View is Slider sl) sl.Value = number; else ((Stepper)c.View).Value = number;
                    break;
                default:
                    throw new CommandError($"{c.Kind} {c.Number} is not a picker");
            }
        }

        static void Item(Control c, string args)
        {
            var list = c.View as View;
            if (!(list is ListView) && !(list is ItemsView))
                throw new CommandError($"{c.Kind} {c.Number} is not a list");
            var words = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 1 || words.Length > 2 || !int.TryParse(words[0], out var row) || (words.Length == 2 && !int.TryParse(words[1], out _)))
                throw new CommandError("item N ROW [M]");
            var items = Screen.Items(list);
            if (row < 1 || row > items.Count)
                throw new CommandError($"list {c.Number} has no row {row} (it has {items.Count})");
            var content = Screen.RowContent(list, row - 1);
            if (words.Length == 2)
            {
                int m = int.Parse(words[1]);
                var tappables = Screen.RowTappables(Screen.RowView(content));
                if (m < 1 || m > tappables.Count)
                    throw new CommandError($"row {row} has no tappable {m} (it has {tappables.Count})");
                var problem = Screen.Tap(tappables[m - 1]);
                if (problem != null)
                    throw new CommandError(problem);
                return;
            }
            switch (list)
            {
                case ListView lv:
                    if (!lv.IsEnabled || (content is Cell cell && !cell.IsEnabled))
                        throw new CommandError("the row is disabled");
                    lv.NotifyRowTapped(row - 1, (Cell)content);
                    break;
                case SelectableItemsView sv when sv.SelectionMode == SelectionMode.Single:
                    sv.SelectedItem = items[row - 1];
                    break;
                case SelectableItemsView sv when sv.SelectionMode == SelectionMode.Multiple:
                    var selected = sv.SelectedItems.ToList();
                    if (!selected.Remove(items[row - 1]))
                        selected.Add(items[row - 1]);
                    sv.UpdateSelectedItems(selected);
                    break;
                default:
                    var first = Screen.RowTappables(Screen.RowView(content)).FirstOrDefault()
                        ?? throw new CommandError("the rows of this list are neither selectable nor tappable");
                    var trouble = Screen.Tap(first);
                    if (trouble != null)
                        throw new CommandError(trouble);
                    break;
            }
        }

        // The phone's back key (a dialog is handled before this).
        void Back()
        {
            var popups = Screen.Popups();
            if (popups.Count > 0)
            {
                var popup = (PopupPage)popups[popups.Count - 1];
                if (!popup.SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return;
            }
            // With no popup, no handler that takes the back key and no modal page open, this stub
            // only prints a note and keeps running (HasQuit stays false), whereas Android would
            // close the activity and leave the app.
            var top = Screen.Chain(app).FirstOrDefault();
            if (top == null || top.SendBackButtonPressed())
                return;
            if (app.NavigationProxy.ModalStack.Count > 0)
                app.NavigationProxy.PopModalAsync();
            else
                Print("(back on the app's first page: the phone would leave the app)");
        }
    }
}
