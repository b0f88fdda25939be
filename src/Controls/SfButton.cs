/*
 * Makes a Label tappable through one TapGestureRecognizer added in the constructor; each tap
 * raises Clicked first, then runs Command with CommandParameter. Both are bindable, so a list
 * template can bind them to its item.
 */
using System.Windows.Input;

namespace SOLNERIO.Controls
{
    // The app's own plain button (in place of Syncfusion's SfButton): a text that, tapped, raises Clicked and runs Command.
    public class SfButton : Label
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfButton));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SfButton));

        public SfButton()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                Clicked?.Invoke(this, EventArgs.Empty);
                // Runs only when Command is set and CanExecute accepts the parameter; Clicked has
                // already fired by then either way.
                if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
            };
            GestureRecognizers.Add(tap);
        }

        public event EventHandler Clicked;
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    }
}
