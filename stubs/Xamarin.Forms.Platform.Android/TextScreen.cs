// Stand-in for the phone's screen: prints the shown page's visible controls as text, numbering
// those that take input, and passes each input line to the control it names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using SignaturePad.Forms;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.SfBusyIndicator.XForms;

namespace Xamarin.Forms.Platform.Android
{
    public class TextScreen
    {
        public static Application Application { get; internal set; }

        readonly UiContext context = new UiContext();
        readonly List<Action<string>> actions = new List<Action<string>>();
        readonly StringBuilder text = new StringBuilder();
        NavigationPage navigation;
        MasterDetailPage master;
        TabbedPage tabs;

        /// <summary>Starts the head's MainLauncher activity on this thread, as the launcher does.</summary>
        public static TextScreen Start(Assembly head)
        {
            var screen = new TextScreen();
            SynchronizationContextScope(screen.context);
            // On a device the system starts the activity declared as the launcher; here the first
            // type in the head assembly whose ActivityAttribute has MainLauncher set is created by
            // reflection and given a null bundle, and First throws InvalidOperationException when
            // no type has that flag.
            var type = head.GetTypes().First(t => t.GetCustomAttribute<global::Android.App.ActivityAttribute>()?.MainLauncher == true);
            ((global::Android.App.Activity)Activator.CreateInstance(type)).Create(null);
            screen.Settle();
            return screen;
        }

        public static void Run(Assembly head)
        {
            var screen = Start(head);
            Console.WriteLine(screen.Render());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "exit")
            {
                try
                {
                    screen.Input(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Excepción: " + e.Message);
                }
                Console.WriteLine(screen.Render());
            }
            Application.SavePropertiesAsync().Wait();
        }

        static void SynchronizationContextScope(UiContext context) =>
            System.Threading.SynchronizationContext.SetSynchronizationContext(context);

        public void Settle() => context.RunUntilIdle(TimeSpan.FromSeconds(30));

        /// <summary>Performs one input line, then runs the app until it waits for input again.</summary>
        public void Input(string line)
        {
            line = line.Trim();
            Render();
            if (Forms.Alerts.Count > 0)
            {
                // A pending alert is answered by the next input line instead of a tap on a dialog
                // button: "s" or "si" in any case counts as accept, and every other line, an empty
                // one included, counts as cancel.
                Forms.Answer(line.Equals("s", StringComparison.OrdinalIgnoreCase) || line.Equals("si", StringComparison.OrdinalIgnoreCase));
            }
            else if (line == "menu" && master != null)
            {
                master.IsPresented = !master.IsPresented;
            }
            else if (line == "back" && navigation != null)
            {
                navigation.PopAsync();
            }
            else if (line.StartsWith("tab ") && tabs != null)
            {
                tabs.CurrentPage = tabs.Children[int.Parse(line.Substring(4)) - 1];
            }
            else if (line.Length > 0)
            {
                var parts = line.Split(new[] { ' ' }, 2);
                actions[int.Parse(parts[0]) - 1](parts.Length > 1 ? parts[1] : null);
            }
            Settle();
        }

        /// <summary>The alert waiting for an answer, else the shown page.</summary>
        public string Render()
        {
            lock (Forms.Alerts)
            {
                if (Forms.Alerts.Count > 0)
                {
                    var alert = Forms.Alerts[0];
                    return $"** {alert.Title}: {alert.Message} [{(alert.Accept == null ? alert.Cancel : alert.Accept + " (s) / " + alert.Cancel)}]";
                }
            }
            actions.Clear();
            text.Clear();
            navigation = null;
            master = null;
            tabs = null;
            ShowPage(Application.MainPage);
            return text.ToString();
        }

        void ShowPage(Page page)
        {
            switch (page)
            {
                case MasterDetailPage md:
                    master = md;
                    ShowPage(md.IsPresented ? md.Master : md.Detail);
                    return;
                case NavigationPage np:
                    navigation = np;
                    ShowPage(np.CurrentPage);
                    return;
                case TabbedPage tp:
                    tabs = tp;
                    text.AppendLine($"== {tp.Title} ==");
                    text.AppendLine(string.Join("  ", tp.Children.Select((c, i) =>
                        $"(tab {i + 1}) " + (c == tp.CurrentPage ? $"[{c.Title}]" : c.Title))));
                    ShowPage(tp.CurrentPage);
                    return;
            }
            text.AppendLine($"== {page.Title} ==");
            foreach (var item in page.ToolbarItems)
            {
                Line($"Toolbar {item.Text ?? (item.IconImageSource as FileImageSource)?.File}", _ => ((IMenuItemController)item).Activate());
            }
            Show(page, null, "");
        }

        int Register(Action<string> action)
        {
            actions.Add(action);
            return actions.Count;
        }

        void Line(string label, Action<string> action, string indent = "") =>
            text.AppendLine($"{indent}[{Register(action)}] {label}");

        void Show(Element element, List<string> rowTexts, string indent)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            switch (element)
            {
                case Label label:
                    if (string.IsNullOrEmpty(label.Text)) return;
                    if (rowTexts != null) rowTexts.Add(label.Text);
                    else text.AppendLine(indent + label.Text);
                    return;
                case Entry entry:
                    Line($"{entry.Placeholder ?? "Texto"}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}", t => entry.Text = t ?? "", indent);
                    return;
                case SearchBar search:
                    Line($"{search.Placeholder} {search.Text}", t =>
                    {
                        search.Text = t ?? "";
                        ((ISearchBarController)search).OnSearchButtonPressed();
                    }, indent);
                    return;
                case Picker picker:
                    Line($"Lista: {picker.SelectedItem} ({string.Join(" | ", picker.Items)})",
                        t => picker.SelectedIndex = picker.Items.ToList().FindIndex(i => i.Equals(t?.Trim(), StringComparison.OrdinalIgnoreCase)), indent);
                    return;
                case Switch toggle:
                    Line($"Interruptor: {(toggle.IsToggled ? "Si" : "No")}", _ => toggle.IsToggled = !toggle.IsToggled, indent);
                    return;
                case SfAutoComplete auto:
                    Line($"Autocompletar: {auto.DisplayText(auto.SelectedItem)}", t => auto.Text = t ?? "", indent);
                    return;
                case SignaturePadView pad:
                    Line($"{pad.CaptionText}: {pad.Strokes.Count()} trazos", t => pad.Strokes = ParseStrokes(t), indent);
                    return;
                case Button button:
                    var name = button.Text ?? (button.ImageSource as FileImageSource)?.File ?? button.CommandParameter?.ToString();
                    Line(name + (button.IsEnabled ? "" : " (inactivo)"), _ =>
                    {
                        if (button.IsEnabled) ((IButtonController)button).SendClicked();
                    }, indent);
                    return;
                case SfBusyIndicator busy:
                    text.AppendLine(indent + busy.Title);
                    return;
                case ListView list:
                    if (list.Header is View header) Show(header, null, indent);
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        int index = i;
                        var cell = cells[i];
                        var texts = new List<string>();
                        int number = Register(_ => list.NotifyRowTapped(index, cell));
                        int at = text.Length;
                        if (cell is ViewCell viewCell) Show(viewCell.View, texts, indent + "    ");
                        text.Insert(at, $"{indent}[{number}] {string.Join(" | ", texts)}{Environment.NewLine}");
                    }
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren) Show(child, rowTexts, indent);
        }

        static List<IEnumerable<Point>> ParseStrokes(string strokes) =>
            (strokes ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(stroke => (IEnumerable<Point>)stroke.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Split(','))
                    .Select(xy => new Point(double.Parse(xy[0]), double.Parse(xy[1]))).ToList())
                .ToList();
    }
}
