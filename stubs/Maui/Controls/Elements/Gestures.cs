// Stand-in for the Microsoft.Maui.Controls gesture recognizers the app uses: tap, drag and drop. Nothing is touched on this
// device, so each has a stand-in method (SendTapped, SendDrag) that does what a person's finger would.
using System.Windows.Input;

namespace Microsoft.Maui.Controls
{
    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter) => Parameter = parameter;
        public object Parameter { get; }
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);

        public event EventHandler<TappedEventArgs> Tapped;
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }

        // Stand-in: the view (or span) carrying this recognizer is tapped as many times as required.
        public void SendTapped(Element sender)
        {
            if (sender is VisualElement { IsEnabled: false }) return;
            // Tapped is raised before Command runs here, while MAUI's TapGestureRecognizer runs
            // the command first and raises Tapped after it.
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }
    }

    public class DataPackage
    {
        public string Text { get; set; }
        public ImageSource Image { get; set; }
        public Dictionary<string, object> Properties { get; } = new();
    }

    public class DragStartingEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
        public DataPackage Data { get; } = new();
    }

    public class DropEventArgs : EventArgs
    {
        public DropEventArgs(DataPackage data) => Data = data;
        public DataPackage Data { get; }
        public bool Handled { get; set; }
    }

    public class DragGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CanDragProperty = BindableProperty.Create(nameof(CanDrag), typeof(bool), typeof(DragGestureRecognizer), true);
        public static readonly BindableProperty DragStartingCommandProperty = BindableProperty.Create(nameof(DragStartingCommand), typeof(ICommand), typeof(DragGestureRecognizer));
        public static readonly BindableProperty DragStartingCommandParameterProperty = BindableProperty.Create(nameof(DragStartingCommandParameter), typeof(object), typeof(DragGestureRecognizer));

        public event EventHandler<DragStartingEventArgs> DragStarting;
        public bool CanDrag { get => (bool)GetValue(CanDragProperty); set => SetValue(CanDragProperty, value); }
        public ICommand DragStartingCommand { get => (ICommand)GetValue(DragStartingCommandProperty); set => SetValue(DragStartingCommandProperty, value); }
        public object DragStartingCommandParameter { get => GetValue(DragStartingCommandParameterProperty); set => SetValue(DragStartingCommandParameterProperty, value); }

        // Stand-in: a person presses `from` (or its nearest ancestor that can be dragged) and lets go over `to` (or its nearest
        // ancestor that takes drops). The drag starts (command, then DragStarting with the data), then the drop lands (command, then Drop). False when
        // nothing there can be dragged or dropped on, or the drag was cancelled.
        public static bool SendDrag(Element from, Element to)
        {
            var drag = Nearest<DragGestureRecognizer>(from, d => d.CanDrag);
            var drop = Nearest<DropGestureRecognizer>(to, d => d.AllowDrop);
            if (drag == null || drop == null) return false;
            Run(drag.DragStartingCommand, drag.DragStartingCommandParameter);
            var args = new DragStartingEventArgs();
            if (drag.Parent is Label l) args.Data.Text = l.Text;
            if (drag.Parent is Image i) args.Data.Image = i.Source;
            drag.DragStarting?.Invoke(drag, args);
            if (args.Cancel) return false;
            Run(drop.DropCommand, drop.DropCommandParameter);
            // MAUI also raises DragOver on the drop recognizer before the drop and DropCompleted
            // on the drag recognizer after it. Neither event exists in this stub.
            drop.SendDrop(new DropEventArgs(args.Data));
            return true;
        }

        static T Nearest<T>(Element e, Func<T, bool> ok) where T : GestureRecognizer
        {
            for (; e != null; e = e.Parent)
                if (e is View v && v.IsEnabled && v.GestureRecognizers.OfType<T>().FirstOrDefault(ok) is { } g) return g;
            return null;
        }

        static void Run(ICommand c, object p)
        {
            if (c?.CanExecute(p) == true) c.Execute(p);
        }
    }

    public class DropGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty AllowDropProperty = BindableProperty.Create(nameof(AllowDrop), typeof(bool), typeof(DropGestureRecognizer), true);
        public static readonly BindableProperty DropCommandProperty = BindableProperty.Create(nameof(DropCommand), typeof(ICommand), typeof(DropGestureRecognizer));
        public static readonly BindableProperty DropCommandParameterProperty = BindableProperty.Create(nameof(DropCommandParameter), typeof(object), typeof(DropGestureRecognizer));

        public event EventHandler<DropEventArgs> Drop;
        public bool AllowDrop { get => (bool)GetValue(AllowDropProperty); set => SetValue(AllowDropProperty, value); }
        public ICommand DropCommand { get => (ICommand)GetValue(DropCommandProperty); set => SetValue(DropCommandProperty, value); }
        public object DropCommandParameter { get => GetValue(DropCommandParameterProperty); set => SetValue(DropCommandParameterProperty, value); }
        /// <summary>
        /// This stub raises only Drop and never reads Handled. In MAUI, when no handler sets
        /// Handled, the dropped text or image is written into the Label, Entry or Image that holds
        /// the recognizer.
        /// </summary>
        internal void SendDrop(DropEventArgs args) => Drop?.Invoke(this, args);
    }
}
