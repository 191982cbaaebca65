// The start program: Android's part only (it starts MainActivity), then the current screen as text and typed input.
using Android.App;
using Firebase.Messaging;
using Rg.Plugins.Popup.Services;
using welrerio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;

// Launch goes through Headless.StartActivity, so MainActivity's OnCreate, OnStart and OnResume
// have run when it returns.
Headless.Launch<MainActivity>();
// Counts already printed: Posted and Opened keep every entry, so Skip on these counts prints only
// the new ones each round.
var shownNotifications = 0;
var shownOpened = 0;
while (true)
{
    HeadlessHost.WaitIdle(TimeSpan.FromSeconds(30), TimeSpan.FromMilliseconds(500));
    // Show runs inside HeadlessHost.Invoke. Its list numbers items from 1 in the order Walk meets
    // them, and tap, type and pick refer to that number.
    var items = HeadlessHost.Invoke(() => Show(HeadlessHost.CurrentPage));
    foreach (var posted in Headless.NotificationManager.Posted.Skip(shownNotifications))
        Console.WriteLine($"(notification) {posted.Notification.Title}: {posted.Notification.Text}");
    shownNotifications = Headless.NotificationManager.Posted.Count;
    foreach (var uri in Xamarin.Essentials.Launcher.Opened.Skip(shownOpened))
        Console.WriteLine($"(opened) {uri}");
    shownOpened = Xamarin.Essentials.Launcher.Opened.Count;
    if (HeadlessHost.CurrentAlert is AlertArguments alert)
        Console.WriteLine($"ALERT {alert.Title}: {alert.Message} [ok: {alert.Accept ?? alert.Cancel}{(alert.Accept != null ? ", cancel: " + alert.Cancel : "")}]");
    Console.Write("> ");
    var line = Console.ReadLine();
    // End of input (ReadLine gives null) also ends the loop.
    if (line == null || line == "quit") break;
    // Splitting into at most three parts keeps spaces in typed text: "type 2 hello there" gives
    // type, 2 and "hello there".
    var words = line.Split(' ', 3);
    try
    {
        // item stays null when the number is missing, not numeric or outside 1..items.Count. e.g.
        // with 3 items, "tap 4" passes null to Tap, which throws.
        object item = words.Length > 1 && int.TryParse(words[1], out var n) && n > 0 && n <= items.Count ? items[n - 1] : null;
        switch (words[0])
        {
            case "ok": HeadlessHost.AnswerAlert(true); break;
            case "cancel": HeadlessHost.AnswerAlert(false); break;
            case "tap": HeadlessHost.Invoke(() => Tap(item)); break;
            case "type": HeadlessHost.Invoke(() => ((InputView)item).Text = words.Length > 2 ? words[2] : ""); break;
            // The index is the 0-based number Walk prints before each picker entry, not a list
            // number.
            case "pick": HeadlessHost.Invoke(() => ((Picker)item).SelectedIndex = int.Parse(words[2])); break;
            case "back": HeadlessHost.Invoke(Back); break;
            // Everything after "file " is the path, spaces included. A bare "file" answers null.
            case "file": Xamarin.Essentials.FilePicker.Answer(line.Length > 5 ? line.Substring(5) : null); break;
            case "push":
                // The text after "push " splits at the first | only: "push Hi|a|b" gives title Hi
                // and body a|b, and no | gives an empty body. A bare "push" throws in Substring
                // and the catch prints it.
                var parts = line.Substring(5).Split('|', 2);
                // Deliver calls the app's messaging service on this thread, not inside
                // HeadlessHost.Invoke.
                FirebaseMessagingService.Deliver(new RemoteMessage(parts[0], parts.Length > 1 ? parts[1] : ""));
                break;
            default: Console.WriteLine("commands: tap N, type N text, pick N index, back, ok, cancel, file PATH, push TITLE|BODY, quit"); break;
        }
    }
    catch (Exception e) { Console.WriteLine("? " + e.Message); }
}
Environment.Exit(0);

// Prints the page's visible texts, entries and tappable items; returns the numbered items.
static List<object> Show(Page page)
{
    var items = new List<object>();
    Console.WriteLine($"\n== {page.GetType().Name} {page.Title}");
    Walk(page, items, "");
    // Sibling tabs of a TabbedPage are numbered after the page's own items, so tapping one
    // switches CurrentPage in Tap.
    if (page.Parent is TabbedPage tabs)
        foreach (var tab in tabs.Children.Where(t => t != page)) { items.Add(tab); Console.WriteLine($"[{items.Count}] tab {tab.Title}"); }
    return items;
}

static void Walk(Element element, List<object> items, string indent)
{
    // Returning here skips the children too, so a hidden element hides its whole subtree.
    if (element is VisualElement { IsVisible: false }) return;
    // Adds the item and prints its 1-based position, the number the commands read back.
    string Number(object item) { items.Add(item); return $"[{items.Count}]"; }
    switch (element)
    {
        // A password prints one * per character, e.g. "abc" prints ***. A null text prints
        // nothing.
        case Entry entry: Console.WriteLine($"{indent}{Number(entry)} entry {entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}"); return;
        case Editor editor: Console.WriteLine($"{indent}{Number(editor)} editor: {editor.Text}"); return;
        case Picker picker: Console.WriteLine($"{indent}{Number(picker)} picker {picker.Title}: {string.Join(" | ", Enumerable.Range(0, picker.Items.Count).Select(i => (i == picker.SelectedIndex ? "*" : "") + i + " " + picker.Items[i]))}"); return;
        case Button button: Console.WriteLine($"{indent}{Number(button)} button {button.Text}"); return;
        // && binds tighter than ||: a label prints if it has formatted text, or non-blank text not
        // made only of U+E000 to U+F8FF characters.
        case Label label when label.FormattedText != null || !string.IsNullOrWhiteSpace(label.Text) && !label.Text.All(c => c >= '\uE000' && c <= '\uF8FF'): Console.WriteLine($"{indent}{label.FormattedText?.ToString() ?? label.Text}"); return;
        case ListView list:
            // Each row is numbered as a (ListView, cell) pair, the shape Tap matches, and its cell
            // prints on the same line.
            foreach (var cell in list.TemplatedItems) { Console.Write($"{indent}{Number((list, cell))} row "); Walk(cell, items, ""); Console.WriteLine(); }
            return;
        case TableView table:
            // Cells are walked with a throwaway list, so controls inside them get no numbers; only
            // the (TableView, cell) pair does.
            foreach (var cell in table.Root.SelectMany(section => section)) { Console.Write($"{indent}{Number((table, cell))} "); Walk(cell, new List<object>(), ""); Console.WriteLine(); }
            return;
        case TextCell textCell: Console.Write(textCell.Text); return;
        case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
            Console.WriteLine($"{indent}{Number(view)} tap:");
            // break rather than return, so the tappable view's children still print beneath it.
            break;
    }
    // Elements not handled above, and tappable views, go on through their logical children,
    // indented two more spaces.
    foreach (var child in ((IElementController)element).LogicalChildren)
        Walk(child, items, indent + "  ");
}

static void Tap(object item)
{
    switch (item)
    {
        case Button button: ((IButtonController)button).SendClicked(); break;
        // The row index comes from TemplatedItems, the same collection Walk enumerated.
        case ValueTuple<ListView, Cell> row: ((IListViewController)row.Item1).NotifyRowTapped(row.Item1.TemplatedItems.IndexOf(row.Item2), row.Item2); break;
        case ValueTuple<TableView, Cell> tableRow: ((ITableViewController)tableRow.Item1).Model.RowSelected(tableRow.Item2); break;
        case Page tab when tab.Parent is TabbedPage tabs: tabs.CurrentPage = tab; break;
        // Every TapGestureRecognizer on the view fires, in order.
        case View view: foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>()) tap.SendTapped(view); break;
        default: throw new ArgumentException("not a tappable item");
    }
}

static void Back()
{
    // An open popup is closed first; only with none does the back press reach the main page.
    if (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync();
    else Application.Current.MainPage.SendBackButtonPressed();
}
