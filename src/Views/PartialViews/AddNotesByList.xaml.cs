using Mopups.Pages;
using SOLNERIO.ViewModels.PartialView;

namespace SOLNERIO.Views.PartialViews;

// Popup to write the open list's notes; the saved text is handed back to the caller.
public partial class AddNotesByList : PopupPage
{
    public AddNotesByList(Action<string> callBack)
    {
        InitializeComponent();
        // Each popup gets its own view model holding this caller's callback.
        BindingContext = new AddNotesByListVm(callBack);
    }
}
