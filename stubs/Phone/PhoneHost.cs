// The device host: starts the app as Android starts it and carries out a person's commands on what is on screen.
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using Android.Runtime;
using BarcodeScanner.Mobile;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Mopups.Services;

namespace SOLNERIO.Phone
{
    /// <summary>
    /// Drives the app from text commands. Start builds MainApplication and MainActivity on the
    /// calling thread, which becomes the main thread. Run splits a command, finds its target by
    /// x:Name or text on the top popup, modal or navigation page, acts on it and then calls Settle.
    /// Settle keeps running queued main-thread work until the timeout passes, or until three rounds
    /// in a row meet all of these: nothing ran, no HTTP request counted from the System.Net.Http
    /// diagnostic events is in flight, the thread pool queue is empty, and the printed screen and
    /// dialog count are unchanged.
    /// </summary>
    public sealed class PhoneHost : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int inFlight;
        readonly TextWriter _out;

        public PhoneHost(TextWriter output)
        {
            _out = output;
            DeviceHost.Output += line => _out.WriteLine(line);
            DiagnosticListener.AllListeners.Subscribe(this);
        }

        public MainApplication MainApplication { get; private set; }
        public MainActivity Activity { get; private set; }
        public Application App => Application.Current;

        /// <summary>Creates MainApplication and MainActivity as Android would, then starts the App; this thread is its main thread.</summary>
        public void Start()
        {
            DeviceHost.BecomeMainThread();
            MainApplication = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            MainApplication.OnCreate();
            var app = MainApplication.Application;
            Activity = new MainActivity();
            Activity.PerformCreate(MainApplication);
            app.SendStart();
            Settle();
        }

        /// <summary>The page on top: the top popup, else the top modal page, else the navigation page's current page.</summary>
        public Page TopPage
        {
            get
            {
                var popup = MopupService.Instance.PopupStack.LastOrDefault();
                if (popup != null) return popup;
                var main = App?.MainPage;
                if (main == null) return null;
                if (main.Navigation.ModalStack.Count > 0) return main.Navigation.ModalStack[^1];
                return main is NavigationPage nav ? nav.CurrentPage : main;
            }
        }

        /// <summary>Carries out one command line; false when the app is to close.</summary>
        public bool Run(string line)
        {
            var parts = (line ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            try
            {
                switch (parts[0])
                {
                    case "quit": return false;
                    case "screen": _out.Write(Screen()); return true;
                    case "tap": Tap(Find(Rest(parts, 1))); break;
                    case "type": Type(Find(parts[1]), parts.Length > 2 ? parts[2] : ""); break;
                    case "enter": Enter(Find(Rest(parts, 1))); break;
                    case "pick": Pick(Find(parts[1]), parts.Length > 2 ? parts[2] : ""); break;
                    case "check": Check(Find(Rest(parts, 1))); break;
                    case "scan": Scan(Rest(parts, 1)); break;
                    case "say": DeviceHost.SpokenTexts.Enqueue(Rest(parts, 1)); break;
                    case "photo": DeviceHost.Photos.Enqueue(Rest(parts, 1)); break;
                    case "drag": if (!DragGestureRecognizer.SendDrag(Find(parts[1]), Find(parts[2]))) _out.WriteLine("nothing to drag there"); break;
                    case "back": Activity.OnBackPressed(); break;
                    case "answer": Answer(Rest(parts, 1)); break;
                    default: _out.WriteLine("unknown command: " + parts[0]); return true;
                }
            }
            catch (Exception ex)
            {
                _out.WriteLine("error: " + ex.Message);
            }
            Settle();
            return !DeviceHost.Closed;
        }

        static string Rest(string[] parts, int from) => string.Join(' ', parts.Skip(from));

        void Answer(string button)
        {
            var dialog = DeviceHost.LastDialog ?? throw new InvalidOperationException("no dialog is open");
            dialog.Answer(button);
        }

        /// <summary>Runs the main thread's work until no request is in flight, none is queued and the screen has stopped changing.</summary>
        public void Settle(int timeoutMs = 15000)
        {
            var watch = Stopwatch.StartNew();
            string last = null;
            int quiet = 0;
            while (watch.ElapsedMilliseconds < timeoutMs && quiet < 3)
            {
                var ran = DeviceHost.RunMainThread(100);
                string now;
                try { now = Screen() + DeviceHost.Dialogs.Count; } catch { now = null; }
                quiet = !ran && Volatile.Read(ref inFlight) == 0 && ThreadPool.PendingWorkItemCount == 0 && now != null && now == last ? quiet + 1 : 0;
                last = now;
            }
        }

        // ---- what is on screen ----

        public string Screen()
        {
            var sb = new StringBuilder();
            var page = TopPage;
            if (page == null) return "(no page)\n";
            Write(sb, page, 0, page);
            lock (DeviceHost.Dialogs)
                foreach (var d in DeviceHost.Dialogs) sb.AppendLine("dialog " + d);
            return sb.ToString();
        }

        void Write(StringBuilder sb, Element e, int depth, Element root)
        {
            if (e is VisualElement v && !v.IsVisible) return;
            var name = NameOf(e, root);
            var text = TextOf(e);
            if (e is Page || name != null || text != null || e is Layout || e is ICollectionHost)
            {
                sb.Append(' ', depth * 2).Append(e.GetType().Name);
                if (name != null) sb.Append(" #").Append(name);
                if (text != null) sb.Append(" \"").Append(text).Append('"');
                sb.AppendLine();
                depth++;
            }
            foreach (var child in e.LogicalChildren.ToList()) Write(sb, child, depth, root);
        }

        static string NameOf(Element e, Element root) => string.IsNullOrEmpty(e.StyleId) ? null : e.StyleId;

        static string TextOf(Element e) => e switch
        {
            Label l when l.FormattedText != null => string.Concat(l.FormattedText.Spans.Select(s => s.Text)),
            Label l => l.Text,
            Span sp when !string.IsNullOrWhiteSpace(sp.Text) => sp.Text.Trim(),
            Entry en => string.IsNullOrEmpty(en.Text) ? (en.Placeholder == null ? null : "[" + en.Placeholder + "]") : en.Text,
            Editor ed => ed.Text,
            CheckBox c => c.IsChecked ? "[x]" : "[ ]",
            Image i when i.Source != null && !i.Source.IsEmpty => "(" + i.Source + ")",
            Picker p => p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : p.SelectedItem?.ToString() ?? "[" + p.Title + "]",
            _ => null,
        };

        /// <summary>Finds a visible element by x:Name, else by its text, on the top page; "KEY[N]" takes the Nth of several matches.</summary>
        public Element Find(string key)
        {
            var page = TopPage ?? throw new InvalidOperationException("no page");
            // Visible only means IsVisible holds on the element and each ancestor, so an element
            // scrolled off screen or covered by another is still found, which a person on a device
            // could not reach.
            var all = Visible(page).ToList();
            var nth = Regex.Match(key, @"^(.+?)\s*\[(\d+)\]$");
            if (nth.Success) key = nth.Groups[1].Value;
            var matches = new[]
            {
                all.Where(e => e.StyleId == key).ToList(),
                all.Where(e => string.Equals(TextOf(e), key, StringComparison.OrdinalIgnoreCase)).ToList(),
                all.Where(e => TextOf(e)?.Contains(key, StringComparison.OrdinalIgnoreCase) == true).ToList(),
            }.FirstOrDefault(m => m.Count > 0);
            return matches?.ElementAtOrDefault(nth.Success ? int.Parse(nth.Groups[2].Value) - 1 : 0)
                ?? throw new InvalidOperationException("nothing on screen is named or reads: " + key + (nth.Success ? $" [{nth.Groups[2].Value}]" : ""));
        }

        static IEnumerable<Element> Visible(Element e)
        {
            if (e is VisualElement v && !v.IsVisible) yield break;
            yield return e;
            foreach (var c in e.LogicalChildren.ToList())
                foreach (var d in Visible(c)) yield return d;
        }

        // ---- what a person does ----

        static void Tap(Element e)
        {
            // IsEnabled is not checked, so a disabled element still reacts here, unlike a tap on a
            // device.
            for (var x = e; x != null; x = x.Parent)
            {
                if (x is CheckBox c) { c.IsChecked = !c.IsChecked; return; }
                var taps = (x as View)?.GestureRecognizers ?? (x as Span)?.GestureRecognizers;
                if (taps != null && taps.OfType<TapGestureRecognizer>().Any())
                {
                    foreach (var t in taps.OfType<TapGestureRecognizer>().ToList()) t.SendTapped(x as View ?? x.Parent?.Parent as View);
                    return;
                }
                if (x.Parent is ICollectionHost items && items.TrySelect(x)) return;
            }
            throw new InvalidOperationException("nothing to tap there");
        }

        static void Type(Element e, string text)
        {
            if (e is not InputView input) throw new InvalidOperationException("not a text box");
            // The whole text is set in one step, so TextChanged fires once rather than once per
            // keystroke. IsEnabled and IsReadOnly are not checked, though a person could not type
            // into such a box.
            input.Text = text;
        }

        static void Enter(Element e)
        {
            if (e is not Entry entry) throw new InvalidOperationException("not a text box");
            entry.SendCompleted();
        }

        static void Pick(Element e, string item)
        {
            if (e is Picker p)
            {
                var i = p.Items.ToList().FindIndex(o => string.Equals(o, item, StringComparison.OrdinalIgnoreCase));
                if (i < 0) throw new InvalidOperationException("no such item: " + item);
                p.SelectedIndex = i;
                return;
            }
            throw new InvalidOperationException("not a picker");
        }

        static void Check(Element e)
        {
            if (e is CheckBox c) c.IsChecked = !c.IsChecked;
            else Tap(e);
        }

        void Scan(string barcode)
        {
            var camera = Visible(TopPage).OfType<CameraView>().FirstOrDefault()
                ?? throw new InvalidOperationException("no camera on screen");
            camera.Detect(barcode);
        }

        // ---- requests in flight (System.Net.Http's diagnostic events); one sent off the main thread leaves once it caught up ----

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start") { Interlocked.Increment(ref inFlight); DeviceHost.CatchUpMainThread(); }
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref inFlight);
        }

        void IObserver<DiagnosticListener>.OnCompleted() { }
        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
        void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }
    }
}
