// Stand-in for the phone's screen and touch: what a renderer would draw, as text (the page in front and its
// visible controls, numbered in visual-tree order, list rows as lines), and what a finger does to a control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;

namespace PhoneHost
{
    sealed class Control
    {
        public int Number;
        public string Name;
        public VisualElement View;   // a View, or null for a toolbar item
        public ToolbarItem Toolbar;
        public string Kind;
        public string Value;
        public List<string> Rows;     // list rows, if a list
    }

    static class Screen
    {
        const int MaxRows = 200;

        // The page chain the user sees under any popup: the top modal page (or the main page), then the current
        // page of each container in it.
        public static List<Page> Chain(Application app)
        {
            var chain = new List<Page>();
            var modals = app.NavigationProxy.ModalStack;
            for (var page = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage; page != null; page = Inner(page))
                chain.Add(page);
            return chain;
        }

        static Page Inner(Page page)
        {
            switch (page)
            {
                case NavigationPage nav: return nav.CurrentPage;
                case TabbedPage tabs: return tabs.CurrentPage;
                case CarouselPage carousel: return carousel.CurrentPage;
                case FlyoutPage flyout: return flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                default: return null;
            }
        }

        public static IReadOnlyList<Page> Popups() => PopupNavigation.Instance.PopupStack.Cast<Page>().ToList();

        // Every page the app holds (main, navigation stacks, modals, popups), so each can be enabled.
        public static IEnumerable<Page> AllPages(Application app)
        {
            var roots = new List<Page>();
            if (app.MainPage != null)
                roots.Add(app.MainPage);
            roots.AddRange(app.NavigationProxy.ModalStack);
            roots.AddRange(Popups());
            var seen = new HashSet<Page>();
            var todo = new Stack<Page>(roots);
            while (todo.Count > 0)
            {
                var page = todo.Pop();
                if (page == null || !seen.Add(page))
                    continue;
                yield return page;
                if (page is NavigationPage nav)
                    foreach (var p in nav.Navigation.NavigationStack) todo.Push(p);
                else if (page is TabbedPage tabs)
                    foreach (var p in tabs.Children) todo.Push(p);
                else if (page is CarouselPage carousel)
                    foreach (var p in carousel.Children) todo.Push(p);
                else if (page is FlyoutPage flyout)
                {
                    todo.Push(flyout.Flyout);
                    todo.Push(flyout.Detail);
                }
            }
        }

        public static Page Visible(Application app)
        {
            var popups = Popups();
            if (popups.Count > 0)
                return popups[popups.Count - 1];
            var chain = Chain(app);
            return chain.Count > 0 ? chain[chain.Count - 1] : null;
        }

        // ---- reading the screen ----

        public static List<Control> Controls(Page page)
        {
            var names = new Dictionary<object, string>();
            var list = new List<Control>();
            AddNames(page, names);
            foreach (var item in page.ToolbarItems)
                list.Add(new Control { Toolbar = item, Name = NameOf(item, names), Kind = "ToolbarItem", Value = Quote(item.Text) });
            foreach (var child in Children(page))
                Walk(child, names, list);
            for (int i = 0; i < list.Count; i++)
                list[i].Number = i + 1;
            return list;
        }

        public static string Render(Page page, List<Control> controls)
        {
            var sb = new StringBuilder();
            sb.Append("[").Append(page.GetType().Name).Append("]");
            if (!string.IsNullOrEmpty(page.Title))
                sb.Append(" ").Append(Quote(page.Title));
            sb.AppendLine();
            foreach (var c in controls)
            {
                sb.Append(c.Number.ToString().PadLeft(3)).Append(". ").Append(c.Kind);
                if (c.Name != null)
                    sb.Append(" #").Append(c.Name);
                if (!string.IsNullOrEmpty(c.Value))
                    sb.Append(" ").Append(c.Value);
                if (c.View != null && !c.View.IsEnabled)
                    sb.Append(" (disabled)");
                sb.AppendLine();
                if (c.Rows != null)
                    foreach (var row in c.Rows)
                        sb.Append("       ").AppendLine(row);
            }
            return sb.ToString();
        }

        // Names: the fields of the page (and of each user-made element met on the way) that hold an element,
        // which covers XAML x:Name fields and controls built in code, then StyleId.
        static void AddNames(object owner, Dictionary<object, string> names)
        {
            for (var type = owner.GetType(); type != null && !IsForms(type); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Element).IsAssignableFrom(field.FieldType) || field.Name.Contains("<"))
                        continue;
                    var value = field.GetValue(owner);
                    if (value != null && value != owner && !names.ContainsKey(value))
                        names[value] = field.Name;
                }
        }

        static string NameOf(Element e, Dictionary<object, string> names) =>
            names.TryGetValue(e, out var name) ? name : string.IsNullOrEmpty(e.StyleId) ? null : e.StyleId;

        static bool IsForms(Type t) => t.Assembly == typeof(Element).Assembly;

        static Type FormsType(Type t)
        {
            while (!IsForms(t)) t = t.BaseType;
            return t;
        }

        static IEnumerable<Element> Children(Element e)
        {
            var children = ((IElementController)e).LogicalChildren.ToList();
            if (e is Grid)
                return children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c)).ToList();
            return children;
        }

        static bool Shown(Element e) => !(e is VisualElement v) || v.IsVisible;

        public static bool HasTap(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static bool IsLeaf(Element e) => !(e is Layout) || e is RadioButton;

        static void Walk(Element e, Dictionary<object, string> names, List<Control> list)
        {
            if (!Shown(e) || e is Page)
                return;
            if (!IsForms(e.GetType()))
                AddNames(e, names);
            var view = e as View;
            if (view != null && (IsLeaf(e) || HasTap(view)) && !(e is BoxView && !HasTap(view)))
            {
                var kind = FormsType(e.GetType()).Name;
                if (kind != e.GetType().Name)
                    kind += "(" + e.GetType().Name + ")";
                if (!IsLeaf(e))
                    kind += " (tappable)";
                var c = new Control { View = view, Name = NameOf(e, names), Kind = kind, Value = ValueOf(view) };
                if (e is ListView || e is ItemsView)
                    c.Rows = RowTexts(view);
                list.Add(c);
                if (IsLeaf(e))
                    return;
            }
            foreach (var child in Children(e))
                Walk(child, names, list);
        }

        static string Quote(string s) => s == null ? "\"\"" : "\"" + s.Replace("\n", "\\n") + "\"";

        static string LabelText(Label l) => l.Text ?? l.FormattedText?.ToString() ?? "";

        static string Choices(IList<string> items) =>
            items.Count == 0 ? "(no choices)" :
            "(choices: " + string.Join(" / ", items.Take(12)) + (items.Count > 12 ? " / ..." : "") + ")";

        static string ValueOf(View v)
        {
            switch (v)
            {
                case Label l: return Quote(LabelText(l));
                case Button b: return Quote(b.Text);
                case ImageButton ib: return Source(ib.Source);
                case SearchBar sb: return InputText(sb.Text, sb.Placeholder);
                case Entry en: return InputText(en.Text, en.Placeholder) + (en.IsPassword ? " (password)" : "") + (en.IsReadOnly ? " (read-only)" : "");
                case Editor ed: return InputText(ed.Text, ed.Placeholder) + (ed.IsReadOnly ? " (read-only)" : "");
                case Switch sw: return sw.IsToggled ? "on" : "off";
                case CheckBox cb: return cb.IsChecked ? "[x]" : "[ ]";
                case RadioButton rb: return (rb.IsChecked ? "(o) " : "( ) ") + Quote(rb.ContentAsString());
                case Picker p: return (string.IsNullOrEmpty(p.Title) ? "" : Quote(p.Title) + ": ") +
                                      (p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? Quote(p.Items[p.SelectedIndex]) : "(none)") +
                                      " " + Choices(p.Items);
                case DatePicker d: return d.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case TimePicker t: return t.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
                case Stepper st: return st.Value.ToString(CultureInfo.InvariantCulture);
                case Slider sl: return sl.Value.ToString(CultureInfo.InvariantCulture);
                case ActivityIndicator ai: return ai.IsRunning ? "running" : "stopped";
                case ProgressBar pb: return pb.Progress.ToString(CultureInfo.InvariantCulture);
                case Image im: return Source(im.Source);
                case WebView w: return w.Source is UrlWebViewSource u ? u.Url : "";
                case ListView _:
                case ItemsView _:
                    { int n = RowCount(v); return n + (n == 1 ? " row" : " rows"); }
                default:
                    if (HasTap(v) && !IsLeaf(v))
                    {
                        var parts = new List<string>();
                        foreach (var child in Children(v))
                            CollectParts(child, parts, new List<View>());
                        return Quote(Shorten(string.Join(" | ", parts)));
                    }
                    return "";
            }
        }

        static string Shorten(string s) => s.Length > 80 ? s.Substring(0, 77) + "..." : s;

        static string InputText(string text, string placeholder) =>
            string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(placeholder) ? "(placeholder " + Quote(placeholder) + ")" : Quote(text);

        static string Source(ImageSource s)
        {
            switch (s)
            {
                case FileImageSource f: return f.File;
                case UriImageSource u: return u.Uri?.ToString();
                case null: return "";
                default: return "(" + s.GetType().Name + ")";
            }
        }

        // ---- lists ----

        static int RowCount(View list) => Items(list).Count;

        public static IList Items(View list)
        {
            var source = list is ListView lv ? lv.ItemsSource : ((ItemsView)list).ItemsSource;
            return source == null ? new List<object>() : source.Cast<object>().ToList();
        }

        // The row's realized view (or cell), as the platform would create it for the screen.
        public static object RowContent(View list, int index)
        {
            if (list is ListView lv)
            {
                var templated = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                return ((IReadOnlyList<Cell>)templated)[index];
            }
            var iv = (ItemsView)list;
            var item = Items(list)[index];
            var template = iv.ItemTemplate;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, iv);
            if (template == null)
                return new Label { Text = item?.ToString() };
            var content = template.CreateContent();
            if (content is ViewCell cell)
                content = cell.View;
            var view = content as View;
            if (view != null)
            {
                view.BindingContext = item;
                view.Parent = iv;
            }
            return view;
        }

        public static View RowView(object content)
        {
            switch (content)
            {
                case ViewCell vc: return vc.View;
                case View v: return v;
                default: return null;
            }
        }

        static List<string> RowTexts(View list)
        {
            var rows = new List<string>();
            if (list is ListView lv && lv.Header != null)
                rows.Add("header: " + (lv.Header is View header ? string.Join(" | ", Parts(header, new List<View>())) : lv.Header.ToString()));
            int count = RowCount(list);
            for (int i = 0; i < count && i < MaxRows; i++)
            {
                string text;
                try { text = RowText(RowContent(list, i)); }
                catch (Exception e) { text = "(row failed: " + e.Message + ")"; }
                rows.Add((i + 1).ToString().PadLeft(3) + ": " + text);
            }
            if (count > MaxRows)
                rows.Add($"     ... {count - MaxRows} more rows");
            return rows;
        }

        static string RowText(object content)
        {
            switch (content)
            {
                case TextCell tc: return string.Join(" | ", new[] { tc.Text, tc.Detail }.Where(s => !string.IsNullOrEmpty(s)));
                case SwitchCell sc: return sc.Text + " | " + (sc.On ? "on" : "off");
                case EntryCell ec: return ec.Label + " | " + Quote(ec.Text);
                default:
                    var view = RowView(content);
                    return view == null ? "" : string.Join(" | ", Parts(view, new List<View>()));
            }
        }

        // The texts of a row (or a tappable area) in visual order; tappables are shown as [k text], k being the
        // number that `item N ROW k` takes.
        static List<string> Parts(View view, List<View> tappables)
        {
            var parts = new List<string>();
            CollectParts(view, parts, tappables);
            return parts;
        }

        static void CollectParts(Element e, List<string> parts, List<View> tappables)
        {
            if (!Shown(e) || !(e is View v))
                return;
            if (IsTappable(v))
            {
                tappables.Add(v);
                var inner = new List<string>();
                if (IsLeaf(v))
                    inner.Add(LeafText(v));
                else
                    foreach (var child in Children(v))
                        CollectParts(child, inner, tappables);
                parts.Add("[" + (tappables.IndexOf(v) + 1) + " " + string.Join(" | ", inner.Where(s => s != "")) + "]");
                return;
            }
            if (IsLeaf(v))
            {
                var text = LeafText(v);
                if (!string.IsNullOrEmpty(text))
                    parts.Add(text);
                return;
            }
            foreach (var child in Children(v))
                CollectParts(child, parts, tappables);
        }

        static string LeafText(View v)
        {
            switch (v)
            {
                case Label l: return LabelText(l);
                case Button b: return b.Text ?? "";
                case Entry en: return Quote(en.Text);
                case Editor ed: return Quote(ed.Text);
                case Image _: return "";
                case BoxView _: return "";
                default: return ValueOf(v);
            }
        }

        // The tappable views of a row, in the order [k ...] shows them.
        public static List<View> RowTappables(View rowView)
        {
            var tappables = new List<View>();
            if (rowView != null)
                Parts(rowView, tappables);
            return tappables;
        }

        // ---- touching ----

        public static bool IsTappable(View v) =>
            v is Button || v is ImageButton || v is Switch || v is CheckBox || v is RadioButton || HasTap(v);

        // A finger on v: the nearest tappable at or above it gets the tap.
        public static string Tap(View v)
        {
            for (Element e = v; e is View view; e = e.Parent)
            {
                if (!IsTappable(view))
                    continue;
                if (!view.IsEnabled)
                    return "it is disabled";
                switch (view)
                {
                    // A tap here calls only SendClicked, so the button's Pressed and Released
                    // events never fire. On a real Android phone, Xamarin.Forms sends Pressed when
                    // the finger goes down, Released when it lifts, and Clicked for the click.
                    case IButtonController button: button.SendClicked(); break;
                    case Switch sw: sw.IsToggled = !sw.IsToggled; break;
                    case CheckBox cb: cb.IsChecked = !cb.IsChecked; break;
                    case RadioButton rb: rb.IsChecked = true; break;
                    default:
                        // Each TapGestureRecognizer fires once per tap here, whatever its
                        // NumberOfTapsRequired is. On a real phone, a recognizer that asks for two
                        // or more taps does not fire on a single tap.
                        foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                            tap.SendTapped(view);
                        break;
                }
                return null;
            }
            return "nothing to tap there";
        }
    }
}
