// Device stand-in: a plain stand-in for the Android device and Xamarin.Forms' Android platform, which
// can't be had here. It does what the Android head's activity and Forms.Init do (set up the platform,
// load the app, send its lifecycle), and what the platform does for pages (create Shell content, send
// appearing/disappearing, enable them); then it is the phone's screen and touch: it prints the current
// page as text and runs the user's typed commands on it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Switch = Xamarin.Forms.Switch;

namespace MealPreOrder.Device
{
    public class Phone
    {
        private readonly MainThread _mainThread = new MainThread();
        private readonly NetworkWatch _network = new NetworkWatch();
        private readonly List<AlertArguments> _alerts = new List<AlertArguments>();
        private readonly Action<string> _write;
        private Page _shownPage;
        private int _lastDone = -1;

        /// <param name="write">The screen: receives each printed block of text.</param>
        public Phone(Action<string> write)
        {
            _write = write;
        }

        private Application App => Application.Current;

        /// <summary>What the activity does on start: Forms.Init, Essentials' Platform.Init, LoadApplication, OnStart.</summary>
        public string Start()
        {
            _mainThread.Crashed += ex => _write("!!! The app stopped on an uncaught error: " + ex);
            _mainThread.AfterWork += ShowCurrentPage;
            string crash = OnMain(() =>
            {
                Xamarin.Forms.Device.PlatformServices = new PlatformServices(_mainThread, Show);
                Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, alert) =>
                {
                    _alerts.Add(alert);
                    Show(AlertText(alert));
                });
                var version = typeof(MealPreOrder.App).Assembly.GetName().Version;
                Xamarin.Essentials.Platform.Opened += Show;
                Xamarin.Essentials.Platform.Init(version.ToString(3), version.Revision.ToString());
                new MealPreOrder.App();
                ShowCurrentPage();
                App.SendStart();
                return null;
            });
            if (crash != null)
                _write(crash);
            return Settle();
        }

        private void Show(string text) => _write(text);

        #region Commands

        /// <summary>Runs one typed command and returns the screen after the app has settled.</summary>
        public string Do(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return Screen();
            string rest = string.Join(" ", words.Skip(1));
            string result = null;
            switch (words[0].ToLowerInvariant())
            {
                case "menu": result = OnMain(() => OpenMenu(rest)); break;
                case "tap": result = OnMain(() => Tap(rest)); break;
                case "type": result = OnMain(() => Type(words.Skip(1).ToArray())); break;
                case "check": result = OnMain(() => Check(rest)); break;
                case "pick": result = OnMain(() => Pick(words.Skip(1).ToArray())); break;
                case "answer": result = OnMain(() => Answer(rest)); break;
                case "back": result = OnMain(Back); break;
                case "rotate": result = OnMain(Rotate); break;
                case "sleep": result = OnMain(() => { App.SendSleep(); return null; }); break;
                case "resume": result = OnMain(() => { App.SendResume(); return null; }); break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case "show": break;
                default: result = "Unknown command. Commands: menu TITLE, tap TEXT, type FIELD TEXT, check FIELD, pick FIELD ITEM, answer BUTTON, back, rotate, sleep, resume, wait SECONDS, show, quit"; break;
            }
            if (result != null)
                _write(result);
            return Settle();
        }

        private string OnMain(Func<string> command)
        {
            string result = null;
            try
            {
                _mainThread.Invoke(() => result = command());
            }
            catch (InvalidOperationException ex)
            {
                result = "!!! The app stopped on an uncaught error: " + ex.InnerException;
            }
            return result;
        }

        private string OpenMenu(string title)
        {
            if (!(App.MainPage is Shell shell))
                return "There is no menu on this page.";
            var item = shell.Items.FirstOrDefault(x => string.Equals(x.Title, title, StringComparison.OrdinalIgnoreCase));
            if (item == null)
                return $"No menu item \"{title}\".";
            shell.FlyoutIsPresented = false;
            // A menu item in the Shell's items runs its command; a flyout item opens its page.
            if (item is IMenuItemController menuItem)
                menuItem.Activate();
            else
                shell.CurrentItem = item;
            return null;
        }

        private string Tap(string text)
        {
            var target = Find(text, x => x.Tappable);
            if (target == null)
                return $"Nothing to tap called \"{text}\".";
            if (!target.Enabled)
                return $"\"{text}\" is disabled.";
            target.Tap();
            return null;
        }

        private string Type(string[] words)
        {
            // The field's name may have spaces: the longest leading words that name a field win.
            for (int n = words.Length; n > 0; n--)
            {
                string field = string.Join(" ", words.Take(n));
                var entry = Find(field, x => x.Field is InputView);
                if (entry == null)
                    continue;
                if (!entry.Enabled)
                    return $"\"{field}\" is disabled.";
                ((InputView)entry.Field).Text = string.Join(" ", words.Skip(n));
                return null;
            }
            return $"No field called \"{string.Join(" ", words)}\".";
        }

        private string Check(string field)
        {
            var item = Find(field, x => x.Field is Switch || x.Field is CheckBox);
            if (item == null)
                return $"No switch or check box called \"{field}\".";
            // This flips the value even when the switch or check box is disabled, which a touch on
            // an Android device cannot do; Tap and Type refuse disabled items, but this does not.
            if (item.Field is Switch toggle)
                toggle.IsToggled = !toggle.IsToggled;
            else
                ((CheckBox)item.Field).IsChecked = !((CheckBox)item.Field).IsChecked;
            return null;
        }

        private string Pick(string[] words)
        {
            for (int n = words.Length - 1; n > 0; n--)
            {
                var item = Find(string.Join(" ", words.Take(n)), x => x.Field is Picker);
                if (item == null)
                    continue;
                var picker = (Picker)item.Field;
                string choice = string.Join(" ", words.Skip(n));
                var names = picker.ItemsSource != null ? picker.ItemsSource.Cast<object>().Select(x => DisplayOf(picker, x)).ToList() : picker.Items.ToList();
                int index = names.FindIndex(x => string.Equals(x, choice, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                    return $"\"{choice}\" is not in the list: {string.Join(", ", names)}.";
                // The selection is set even when the picker is disabled; on an Android device a
                // disabled picker does not open for a touch.
                picker.SelectedIndex = index;
                return null;
            }
            return $"No picker called \"{string.Join(" ", words)}\".";
        }

        private string Answer(string button)
        {
            var alert = _alerts.FirstOrDefault();
            if (alert == null)
                return "There is no alert to answer.";
            if (string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase))
                alert.SetResult(true);
            else if (string.Equals(button, alert.Cancel, StringComparison.OrdinalIgnoreCase))
                alert.SetResult(false);
            else
                return $"The alert has no \"{button}\" button.";
            _alerts.Remove(alert);
            return null;
        }

        private string Back()
        {
            var modals = App.MainPage?.Navigation.ModalStack;
            // Unlike the Xamarin.Forms Android platform, where a back press with no modal page
            // goes to the main page (a Shell then pops its own navigation stack) and, if nothing
            // handles it, leaves the app, this stub acts only on modal pages and otherwise just
            // reports that there is nowhere to go back.
            if (modals == null || modals.Count == 0)
                return "There is no page to go back from.";
            if (!modals.Last().SendBackButtonPressed())
                App.MainPage.Navigation.PopModalAsync();
            return null;
        }

        private string Rotate()
        {
            var info = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
            Xamarin.Essentials.DeviceDisplay.MainDisplayInfo = new Xamarin.Essentials.DisplayInfo(info.Height, info.Width, info.Density);
            return null;
        }

        #endregion

        #region Platform

        /// <summary>The page on the screen: the top modal page, else the Shell's current page, else the main page.</summary>
        private Page CurrentPage()
        {
            var main = App?.MainPage;
            if (main == null)
                return null;
            var modals = main.Navigation.ModalStack;
            if (modals.Count > 0)
                return modals.Last();
            if (main is Shell shell)
            {
                var content = shell.CurrentItem?.CurrentItem?.CurrentItem;
                if (content == null)
                    return shell;
                var stack = shell.CurrentItem.CurrentItem.Stack;
                return stack.Count > 1 ? stack.Last() : ((IShellContentController)content).GetOrCreateContent();
            }
            return main;
        }

        /// <summary>What the platform's renderers do when the shown page changes: enable it and send appearing.</summary>
        private void ShowCurrentPage()
        {
            var main = App?.MainPage;
            if (main != null)
                main.IsPlatformEnabled = true;
            var page = CurrentPage();
            if (page == _shownPage)
                return;
            if (_shownPage != null)
                ((IPageController)_shownPage).SendDisappearing();
            _shownPage = page;
            if (page != null)
            {
                page.IsPlatformEnabled = true;
                ((IPageController)page).SendAppearing();
            }
        }

        /// <summary>Waits until the app has nothing left to do on the main thread or the network, then prints the screen.</summary>
        private string Settle()
        {
            var watch = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                int done = _mainThread.Done;
                if (_mainThread.Pending > 0 || _network.InFlight > 0 || done != _lastDone)
                {
                    _lastDone = done;
                    quiet.Restart();
                }
                else if (quiet.ElapsedMilliseconds >= 250)
                    break;
                Thread.Sleep(10);
            }
            string screen = null;
            _mainThread.Invoke(() => screen = Screen());
            return screen;
        }

        #endregion

        #region Screen

        private string Screen()
        {
            var page = CurrentPage();
            var text = new StringBuilder();
            text.AppendLine($"=== {page?.Title} ===");
            if (App.MainPage is Shell shell && page != null && page.Navigation.ModalStack.Count == 0)
                text.AppendLine("Menu: " + string.Join(" | ", shell.Items.Select(x => x == shell.CurrentItem ? $"<{x.Title}>" : x.Title)));
            foreach (var item in Items(page).Where(x => x.Text != null))
                text.AppendLine(item.Text);
            foreach (var alert in _alerts)
                text.AppendLine(AlertText(alert));
            text.Append("=== end ===");
            return text.ToString();
        }

        private static string AlertText(AlertArguments alert)
        {
            string buttons = string.Join(" ", new[] { alert.Accept, alert.Cancel }.Where(x => x != null).Select(x => $"[{x}]"));
            return $"*** Alert: {alert.Title} ***{Environment.NewLine}{alert.Message}{Environment.NewLine}{buttons}";
        }

        /// <summary>A thing on the screen: its text, and what a touch on it does.</summary>
        private class ScreenItem
        {
            public string Name;
            public string Text;
            public View Field;
            public bool Enabled = true;
            public bool Tappable;
            public Action Tap;
        }

        private ScreenItem Find(string name, Func<ScreenItem, bool> kind)
        {
            // "NAME#2" picks the second thing of that name.
            int nth = 1;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
            {
                nth = n;
                name = name.Substring(0, hash);
            }
            return Items(CurrentPage()).Where(x => kind(x) && string.Equals(x.Name?.Trim(), name.Trim(), StringComparison.OrdinalIgnoreCase)).Skip(nth - 1).FirstOrDefault();
        }

        private List<ScreenItem> Items(Page page)
        {
            var items = new List<ScreenItem>();
            string lastLabel = null;
            if (page != null)
                Walk(page, items, ref lastLabel, "", null);
            return items;
        }

        private void Walk(Element element, List<ScreenItem> items, ref string lastLabel, string indent, Action tapParent)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is View view)
            {
                var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                    tapParent = () => tap.SendTapped(view);
            }
            switch (element)
            {
                case Label label:
                    string text = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        items.Add(new ScreenItem { Name = text, Text = Indent(indent, text), Tappable = tapParent != null, Tap = tapParent });
                        lastLabel = text;
                    }
                    return;
                case Entry _:
                case Editor _:
                    var input = (InputView)element;
                    string placeholder = input.Placeholder;
                    string value = input is Entry entry && entry.IsPassword ? new string('*', input.Text?.Length ?? 0) : input.Text;
                    string caption = string.IsNullOrEmpty(placeholder) ? lastLabel : placeholder;
                    items.Add(new ScreenItem { Name = caption, Text = $"{indent}[{caption}: {value}]{Disabled(input)}", Field = input, Enabled = input.IsEnabled });
                    if (!string.IsNullOrEmpty(placeholder) && lastLabel != null)
                        items.Add(new ScreenItem { Name = lastLabel, Field = input, Enabled = input.IsEnabled });
                    return;
                case Button button:
                    items.Add(new ScreenItem { Name = button.Text, Text = $"{indent}[{button.Text}]{Disabled(button)}", Enabled = button.IsEnabled, Tappable = true, Tap = button.SendClicked });
                    return;
                case ImageButton imageButton:
                    string image = ImageName(imageButton.Source);
                    items.Add(new ScreenItem { Name = image, Text = $"{indent}[{image}]{Disabled(imageButton)}", Enabled = imageButton.IsEnabled, Tappable = true, Tap = imageButton.SendClicked });
                    return;
                case Switch toggle:
                    string toggleName = SiblingLabel(toggle) ?? lastLabel;
                    items.Add(new ScreenItem { Name = toggleName, Text = $"{indent}[{(toggle.IsToggled ? "on" : "off")}] {toggleName}", Field = toggle, Enabled = toggle.IsEnabled });
                    return;
                case CheckBox checkBox:
                    string checkName = SiblingLabel(checkBox) ?? lastLabel;
                    items.Add(new ScreenItem { Name = checkName, Text = $"{indent}[{(checkBox.IsChecked ? "x" : " ")}] {checkName}", Field = checkBox, Enabled = checkBox.IsEnabled });
                    return;
                case Picker picker:
                    string selected = DisplayOf(picker, picker.SelectedItem) ?? "";
                    items.Add(new ScreenItem { Name = picker.Title ?? lastLabel, Text = $"{indent}[{picker.Title ?? lastLabel}: {selected} v]", Field = picker, Enabled = picker.IsEnabled });
                    return;
                case ListView listView:
                    WalkList(listView, items, ref lastLabel, indent);
                    return;
                case ItemsView itemsView:
                    WalkItems(itemsView, items, ref lastLabel, indent);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, items, ref lastLabel, indent, tapParent);
        }

        private void WalkList(ListView listView, List<ScreenItem> items, ref string lastLabel, string indent)
        {
            if (listView.Header is Element header)
                Walk(header, items, ref lastLabel, indent, null);
            var templated = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            if (listView.IsGroupingEnabled)
            {
                for (int g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    WalkCell(group.HeaderContent, listView, -1, items, ref lastLabel, indent);
                    for (int i = 0; i < group.Count; i++)
                        WalkCell(group[i], listView, i, items, ref lastLabel, indent + "  ");
                }
            }
            else
            {
                for (int i = 0; i < templated.Count; i++)
                    WalkCell(templated[i], listView, i, items, ref lastLabel, indent);
            }
            if (listView.Footer is Element footer)
                Walk(footer, items, ref lastLabel, indent, null);
        }

        private void WalkCell(Cell cell, ListView listView, int index, List<ScreenItem> items, ref string lastLabel, string indent)
        {
            if (cell == null)
                return;
            Action select = index < 0 ? (Action)null : () => listView.NotifyRowTapped(index, cell);
            int first = items.Count;
            switch (cell)
            {
                case ViewCell viewCell:
                    if (viewCell.View != null)
                        Walk(viewCell.View, items, ref lastLabel, indent + "  ", select);
                    break;
                case TextCell textCell:
                    items.Add(new ScreenItem { Name = textCell.Text, Text = indent + "  " + textCell.Text, Tappable = select != null, Tap = select });
                    if (!string.IsNullOrEmpty(textCell.Detail))
                        items.Add(new ScreenItem { Name = textCell.Detail, Text = indent + "  " + textCell.Detail, Tappable = select != null, Tap = select });
                    break;
            }
            MarkFirst(items, first, indent);
        }

        private void WalkItems(ItemsView itemsView, List<ScreenItem> items, ref string lastLabel, string indent)
        {
            if (itemsView.ItemsSource == null || itemsView.ItemTemplate == null)
                return;
            foreach (var item in itemsView.ItemsSource)
            {
                var template = itemsView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : itemsView.ItemTemplate;
                // Every call, on each screen print and each Find, builds new views from the
                // template for every item, unlike a CollectionView on the device, which keeps the
                // item views it has made. Anything typed or toggled in such a view lasts only as
                // far as its bindings carry it back to the item.
                if (!(template.CreateContent() is View content))
                    continue;
                content.BindingContext = item;
                content.Parent = itemsView;
                int first = items.Count;
                Walk(content, items, ref lastLabel, indent + "  ", null);
                MarkFirst(items, first, indent);
            }
        }

        /// <summary>Marks the first line printed for a list item with a bullet.</summary>
        private static void MarkFirst(List<ScreenItem> items, int first, string indent)
        {
            if (items.Count > first && items[first].Text != null)
                items[first].Text = indent + "* " + items[first].Text.Substring(Math.Min(items[first].Text.Length, indent.Length + 2));
        }

        /// <summary>A switch or check box is named by the label beside it in its row.</summary>
        private static string SiblingLabel(View view)
        {
            var row = view.Parent as StackLayout;
            if (row == null || row.Orientation != StackOrientation.Horizontal)
                return null;
            var label = row.Children.OfType<Label>().FirstOrDefault(x => x.IsVisible);
            return label == null ? null : LabelText(label);
        }

        private static string DisplayOf(Picker picker, object item)
        {
            var path = (picker.ItemDisplayBinding as Binding)?.Path;
            return path == null ? item?.ToString() : item?.GetType().GetProperty(path)?.GetValue(item)?.ToString();
        }

        private static string LabelText(Label label)
        {
            string text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(x => x.Text)) : label.Text;
            if (text == null)
                return null;
            if (label.TextType == TextType.Html)
            {
                text = System.Text.RegularExpressions.Regex.Replace(text, @"<\s*(br|/p|/div|/h\d|/li)\s*/?\s*>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                text = System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", "");
                text = System.Net.WebUtility.HtmlDecode(text);
            }
            return string.Join("\n", text.Split('\n').Select(x => x.Trim()).Where(x => x.Length > 0));
        }

        private static string Indent(string indent, string text) => string.Join(Environment.NewLine, text.Split('\n').Select(x => indent + x));

        private static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

        private static string ImageName(ImageSource source)
        {
            string file = (source as FileImageSource)?.File ?? "image";
            return System.IO.Path.GetFileNameWithoutExtension(file);
        }

        #endregion
    }
}
