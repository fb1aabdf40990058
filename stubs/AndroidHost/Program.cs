// The start example (a stand-in for the phone, not part of the app): starts the app of
// VALSAFEN.Mobile.Droid on the Android stand-in as Android does, prints each page the app shows once
// the main thread is idle, and takes typed lines for what the user and the phone's sensors do
// (`help` lists them). Controls are driven the way a touch reaches them in Xamarin.Forms.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Hardware;
using Android.Locations;
using Android.OS;
using Android.Telephony;
using KeyEvent = Android.Views.KeyEvent;
using KeyEventActions = Android.Views.KeyEventActions;
using Keycode = Android.Views.Keycode;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Droid;
using VALSAFEN.Mobile.Droid.Services;
using Xamarin.Forms;
using ZXing;
using ZXing.Net.Mobile.Forms;
using ZXing.QrCode;
using Application = Xamarin.Forms.Application;

namespace AndroidHost
{
    public static class Program
    {
        private const string _Help = @"tap TEXT                  tap a button, tab, toolbar item, list item or link by its text, an image by its name
hold TEXT [SECONDS]       press a button, hold it (4 s), release it
type PLACEHOLDER: TEXT    type into the entry that shows that placeholder (the first empty one of several; or, without one, stands beside that label; or a dialog's)
type PLACEHOLDER #N: TEXT the Nth of the entries with that placeholder, as the page lists them; with no TEXT, it is cleared
pick ITEM                 pick that item in the picker that lists it
switch LABEL              flip the switch or check box beside that label
red down | red up         press or release the red key (the Bluetooth panic button)
back                      the back key
menu                      open the flyout menu
gps LAT LON               the GPS position
still | moving            the phone lies still, or moves
beacon UUID MAJOR MINOR [off]   an iBeacon comes in range (or goes)
charger on | charger off  the charger is plugged in or out
battery PERCENT           the battery's charge
headset on | headset off  a wired headset is plugged in or out
call end                  the call in progress ends
qr TEXT                   a QR code of that text in front of the camera
button on | button off    a Bluetooth LE panic button comes in range (or goes)
button down | button up   that button is pressed or released
drager STATUS BATTERY     a Dräger gas detector next to the phone sends its status byte (0 all right, 2 gas alarm, ...) and battery
drager off                the detector goes out of range
help                      this list
Started with `boot` (dotnet run --project stubs/AndroidHost -- boot), the phone starts the app as at boot, not from the launcher.";

        private const string _ButtonAddress = "B1:7E:00:00:00:01";
        private const string _DragerAddress = "D8:00:00:00:00:01";
        private static readonly Instrumentation _phone = new Instrumentation();

        public static void Main(string[] args)
        {
            // The phone keeps its own state (ANDROID_ID, the receivers switched off, the permissions granted) beside the app's settings.
            if (Environment.GetEnvironmentVariable("PLUGIN_SETTINGS_FILE") is string settings && Environment.GetEnvironmentVariable("ANDROID_STATE") == null)
            {
                Environment.SetEnvironmentVariable("ANDROID_STATE", settings + ".phone");
            }
            if (args.Contains("boot"))
            {
                _phone.BootApp(typeof(MainActivity).Assembly);
            }
            else
            {
                _phone.LaunchApp(typeof(MainActivity).Assembly);
            }
            new Thread(printPages) { IsBackground = true }.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var answer = run(line.Trim());
                if (answer != null)
                {
                    Console.WriteLine("> " + answer);
                }
            }
        }

        /// <summary>
        /// Prints the page in front whenever what it shows has changed and stayed so while the main
        /// thread was idle twice in a row; when only texts changed on the same page, just those lines.
        /// </summary>
        private static void printPages()
        {
            string printed = null, seen = null;
            while (true)
            {
                _phone.WaitForIdleSync();
                string page = null;
                _phone.RunOnMainSync(() => page = render());
                // A page is printed only once two renders in a row give the same text, each after
                // the main thread went idle and about 300 ms apart; a real screen shows every
                // frame, so a state that lasts less than that is never printed. For example,
                // renders A, B, B print B on the third pass.
                if (page == seen && page != printed)
                {
                    var before = printed?.Split(Environment.NewLine) ?? new string[0];
                    var now = page?.Split(Environment.NewLine) ?? new string[0];
                    // When the title line and the line count stay the same, only the lines that
                    // differ at the same index are printed, each with "  ~ " in front. An added or
                    // removed line prints the whole page again.
                    Console.WriteLine(now.Length != before.Length || now[0] != before[0] ? page
                        : string.Join(Environment.NewLine, now.Where((line, i) => line != before[i]).Select(line => "  ~ " + line.TrimStart())));
                    printed = page;
                }
                seen = page;
                Thread.Sleep(300);
            }
        }

        private static string run(string line)
        {
            var verb = line.Split(' ')[0].ToLowerInvariant();
            var rest = line.Substring(verb.Length).Trim();
            var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string answer = null;
            // On a real phone these touches would land on the home screen; here they are refused.
            if (!MainActivity.IsActive && new[] { "tap", "hold", "type", "pick", "switch", "back", "menu" }.Contains(verb))
            {
                return "the app is not in front: the screen shows the home screen";
            }
            switch (verb)
            {
                case "":
                    return null;
                case "help":
                    return "commands:\n" + _Help;
                case "tap":
                    _phone.RunOnMainSync(() => answer = tap(rest));
                    return answer;
                case "hold":
                    var held = 4.0;
                    // A last word that parses as a number is the hold time. "hold Start 2" holds
                    // Start for 2 s, and "hold Start" holds it for 4 s.
                    var timed = args.Length > 1 && double.TryParse(args[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out held);
                    var text = timed ? rest.Substring(0, rest.LastIndexOf(' ')) : rest;
                    var seconds = timed ? held : 4;
                    Button button = null;
                    _phone.RunOnMainSync(() =>
                    {
                        button = find<Button>(text, b => b.Text);
                        button?.SendPressed();
                    });
                    if (button == null)
                    {
                        return "no button " + text;
                    }
                    // The main thread stays free during the sleep, so the app runs on while the
                    // button is held, as it would under a finger.
                    Thread.Sleep(TimeSpan.FromSeconds(seconds));
                    _phone.RunOnMainSync(() =>
                    {
                        button.SendReleased();
                        button.SendClicked();
                    });
                    return null;
                case "type":
                    var colon = rest.IndexOf(':');
                    if (colon < 0)
                    {
                        return "type PLACEHOLDER: TEXT";
                    }
                    _phone.RunOnMainSync(() =>
                    {
                        if ((Dialog.Front as AlertDialog)?.View is Android.Widget.EditText input)
                        {
                            input.Text = rest.Substring(colon + 1).Trim();
                            return;
                        }
                        // Of several entries with that placeholder (the sound settings' contacts), the one at the place
                        // given as #N, else the first still empty.
                        var name = rest.Substring(0, colon).Trim();
                        var mark = name.LastIndexOf('#');
                        var place = mark > 0 && int.TryParse(name.Substring(mark + 1), out var n) ? n : 0;
                        var entries = controls().OfType<Entry>().Where(e => same(string.IsNullOrEmpty(e.Placeholder) ? labelOf(e) : e.Placeholder, place > 0 ? name.Substring(0, mark) : name)).ToList();
                        // Without #N, the enabled entries are ordered with the empty ones first,
                        // so text goes into the first empty one. With #N, the choice is the Nth of
                        // all matches, enabled or not, and a disabled one gives the "no entry"
                        // answer.
                        var entry = place > 0 ? entries.ElementAtOrDefault(place - 1) : entries.Where(e => e.IsEnabled).OrderBy(e => !string.IsNullOrEmpty(e.Text)).FirstOrDefault();
                        if (entry?.IsEnabled != true)
                            answer = "no entry " + rest.Substring(0, colon);
                        else
                            entry.Text = rest.Substring(colon + 1).Trim();
                    });
                    return answer;
                case "pick":
                    _phone.RunOnMainSync(() =>
                    {
                        var picker = controls().OfType<Picker>().FirstOrDefault(p => p.IsEnabled && p.Items.Any(i => same(i, rest)));
                        var times = controls().OfType<LifecheckTimePickerView>().FirstOrDefault(p => p.IsEnabled && p.Items.Any(i => same(i.Key, rest)));
                        // As on Android, the picker has the focus while its list is open and loses it when an item is picked.
                        VisualElement open = (VisualElement)picker ?? times;
                        ((IElementController)open)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                        if (picker != null)
                            picker.SelectedIndex = picker.Items.IndexOf(picker.Items.First(i => same(i, rest)));
                        else if (times != null)
                            times.SelectedIndex = times.Items.IndexOf(times.Items.First(i => same(i.Key, rest)));
                        else
                            answer = "no picker lists " + rest;
                        ((IElementController)open)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                    });
                    return answer;
                case "switch":
                    _phone.RunOnMainSync(() =>
                    {
                        var toggle = controls().FirstOrDefault(c => (c is Switch || c is CheckBox) && same(labelOf(c), rest));
                        if (toggle is Switch sw)
                            sw.IsToggled = !sw.IsToggled;
                        else if (toggle is CheckBox box)
                            box.IsChecked = !box.IsChecked;
                        else
                            answer = "no switch beside " + rest;
                    });
                    return answer;
                case "red":
                    _phone.SendKeySync(new KeyEvent(rest == "up" ? KeyEventActions.Up : KeyEventActions.Down, MainActivity.RedKey));
                    return null;
                case "back":
                    _phone.SendKeySync(new KeyEvent(KeyEventActions.Down, Keycode.Back));
                    _phone.SendKeySync(new KeyEvent(KeyEventActions.Up, Keycode.Back));
                    return null;
                case "menu":
                    _phone.RunOnMainSync(() =>
                    {
                        if (Application.Current?.MainPage is FlyoutPage { Detail: NavigationPage pushed } && pushed.Navigation.NavigationStack.Count > 1)
                            answer = "this page shows the back arrow where the menu button was: back first";
                        else if (Application.Current?.MainPage is FlyoutPage flyout)
                            flyout.IsPresented = true;
                        else
                            answer = "no flyout menu on this page";
                    });
                    return answer;
                case "gps":
                    // Every fix reports 5 m accuracy here, whatever a real receiver would measure.
                    var location = new Location(LocationManager.GpsProvider) { Accuracy = 5 };
                    if (args.Length != 2 || !double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                        || !double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                    {
                        return "gps LAT LON, e.g. gps 52.52 13.40";
                    }
                    location.Latitude = latitude;
                    location.Longitude = longitude;
                    service<LocationManager>(Context.LocationService).SetTestProviderLocation(LocationManager.GpsProvider, location);
                    return null;
                case "still":
                    // One fixed reading of gravity on z alone, where a real sensor sends a stream
                    // of slightly noisy values.
                    service<SensorManager>(Context.SensorService).SetAcceleration(0, 0, SensorManager.StandardGravity);
                    return null;
                case "moving":
                    // A single fixed reading, not the changing values a moving phone would send.
                    service<SensorManager>(Context.SensorService).SetAcceleration(2.5f, 1.5f, SensorManager.StandardGravity + 3);
                    return null;
                case "beacon":
                    if (args.Length < 3 || !Guid.TryParse(args[0], out var uuid) || !ushort.TryParse(args[1], out var major) || !ushort.TryParse(args[2], out var minor))
                    {
                        return "beacon UUID MAJOR MINOR [off]";
                    }
                    // The address comes from major and minor only. For example, major 1 and minor
                    // 2 give BE:AC:00:01:00:02, so two beacons with the same major and minor but
                    // different UUIDs share one address, and the later one replaces the first.
                    var address = $"BE:AC:{major >> 8:X2}:{major & 0xFF:X2}:{minor >> 8:X2}:{minor & 0xFF:X2}";
                    BluetoothAdapter.DefaultAdapter.SetDeviceInRange(address, args.Length > 3 && args[3] == "off" ? null : iBeacon(uuid, major, minor), -60);
                    return null;
                case "charger":
                case "battery":
                    // As on Android, a null receiver for the sticky battery intent returns the
                    // last one sent. That is how "battery" keeps the plugged state and "charger"
                    // keeps the level.
                    var battery = Android.App.Application.Context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));
                    var level = battery.GetIntExtra(BatteryManager.ExtraLevel, 100);
                    var plugged = (BatteryPlugged)battery.GetIntExtra(BatteryManager.ExtraPlugged, 0);
                    if (verb == "charger" ? rest != "on" && rest != "off" : !int.TryParse(rest, out level) || level < 0 || level > 100)
                    {
                        return verb == "charger" ? "charger on | charger off" : "battery PERCENT, e.g. battery 8";
                    }
                    service<BatteryManager>(Context.BatteryService).SetState(level, verb == "charger" ? (rest == "on" ? BatteryPlugged.Ac : BatteryPlugged.None) : plugged);
                    return null;
                case "headset":
                    if (rest != "on" && rest != "off")
                    {
                        return "headset on | headset off";
                    }
                    // Only the state extra is sent, while Android's headset broadcast also carries
                    // the name and microphone extras.
                    Android.App.Application.Context.SendBroadcast(new Intent(Intent.ActionHeadsetPlug).PutExtra("state", rest == "on" ? 1 : 0));
                    return null;
                case "call":
                    if (rest != "end")
                    {
                        return "call end";
                    }
                    service<TelephonyManager>(Context.TelephonyService).EndCall();
                    return null;
                case "qr":
                    _phone.RunOnMainSync(() =>
                    {
                        var camera = controls().OfType<ZXingScannerView>().FirstOrDefault();
                        if (camera == null)
                            answer = "no camera on this page";
                        else
                            camera.ProcessFrame(qrCode(rest));
                    });
                    return answer;
                case "button":
                    var bluetooth = BluetoothAdapter.DefaultAdapter;
                    switch (rest)
                    {
                        case "on":
                            // Its name, and its service's data: the battery level.
                            bluetooth.SetDeviceInRange(_ButtonAddress, new byte[] { 7, 0x09, (byte)'B', (byte)'u', (byte)'t', (byte)'t', (byte)'o', (byte)'n', 4, 0x16, 0xE0, 0xFF, 100 }, -60);
                            bluetooth.AddGattCharacteristic(_ButtonAddress, DroidBluetoothButtonManager.ButtonService, DroidBluetoothButtonManager.ClickCharacteristic);
                            return null;
                        case "off":
                            bluetooth.SetDeviceInRange(_ButtonAddress, null, 0);
                            return null;
                        case "down":
                        case "up":
                            bluetooth.NotifyCharacteristic(_ButtonAddress, DroidBluetoothButtonManager.ClickCharacteristic, new byte[] { (byte)(rest == "down" ? 1 : 0) });
                            return null;
                    }
                    return "button on | off | down | up";
                case "drager":
                    if (rest == "off")
                    {
                        BluetoothAdapter.DefaultAdapter.SetDeviceInRange(_DragerAddress, null, 0);
                        return null;
                    }
                    if (args.Length != 2 || !byte.TryParse(args[0], out var status) || !byte.TryParse(args[1], out var charge))
                    {
                        return "drager STATUS BATTERY, e.g. drager 2 80 (a gas alarm), or drager off";
                    }
                    // Manufacturer data of company 0x0157: the status byte and the battery.
                    BluetoothAdapter.DefaultAdapter.SetDeviceInRange(_DragerAddress, new byte[] { 5, 0xFF, 0x57, 0x01, status, charge }, -45);
                    return null;
                default:
                    return "unknown command; help lists them";
            }
        }

        private static T service<T>(string name) where T : Java.Lang.Object => (T)Android.App.Application.Context.GetSystemService(name);

        /// <summary>
        /// What an iBeacon advertises: flags, the Apple manufacturer data (type 0x02, length 0x15, UUID,
        /// major, minor, measured power) and its battery level as Battery Service data.
        /// </summary>
        private static byte[] iBeacon(Guid uuid, ushort major, ushort minor)
        {
            var id = Convert.FromHexString(uuid.ToString("N"));
            return new byte[] { 2, 0x01, 0x06, 26, 0xFF, 0x4C, 0x00, 0x02, 0x15 }.Concat(id)
                .Concat(new byte[] { (byte)(major >> 8), (byte)major, (byte)(minor >> 8), (byte)minor, 0xC5, 4, 0x16, 0x0F, 0x18, 100 }).ToArray();
        }

        /// <summary>The camera's frame of a QR code of that text, black on white.</summary>
        private static LuminanceSource qrCode(string text)
        {
            var matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, 200, 200);
            var pixels = new byte[matrix.Width * matrix.Height];
            for (var i = 0; i < pixels.Length; i++)
            {
                pixels[i] = matrix[i % matrix.Width, i / matrix.Width] ? (byte)0 : (byte)255;
            }
            return new RGBLuminanceSource(pixels, matrix.Width, matrix.Height, RGBLuminanceSource.BitmapFormat.Gray8);
        }

        private static bool same(string text, string typed) => string.Equals(text?.Trim(), typed.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>The first enabled control of that type whose text is the typed one.</summary>
        private static T find<T>(string typed, Func<T, string> text) where T : VisualElement =>
            controls().OfType<T>().FirstOrDefault(c => c.IsEnabled && same(text(c), typed));

        private static string tap(string typed)
        {
            if (Dialog.Front is AlertDialog dialog)
            {
                return dialog.Press(typed) ? null : "the dialog in front has nothing named " + typed;
            }
            var tabbed = chain().OfType<TabbedPage>().LastOrDefault();
            var tab = tabbed?.Children.FirstOrDefault(p => same(p.Title, typed));
            var item = chain().SelectMany(p => p.ToolbarItems).FirstOrDefault(t => same(t.Text, typed));
            var button = find<Button>(typed, b => b.Text);
            var cell = controls().OfType<Cell>().FirstOrDefault(c => cellTexts(c).Any(t => same(t, typed)));
            var imageButton = find<Xamarin.Forms.ImageButton>(typed, imageOf);
            var shown = controls().Where(c => c is Label || c is Image).FirstOrDefault(c => same(c is Image image ? imageOf(image) : ((Label)c).Text ?? ((Label)c).FormattedText?.ToString(), typed));
            var tappable = shown == null ? null : new Element[] { shown }.Concat(ancestors(shown)).OfType<View>()
                .FirstOrDefault(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            var link = controls().OfType<Label>().SelectMany(l => l.FormattedText?.Spans.Select(s => (Label: l, Span: s)) ?? new (Label, Span)[0])
                .FirstOrDefault(l => same(l.Span.Text, typed) && l.Span.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            // A finger hits whatever lies at one point. Here all candidates are found first, and
            // the first match wins in a fixed order: button, image button, link, list row, tap
            // gesture, tab, toolbar item.
            if (button != null)
            {
                // Press, release and click follow with no time between them, as one very short
                // touch.
                button.SendPressed();
                button.SendReleased();
                button.SendClicked();
            }
            else if (imageButton != null)
            {
                ((IButtonController)imageButton).SendPressed();
                ((IButtonController)imageButton).SendReleased();
                ((IButtonController)imageButton).SendClicked();
            }
            else if (link.Span != null)
            {
                link.Span.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(link.Label);
            }
            else if (cell?.Parent is ListView list)
            {
                list.NotifyRowTapped(((ITemplatedItemsView<Cell>)list).TemplatedItems.IndexOf(cell), cell);
            }
            else if (tappable != null)
            {
                tappable.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(tappable);
            }
            else if (tab != null)
            {
                tabbed.CurrentPage = tab;
            }
            else if (item != null)
            {
                ((IMenuItemController)item).Activate();
            }
            else
            {
                return "nothing to tap named " + typed;
            }
            return null;
        }

        private static IEnumerable<Element> ancestors(Element element)
        {
            for (var e = element.Parent; e != null && !(e is Page); e = e.Parent)
            {
                yield return e;
            }
        }

        /// <summary>
        /// The pages from the app's main page to the one in front: a modal page, a flyout page's menu
        /// while it is open or else its detail, a navigation page's current page, a tabbed page's tab.
        /// </summary>
        private static List<Page> chain()
        {
            var pages = new List<Page>();
            var main = Application.Current?.MainPage;
            for (var page = main?.Navigation.ModalStack.LastOrDefault() ?? main; page != null;)
            {
                pages.Add(page);
                page = page switch
                {
                    FlyoutPage flyout => flyout.IsPresented ? flyout.Flyout : flyout.Detail,
                    NavigationPage navigation => navigation.CurrentPage,
                    TabbedPage tabbed => tabbed.CurrentPage,
                    _ => null
                };
            }
            return pages;
        }

        /// <summary>
        /// The visible labels, buttons, entries, pickers, switches, check boxes, images, list cells and the camera of the
        /// page in front, in the order of its visual tree; the items of a carousel or collection are shown as
        /// their template lays them out. Those a finger cannot reach are left out unless all that is shown is asked for.
        /// </summary>
        private static List<Element> controls(bool shown = false)
        {
            var found = new List<Element>();
            var page = chain().LastOrDefault();
            if (page != null)
            {
                walk(page, found, shown);
            }
            return found;
        }

        private static void walk(Element element, List<Element> found, bool shown)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label _:
                case Button _:
                case Entry _:
                case Picker _:
                case LifecheckTimePickerView _:
                case WebView _:
                case Switch _:
                case CheckBox _:
                case Image _:
                case Xamarin.Forms.ImageButton _:
                case ZXingScannerView _:
                    found.Add(element);
                    return;
                case ListView list:
                    found.AddRange(((ITemplatedItemsView<Cell>)list).TemplatedItems);
                    return;
                case ItemsView items when items.ItemsSource != null:
                    foreach (var item in items.ItemsSource)
                    {
                        // Every item of the source is laid out from a freshly created template,
                        // including the ones a real collection would not have scrolled into view.
                        var view = item as View ?? items.ItemTemplate?.CreateContent() as View;
                        if (view != null && view != item)
                        {
                            view.BindingContext = item;
                        }
                        if (view != null)
                        {
                            walk(view, found, shown);
                        }
                    }
                    return;
            }
            var children = ((IElementController)element).LogicalChildren;
            foreach (var child in children)
            {
                // A view laid over it later in the same cells of a grid, visible and not input-transparent, takes its touches.
                if (shown || !(element is Grid) || !children.Skip(children.IndexOf(child) + 1).OfType<View>().Any(cover => covers(cover, (View)child)))
                {
                    walk(child, found, shown);
                }
            }
        }

        /// <summary>
        /// Only the grid cells are compared, not sizes, margins or alignment. A small view placed
        /// over the same cell therefore hides all of the view beneath it, even the parts a finger
        /// could still reach.
        /// </summary>
        private static bool covers(View cover, View under) => cover.IsVisible && !cover.InputTransparent
            && Grid.GetRow(cover) < Grid.GetRow(under) + Grid.GetRowSpan(under) && Grid.GetRow(under) < Grid.GetRow(cover) + Grid.GetRowSpan(cover)
            && Grid.GetColumn(cover) < Grid.GetColumn(under) + Grid.GetColumnSpan(under) && Grid.GetColumn(under) < Grid.GetColumn(cover) + Grid.GetColumnSpan(cover);

        private static IEnumerable<string> cellTexts(Cell cell)
        {
            var texts = new List<string>();
            if (cell is TextCell text)
            {
                texts.Add(text.Text);
                texts.Add(text.Detail);
            }
            else if (cell is ViewCell view && view.View != null)
            {
                var found = new List<Element>();
                walk(view.View, found, true);
                texts.AddRange(found.Select(textOf));
            }
            return texts.Where(t => !string.IsNullOrWhiteSpace(t));
        }

        /// <summary>A label's text; its links (tappable spans) in brackets.</summary>
        private static string textOf(Element element) => element switch
        {
            Label { FormattedText: { } formatted } => string.Concat(formatted.Spans.Select(s => s.GestureRecognizers.Count > 0 ? $"[{s.Text}]" : s.Text)),
            Label label => label.Text,
            Button button => button.Text,
            Entry entry => entry.Text,
            _ => null
        };

        private static string imageOf(Element image) => ((image as Image)?.Source as FileImageSource ?? (image as Xamarin.Forms.ImageButton)?.Source as FileImageSource)?.File;

        /// <summary>The label a switch or check box stands beside: the nearest one in its layout, or its parent's.</summary>
        private static string labelOf(Element toggle)
        {
            for (Element child = toggle, parent = toggle.Parent; parent is Layout<View> layout; child = parent, parent = parent.Parent)
            {
                var labels = layout.Children.OfType<Label>().Where(l => l.IsVisible && !string.IsNullOrWhiteSpace(l.Text)).ToList();
                var before = labels.LastOrDefault(l => layout.Children.IndexOf(l) < layout.Children.IndexOf((View)child));
                if ((before ?? labels.FirstOrDefault()) is Label label)
                {
                    return label.Text;
                }
            }
            return null;
        }

        /// <summary>The page in front as the user sees it, one line a control; the home screen while the app is not in front.</summary>
        private static string render()
        {
            if (!MainActivity.IsActive)
            {
                return "==== Home screen (the app is not in front) ====";
            }
            var pages = chain();
            if (pages.Count == 0)
            {
                return null;
            }
            var lines = new List<string> { $"==== {pages.Last().Title} ====" };
            var tabbed = pages.OfType<TabbedPage>().LastOrDefault();
            if (tabbed != null)
            {
                lines.Add("  tabs: " + string.Join(" | ", tabbed.Children.Select(p => p == tabbed.CurrentPage ? $"*{p.Title}*" : p.Title)));
            }
            var toolbar = pages.SelectMany(p => p.ToolbarItems).Where(t => !string.IsNullOrEmpty(t.Text)).ToList();
            if (toolbar.Count > 0)
            {
                lines.Add("  toolbar: " + string.Join(" ", toolbar.Select(t => $"[{t.Text}]")));
            }
            var shade = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
            lines.AddRange(shade.GetActiveNotifications().Select(n => $"  notification: {n.Notification.Title}: {n.Notification.Text}"));
            var controls = Program.controls(true);
            var toggleLabels = controls.Where(c => c is Switch || c is CheckBox).Select(labelOf).ToList();
            foreach (var control in controls)
            {
                var line = control switch
                {
                    Label label when toggleLabels.Contains(label.Text) => null,
                    Label label => textOf(label),
                    Button button => $"[{button.Text}]" + (button.IsEnabled ? "" : " (disabled)"),
                    Entry entry => $"<{entry.Placeholder}> {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}",
                    Picker picker => $"{picker.Title?.Trim()} v {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")} ({string.Join(" | ", picker.Items)})",
                    LifecheckTimePickerView times => $"v {(times.SelectedIndex >= 0 && times.SelectedIndex < times.Items.Count ? times.Items[times.SelectedIndex].Key : "")} ({string.Join(" | ", times.Items.Select(i => i.Key))})",
                    Switch sw => $"({(sw.IsToggled ? "on" : "off")}) {labelOf(sw)}",
                    CheckBox box => $"[{(box.IsChecked ? "x" : " ")}] {labelOf(box)}",
                    Cell cell => "- " + string.Join(" | ", cellTexts(cell)),
                    WebView web => "web page " + (web.Source as UrlWebViewSource)?.Url,
                    Xamarin.Forms.ImageButton image => $"[{imageOf(image)}]",
                    Image image when new Element[] { image }.Concat(ancestors(image)).OfType<View>().Any(v => v.GestureRecognizers.Count > 0) => $"[{imageOf(image)}]",
                    ZXingScannerView camera => "camera " + (camera.IsScanning ? "scanning" : "off"),
                    _ => null
                };
                if (!string.IsNullOrWhiteSpace(line))
                {
                    lines.Add("  " + line.Trim());
                }
            }
            if (Dialog.Front is AlertDialog dialog)
            {
                lines.Add($"  ---- {dialog.Title} ----");
                lines.AddRange(new[] { dialog.Message, (dialog.View as Android.Widget.EditText) is { } input ? $"<{input.Hint}> {input.Text}" : null }
                    .Concat(dialog.Items.Select(i => "- " + i)).Concat(dialog.Buttons.Select(b => $"[{b}]"))
                    .Where(l => !string.IsNullOrWhiteSpace(l)).Select(l => "  " + l));
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
