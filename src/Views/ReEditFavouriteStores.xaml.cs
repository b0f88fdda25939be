/*
 * Fills the view model's six numbered store slots from the first six entries of the given
 * collection, then passes the collection to RemoveSelectedValuesPack.
 */
using System.Collections.ObjectModel;
using SOLNERIO.Models;

namespace SOLNERIO.Views;

// The profile's favourite stores to change: the chosen ones fill the six places, the others are listed to drag in.
public partial class ReEditFavouriteStores : ContentPage
{
    public ReEditFavouriteStores(ObservableCollection<SelectedFavouriteStores> selectedFavouriteStores)
    {
        InitializeComponent();
        // A null argument is taken as no stores, leaving all six slots empty.
        var s = selectedFavouriteStores ?? new ObservableCollection<SelectedFavouriteStores>();
        // Past the end a slot gets a null name and id 0; with two stores, slots three to six do.
        string Name(int i) => i < s.Count ? s[i].Bannername : null;
        int Id(int i) => i < s.Count ? s[i].Bannerid : 0;
        // Id 0 marks an empty slot: its Optional flag is set instead of its Choice flag.
        vm.FirstChoice = Name(0); vm.FirstId = Id(0); vm.IsFirstChoiceVisible = Id(0) != 0; vm.IsFirstOptionalVisible = Id(0) == 0;
        vm.SecondChoice = Name(1); vm.SecondId = Id(1); vm.IsSecondChoiceVisible = Id(1) != 0; vm.IsSecondOptionalVisible = Id(1) == 0;
        vm.ThirdChoice = Name(2); vm.ThirdId = Id(2); vm.IsThirdChoiceVisible = Id(2) != 0; vm.IsThirdOptionalVisible = Id(2) == 0;
        vm.FourthChoice = Name(3); vm.FourthId = Id(3); vm.IsFourthChoiceVisible = Id(3) != 0; vm.IsFourthOptionalVisible = Id(3) == 0;
        vm.FifthChoice = Name(4); vm.FifthId = Id(4); vm.IsFifthChoiceVisible = Id(4) != 0; vm.IsFifthOptionalVisible = Id(4) == 0;
        vm.SixthChoice = Name(5); vm.SixthId = Id(5); vm.IsSixthChoiceVisible = Id(5) != 0; vm.IsSixthOptionalVisible = Id(5) == 0;
        vm.RemoveSelectedValuesPack(s);
    }
}
