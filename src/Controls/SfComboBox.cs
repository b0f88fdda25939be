using System.Windows.Input;

namespace SOLNERIO.Controls
{
    // The app's own plain drop-down (in place of Syncfusion's SfComboBox): a Picker titled with DefaultText whose items may be
    // written inside it; picking an item runs SelectionChangedCommand with it, and the box is then ready to pick again.
    [ContentProperty(nameof(Items))]
    public class SfComboBox : Picker
    {
        public static readonly BindableProperty SelectionChangedCommandProperty = BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SfComboBox));

        public SfComboBox() => SelectedIndexChanged += (s, e) =>
        {
            if (SelectedItem == null || SelectionChangedCommand?.CanExecute(SelectedItem) != true) return;
            SelectionChangedCommand.Execute(SelectedItem);
            SelectedIndex = -1;
        };

        public ICommand SelectionChangedCommand { get => (ICommand)GetValue(SelectionChangedCommandProperty); set => SetValue(SelectionChangedCommandProperty, value); }
        public string DefaultText { get => Title; set => Title = value; }
    }
}
