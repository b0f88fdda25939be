using SOLNERIO.ViewModels;

namespace SOLNERIO.Views;

// The rows of the profile's values packs and favourite stores.
public partial class ProfileView
{
    ProfileViewModel vm;

    /// <summary>
    /// Values pack rows show only the ValuePackName of each item.
    /// </summary>
    object CreateValuesPackTemplate() => ItemRow.Text("ValuePackName");

    object CreateFavouriteStoreTemplate() => ItemRow.Text("Bannername");
}
