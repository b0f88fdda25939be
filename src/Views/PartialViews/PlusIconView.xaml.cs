namespace SOLNERIO.Views.PartialViews;

/// <summary>
/// This view displays the PlusIconView to the users on the applications
/// </summary>
public partial class PlusIconView : ContentView
{
    /// <summary>
    /// This constructor initializes the view
    /// </summary>
    public PlusIconView()
	{
		// Builds the content declared in XAML; without it the view stays empty.
		this.InitializeComponent();
	}
}
