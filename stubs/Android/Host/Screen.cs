// Not a package stand-in: reads the screen the platform shows (the visible pages, their elements, tabs, toolbar,
// popups and alerts) as text lines, each with what a tap on it does, for the host and tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Android.Host
{
    public static class Screen
    {
        static readonly ConditionalWeakTable<Cell, Tuple<ListView, int, int>> rows = new ConditionalWeakTable<Cell, Tuple<ListView, int, int>>();

        /// <summary>One thing on screen: its line, the text a user would tap or type by, and what a tap does.</summary>
        public sealed class Item
        {
            public string Kind { get; internal set; }
            public string Line { get; internal set; }
            public string Text { get; internal set; }
            public int Index { get; internal set; } = -1;
            public Element Element { get; internal set; }
            public Page Page { get; internal set; }
            internal Action Tap;
            public override string ToString() => Line;
        }

        /// <summary>The visible elements of a page (or view), in reading order; not those of pages inside it.</summary>
        public static IEnumerable<Element> Elements(Element root) => Walk(root, root);

        static IEnumerable<Element> Walk(Element e, Element root)
        {
            if (e == null || (e is VisualElement v && !v.IsVisible) || (e is Page && e != root)) yield break;
            yield return e;
            IEnumerable<Element> children = e switch
            {
                ContentPage p => new[] { p.Content },
                ScrollView s => new[] { s.Content },
                ContentView c => new[] { c.Content },
                ListView l => Rows(l),
                ViewCell c => new[] { c.View },
                _ => e.LogicalChildren,
            };
            foreach (var child in children.ToList())
                foreach (var x in Walk(child, root)) yield return x;
        }

        static IEnumerable<Element> Rows(ListView list)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int g = 0; g < (list.IsGroupingEnabled ? items.Count : 1); g++)
            {
                var group = list.IsGroupingEnabled ? items.GetGroup(g) : items;
                if (list.IsGroupingEnabled && group.HeaderContent != null) yield return group.HeaderContent;
                for (int i = 0; i < group.Count; i++)
                {
                    var cell = group[i];
                    rows.AddOrUpdate(cell, Tuple.Create(list, list.IsGroupingEnabled ? g : -1, i));
                    yield return cell;
                }
            }
        }

        /// <summary>Everything on screen, top to bottom: pages (tabs, elements, toolbar), popups, then alerts.</summary>
        public static List<Item> Items()
        {
            var items = new List<Item>();
            var count = new Dictionary<string, int>();
            Item Add(string kind, string line, string text, Element element, Page page, Action tap, bool numbered = false)
            {
                var item = new Item { Kind = kind, Line = line, Text = text, Element = element, Page = page, Tap = tap };
                if (numbered)
                {
                    count.TryGetValue(kind, out var n);
                    count[kind] = n + 1;
                    item.Index = n;
                    item.Line = $"{kind} {n}{line}";
                }
                items.Add(item);
                return item;
            }
            foreach (var page in FormsPlatform.VisiblePages())
            {
                if (page is MultiPage<Page> tabs)
                {
                    Add("tabs", "Tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? $"[{c.Title}]" : c.Title)), null, page, page, null);
                    foreach (var child in tabs.Children) Add("tab", null, child.Title, child, page, () => tabs.CurrentPage = child);
                }
                else if (!(page is NavigationPage))
                {
                    Add("page", $"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title)}", page.Title, page, page, null);
                    foreach (var e in Elements(page)) Describe(e, page, Add);
                }
                foreach (var t in page.ToolbarItems)
                    Add("toolbar", $"[Toolbar: {t.Text}]", t.Text, t, page, () => ((IMenuItemController)t).Activate());
            }
            lock (FormsPlatform.Alerts)
                foreach (var alert in FormsPlatform.Alerts.ToList())
                {
                    Add("alert", "== Alert: " + alert, alert.Title, null, null, null);
                    foreach (var b in alert.Buttons) Add("alert button", null, b, null, null, () => alert.Answer(b));
                }
            return items;
        }

        static void Describe(Element e, Page page, Func<string, string, string, Element, Page, Action, bool, Item> add)
        {
            bool inCell = Ancestors(e).Any(a => a is Cell);
            switch (e)
            {
                case Label l when !inCell && !string.IsNullOrWhiteSpace(l.Text ?? l.FormattedText?.ToString()):
                    var tap = TapOf(l);
                    add("label", $"Label: {l.Text ?? l.FormattedText}{(tap != null ? " (tap)" : "")}", l.Text ?? l.FormattedText.ToString(), l, page, tap, false);
                    break;
                case Button b:
                    add("button", $"[Button: {b.Text}]", b.Text, b, page, () => ((IButtonController)b).SendClicked(), false);
                    break;
                case Entry en:
                    add("Entry", $": \"{(en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text)}\" ({en.Placeholder})", en.Placeholder, en, page, null, true);
                    break;
                case SearchBar sb:
                    add("Entry", $": \"{sb.Text}\" ({sb.Placeholder})", sb.Placeholder, sb, page, null, true);
                    break;
                case Editor ed:
                    add("Entry", $": \"{ed.Text}\" ({ed.Placeholder})", ed.Placeholder, ed, page, null, true);
                    break;
                case Switch sw:
                    add("Switch", $": {(sw.IsToggled ? "on" : "off")}", null, sw, page, () => sw.IsToggled = !sw.IsToggled, true);
                    break;
                case Picker p:
                    add("Picker", $" ({p.Title}): {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "")} [{p.Items.Count} options]", p.Title, p, page, null, true);
                    break;
                case DatePicker d:
                    add("DatePicker", $": {d.Date.ToString(d.Format ?? "d")}", null, d, page, null, true);
                    break;
                case Image img:
                    tap = TapOf(img);
                    if (tap == null && !(img.Source is StreamImageSource)) break;
                    var name = SourceName(img.Source);
                    add("image", $"[Image: {name}]{(tap != null ? " (tap)" : "")}", name, img, page, tap, false);
                    break;
                case ImageButton ib:
                    add("button", $"[ImageButton: {SourceName(ib.Source)}]", SourceName(ib.Source), ib, page, () => ((IButtonController)ib).SendClicked(), false);
                    break;
                case ActivityIndicator ai when ai.IsRunning:
                    add("busy", "(busy)", null, ai, page, null, false);
                    break;
                case WebView w:
                    add("web", $"WebView: {(w.Source as UrlWebViewSource)?.Url ?? HtmlTitle(w.Source as HtmlWebViewSource)}{(FormsPlatform.PageTitle(w) is string title ? $" [{title}]" : "")}", null, w, page, null, false);
                    break;
                case TextCell tc:
                    add("item", $"- {tc.Text}{(string.IsNullOrEmpty(tc.Detail) ? "" : " / " + tc.Detail)}", tc.Text, tc, page, TapOf(tc), false);
                    break;
                case ViewCell vc:
                    var text = string.Join(" | ", Elements(vc.View).OfType<Label>().Select(x => x.Text).Where(x => !string.IsNullOrWhiteSpace(x)));
                    add("item", "- " + text, text, vc, page, TapOf(vc), false);
                    break;
            }
        }

        static IEnumerable<Element> Ancestors(Element e)
        {
            for (var p = e.Parent; p != null && !(p is Page); p = p.Parent) yield return p;
        }

        // A tap goes to the nearest tap gesture or list row at or above the element.
        static Action TapOf(Element e)
        {
            foreach (var x in new[] { e }.Concat(Ancestors(e)))
            {
                // A view laid over this one in the same grid cell (drawn later, so on top) takes the tap.
                if (x is View xv && xv.Parent is Grid grid && grid.Children.Skip(grid.Children.IndexOf(xv) + 1).LastOrDefault(c => c.IsVisible
                    && Grid.GetRow(c) == Grid.GetRow(xv) && Grid.GetColumn(c) == Grid.GetColumn(xv) && c.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) is View over)
                    return () => over.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(over);
                if (x is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer g)
                    return () => g.SendTapped(v);
                if (x is Cell c && rows.TryGetValue(c, out var row))
                    return () => { if (row.Item2 < 0) row.Item1.NotifyRowTapped(row.Item3, c); else row.Item1.NotifyRowTapped(row.Item2, row.Item3, c); };
            }
            return null;
        }

        static string SourceName(ImageSource source) => source switch
        {
            FileImageSource f => f.File,
            UriImageSource u => u.Uri?.ToString(),
            StreamImageSource s => $"{Bytes(s)} bytes",
            null => "",
            _ => source.GetType().Name,
        };

        static string HtmlTitle(HtmlWebViewSource h) =>
            h?.Html == null ? null : "html: " + System.Text.RegularExpressions.Regex.Match(h.Html, "<title>(.*?)</title>").Groups[1].Value;

        static long Bytes(StreamImageSource s)
        {
            var copy = new System.IO.MemoryStream();
            s.Stream(default).Result.CopyTo(copy);
            return copy.Length;
        }

        /// <summary>The screen as text, one line per thing shown.</summary>
        public static string Text() => string.Join(Environment.NewLine, Items().Where(i => i.Line != null).Select(i => i.Line));

        /// <summary>What a tap on <paramref name="text"/> reaches: while an alert is open only its buttons, while a
        /// popup is open only the top popup; an exact (case-insensitive) match first, then one containing it.</summary>
        public static Item Find(string text, Func<Item, bool> filter = null)
        {
            var items = Items();
            var alert = items.Where(i => i.Kind == "alert button").ToList();
            var popup = FormsPlatform.Popups().LastOrDefault();
            var candidates = alert.Count > 0 ? alert : popup != null ? items.Where(i => i.Page != null && IsIn(i.Page, popup)).ToList() : items;
            candidates = candidates.Where(filter ?? (i => i.Tap != null)).ToList();
            string norm(string s) => string.Join(" ", (s ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToLowerInvariant();
            var t = norm(text);
            return candidates.FirstOrDefault(i => norm(i.Text) == t) ?? candidates.FirstOrDefault(i => t.Length > 0 && norm(i.Text).Contains(t));
        }

        static bool IsIn(Page page, Page popup)
        {
            for (Element p = page; p != null; p = p.Parent) if (p == popup) return true;
            return false;
        }
    }
}
