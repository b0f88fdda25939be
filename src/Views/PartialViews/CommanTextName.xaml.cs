namespace SOLNERIO.Views.PartialViews;

// The name of a row in a product list.
public partial class CommanTextName : Label
{
    /// <summary>
    /// This label has no code of its own; its look comes from XAML.
    /// </summary>
    public CommanTextName() => InitializeComponent();
}
