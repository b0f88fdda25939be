namespace SOLNERIO.Views;

// The values packs are fetched when the page first shows; each is a name to drag into one of the three places.
public partial class ValuesPackView
{
    bool packsRequested;

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The flag is set before the call, so showing the page again never starts a second fetch.
        if (packsRequested) return;
        packsRequested = true;
        _ = vm.ManageValuesPack();
    }

    object LoadValuesPackTemplate()
    {
        var name = ItemRow.Text("Name");
        var drag = new DragGestureRecognizer { DragStartingCommand = vm.DragStartingCommand };
        // The path "." passes the row's whole binding context as the drag parameter.
        drag.SetBinding(DragGestureRecognizer.DragStartingCommandParameterProperty, ".");
        name.GestureRecognizers.Add(drag);
        return name;
    }
}
