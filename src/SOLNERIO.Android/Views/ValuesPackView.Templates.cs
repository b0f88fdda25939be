namespace SOLNERIO.Views;

// A values pack to drag into one of the three places.
public partial class ValuesPackView
{
    object LoadValuesPackTemplate()
    {
        var name = ItemRow.Text("Name");
        var drag = new DragGestureRecognizer { DragStartingCommand = vm.DragStartingCommand };
        drag.SetBinding(DragGestureRecognizer.DragStartingCommandParameterProperty, ".");
        name.GestureRecognizers.Add(drag);
        return name;
    }
}
