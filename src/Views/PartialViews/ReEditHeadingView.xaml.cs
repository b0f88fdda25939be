/*
 * Mopups popup for renaming a heading: the callback, name and id pass to a ReEditHeadingVM bound
 * as context.
 */
using Mopups.Pages;
using SOLNERIO.ViewModels.PartialView;

namespace SOLNERIO.Views.PartialViews;

public partial class ReEditHeadingView : PopupPage
{
    Action<string> callBack;
    string headingname;
    int listid;

    public ReEditHeadingView(Action<string> callBack, string name, int id)
    {
        InitializeComponent();
        this.callBack = callBack;
        headingname = name;
        listid = id;
        BindingContext = new ReEditHeadingVM(callBack, name, id);
    }

    protected override void OnAppearing()
    {
        // Focusing the entry on appearing lets the user type a new name at once.
        RenameEntry.Focus();
    }
}
