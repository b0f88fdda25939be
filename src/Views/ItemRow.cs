using System.Windows.Input;
using SOLNERIO.Controls;

namespace SOLNERIO.Views
{
    // What the code-built pages' list templates are made of: texts bound to the item, and buttons that run a command with the item.
    static class ItemRow
    {
        public static Label Text(string path, string visiblePath = null)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path);
            if (visiblePath != null) label.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return label;
        }

        // A button showing the item's textPath, or text when textPath is null.
        public static SfButton Button(string textPath, string text, ICommand command)
        {
            var button = new SfButton { Text = text, Command = command };
            if (textPath != null) button.SetBinding(Label.TextProperty, textPath);
            button.SetBinding(SfButton.CommandParameterProperty, ".");
            return button;
        }

        public static StackLayout Row(params View[] views)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10 };
            foreach (var view in views) row.Children.Add(view);
            return row;
        }
    }
}
