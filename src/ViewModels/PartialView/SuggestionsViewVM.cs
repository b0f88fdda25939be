/*
 * Drives a brand suggestion popup. Typing more than two characters into SearchText queries the
 * local database for "brand" suggestions and fills SuggestionItemSource, while shorter text clears
 * the list. Tapping a suggestion hands it to the callback given to the constructor and closes the
 * popup, and CancelCommand closes it without making a choice. Changes to the collection made while
 * searching are dispatched to the main thread.
 */
using CommunityToolkit.Maui.Core;
using Mopups.Services;
using System.Collections.ObjectModel;
using SOLNERIO.Database;
using SOLNERIO.Models;
using SOLNERIO.Utilities;

namespace SOLNERIO.ViewModels.PartialView
{
    public class SuggestionsViewVM : BindableObject
    {
        private string selectedBrandName;
        public string SelectedBrandName
        {
            get { return selectedBrandName; }
            set
            {
                selectedBrandName = value;
                OnPropertyChanged("SelectedBrandName");
            }
        }

        private int selectedBrandId;

        /// <summary>
        /// Receives the suggestion the user taps.
        /// </summary>
        private Action<SuggestionsModel> callBack;

        private ObservableCollection<SuggestionsModel> suggestionItemSourcemyVar;
        public ObservableCollection<SuggestionsModel> SuggestionItemSource
        {
            get
            {
                return suggestionItemSourcemyVar;
            }
            set
            {
                suggestionItemSourcemyVar = value;
                OnPropertyChanged("SuggestionItemSource");
            }
        }

        private string searchText;
        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                searchText = value;
                OnPropertyChanged("SearchText");

                // Example: "ab" clears the list, while "abc" (three characters) and every longer
                // text run a fresh lookup on each change.
                if (!string.IsNullOrEmpty(SearchText) && SearchText.Count() > 2)
                {
                    ManageSuggestions(SearchText);
                }
                else
                {
                    SuggestionItemSource.Clear();
                }
            }
        }

        private bool isSuggestionsVisible;
        public bool IsSuggestionsVisible
        {
            get { return isSuggestionsVisible; }
            set
            {
                isSuggestionsVisible = value;
                OnPropertyChanged("IsSuggestionsVisible");
            }
        }

        /// <summary>
        /// Creates the empty collection before anything else, so the SearchText setter always has a
        /// collection to clear or fill.
        /// </summary>
        public SuggestionsViewVM(Action<SuggestionsModel> callBack, SuggestionsModel suggestionsModel)
        {
            try
            {
                this.callBack = callBack;
                this.SuggestionItemSource = new ObservableCollection<SuggestionsModel>();
                this.IsSuggestionsVisible = false;
                SelectedBrandName = string.Empty;
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
        }

        /// <summary>
        /// Clears the current items and then adds one SuggestionsModel per matching database row.
        /// Both the clear and each add go through MainThread.BeginInvokeOnMainThread, so the
        /// collection bound to the view is only changed on the main thread.
        /// </summary>
        public void ManageSuggestions(string name)
        {
            try
            {
                new ObservableCollection<SuggestionsModel>();
                if (SuggestionItemSource != null)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        SuggestionItemSource.Clear();
                    });
                }
                var vm = (LatestSuggestion)BindingContext;

                // The lookup uses the trimmed text and the "brand" type. A null or empty result
                // leaves the list cleared.
                List<LatestSuggestion> brands = DataBaseMethods.Instance.LatestSuggetion(name.Trim(), "brand");
                if (brands != null && brands.Count > 0)
                {
                    foreach (var item in brands)
                    {
                        // Each database row is copied into a new SuggestionsModel, with Primary_id
                        // as Id and Value as the displayed text.
                        SuggestionsModel suggestionsModel = new SuggestionsModel();
                        suggestionsModel.Id = item.Primary_id;
                        suggestionsModel.SuggestionText = item.Value;
                        suggestionsModel.Type = item.Type;
                        suggestionsModel.Upc_count = item.Upc_count;
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            SuggestionItemSource.Add(suggestionsModel);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
        }

        public Command CancelCommand => cancelCommand ?? (cancelCommand = new Command(async () =>
        {
            try
            {
                await MopupService.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
        }));
        private Command cancelCommand;

        /// <summary>
        /// The command parameter is the tapped item. If it is not a SuggestionsModel, the callback
        /// receives null. The callback runs before the popup is popped, so the caller gets the
        /// choice even if closing then throws.
        /// </summary>
        public Command SuggestionsTapCommand => suggestionsTapCommand ?? (suggestionsTapCommand = new Command(async (e) =>
        {
            try
            {
                Utility.HideKeyboard();
                SuggestionsModel vm = e as SuggestionsModel;
                this.IsSuggestionsVisible = false;
                callBack.Invoke(vm);
                await MopupService.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
        }));
        private Command suggestionsTapCommand;
    }
}
