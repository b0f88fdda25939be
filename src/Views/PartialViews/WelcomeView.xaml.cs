namespace SOLNERIO.Views.PartialViews;

// Shown over the home page until the person registers or declines (preference WFlag).
public partial class WelcomeView : ContentView
{
    public WelcomeView() => InitializeComponent();

    void OnSkip(object sender, EventArgs e)
    {
        Preferences.Set("WFlag", true);
        IsVisible = false;
    }
}
