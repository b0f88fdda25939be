/*
 * Fills a page's view model from the first three entries of a selected value pack collection. The
 * constructor queues the binding on the main thread. Each entry's id decides whether its choice or
 * its optional element is shown. The whole collection is then handed to the view model's
 * RemoveSelectedValuesPack.
 */
namespace SOLNERIO.Views;
using System.Collections.ObjectModel;
using SOLNERIO.Models;
using SOLNERIO.ViewModels;

[XamlFilePath("Views\\ReEditValuesPacks.xaml")]
public partial class ReEditValuesPacks : ContentPage
{
    public ReEditValuesPacks(ObservableCollection<SelectedValuesPackModel> selectedValuesPackModel)
    {
        // The page is built from its XAML before the binding below is queued.
        InitializeComponent();

        #pragma warning disable CA1416
        // The binding is queued on the main thread rather than awaited, so the constructor returns
        // before the view model is filled. The CA1416 platform-compatibility warning is suppressed
        // only around this call.
        MainThread.BeginInvokeOnMainThread(async () => 
        {
            await BindValuePacksData(selectedValuesPackModel);
        });
        #pragma warning restore CA1416
    }

    public async Task BindValuePacksData(ObservableCollection<SelectedValuesPackModel> selectedValuesPackModel)
    {
        // A null or empty collection leaves the view model untouched and skips the removal call.
        if (selectedValuesPackModel != null)
        {
            if (selectedValuesPackModel.Count > 0)
            {
                // Id zero marks an empty slot. For example, ValuePackId 0 hides the choice and
                // shows the optional element, while id 5 does the opposite. The id and name are
                // copied in both cases.
                if (selectedValuesPackModel[0].ValuePackId != 0)
                {
                    vm.FirstId = selectedValuesPackModel[0].ValuePackId;
                    vm.FirstChoice = selectedValuesPackModel[0].ValuePackName;
                    vm.IsFirstChoiceVisible = true;
                    vm.IsFirstOptionalVisible = false;
                }
                else
                {
                    vm.FirstId = selectedValuesPackModel[0].ValuePackId;
                    vm.FirstChoice = selectedValuesPackModel[0].ValuePackName;                    
                    vm.IsFirstChoiceVisible = false;
                    vm.IsFirstOptionalVisible = true;
                }

                // Slots two and three follow the same rule, read from indexes 1 and 2.
                if (selectedValuesPackModel[1].ValuePackId != 0)
                {
                    vm.SecondId = selectedValuesPackModel[1].ValuePackId;
                    vm.SecondChoice = selectedValuesPackModel[1].ValuePackName;
                    vm.IsSecondChoiceVisible = true;
                    vm.IsSecondOptionalVisible = false;
                }
                else
                {
                    vm.SecondId = selectedValuesPackModel[1].ValuePackId;
                    vm.SecondChoice = selectedValuesPackModel[1].ValuePackName;                    
                    vm.IsSecondChoiceVisible = false;
                    vm.IsSecondOptionalVisible = true;
                }

                if (selectedValuesPackModel[2].ValuePackId != 0)
                {
                    vm.ThirdId = selectedValuesPackModel[2].ValuePackId;
                    vm.ThirdChoice = selectedValuesPackModel[2].ValuePackName;
                    vm.IsThirdChoiceVisible = true;
                    vm.IsThirdOptionalVisible = false;
                }
                else
                {
                    vm.ThirdId = selectedValuesPackModel[2].ValuePackId;
                    vm.ThirdChoice = selectedValuesPackModel[2].ValuePackName;                    
                    vm.IsThirdChoiceVisible = false;
                    vm.IsThirdOptionalVisible = true;
                }

                // This runs only after all three slots are set, and receives the same collection
                // that was passed in.
                await vm.RemoveSelectedValuesPack(selectedValuesPackModel);
            }
        }
    }
}
