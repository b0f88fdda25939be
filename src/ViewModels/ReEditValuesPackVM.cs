/*
 * Backs a page where the user ranks up to three values packs by drag and drop, and then saves that
 * ranking. ManageValuesPack loads the available packs from the server into ChooseValuesPack. Each
 * pack carries DragStartingCommand, and the three slots (First, Second, Third) each hold a name
 * and an id. Drag-start commands record where a drag began, in dragEvent or the IsDragFrom flags,
 * and the drop commands read that state to swap slots, fill a slot from the list or return a slot
 * to the list. The choice setters keep the visibility flags and BackgroundColor in step.
 * CommandFavoriteStores runs CheckValuesPack and then SaveValuesPack, and problems surface through
 * IsAlertOk and DisplayAlertOkMessage.
 */
using BarcodeScanner.Mobile;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using System.Collections.ObjectModel;
using System.Windows.Input;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO.ViewModels
{
    /// <summary>
    /// Members used here but not declared in this class, such as IsLoader, IsBusyTask,
    /// DisplayAlertOkMessage, DisableMainGrid, amd, Vibrate, PushAsync and CheckInternet, are
    /// inherited from BaseViewModel.
    /// </summary>
    public class ReEditValuesPackVM : BaseViewModel
    {
        //Fields
        #region FIELDS

        private ValuesPackModel dragEvent;

        /// <summary>
        /// Marks which slot a drag began in. The slot drag-start commands set these, and
        /// DragStartingCommand clears all three so that a drag from the list is told apart from a
        /// drag from a slot. Each drop command tests them in a fixed order and clears the one it
        /// acts on.
        /// </summary>
        private bool IsDragFromFirst;
        private bool IsDragFromSecond;
        private bool IsDragFromThird;

        /// <summary>
        /// Display names for the three ranked slots. Null or empty means the slot is empty, and
        /// every emptiness check in this class uses string.IsNullOrEmpty.
        /// </summary>
        private string firstChoice;
        private string secondChoice;
        private string thirdChoice;

        /// <summary>
        /// Whether each slot shows its chosen name. After a choice setter runs, each of these is
        /// the opposite of the matching Optional flag.
        /// </summary>
        private bool isFirstChoiceVisible;
        private bool isSecondChoiceVisible;
        private bool isThirdChoiceVisible;

        /// <summary>
        /// Whether each slot shows its empty placeholder. The matching choice setter sets this to
        /// true exactly when that slot's name is null or empty.
        /// </summary>
        private bool isFirstOptionalVisible;
        private bool isSecondOptionalVisible;
        private bool isThirdOptionalVisible;

        private string id;

        /// <summary>
        /// Server ids paired with the three slot names; every swap and move updates a name and its
        /// id together. ListDropOverCommand writes 0 into a slot it empties, and SaveValuesPack
        /// sends these values as strings.
        /// </summary>
        private int firstId;
        private int secondId;
        private int thirdId;

        private bool isAlertOk;
        /// <summary>
        /// Set to true when the last fetch did not produce a usable list, so that CommandOk fetches
        /// again after the alert is dismissed. A successful fetch sets it back to false.
        /// </summary>
        private bool dataFetchFlag;

        /// <summary>
        /// Holds an AppResource string. The success value is used while at least one slot is
        /// filled, and BtnBackgrund is used when all three are empty.
        /// </summary>
        private string backgroundColor;

        /// <summary>
        /// Packs still available for dragging. ManageValuesPack replaces the whole collection,
        /// while the drop commands add and remove items in place so the bound view updates item by
        /// item.
        /// </summary>
        private ObservableCollection<ValuesPackModel> chooseValuesPack;
        #endregion

        //Properties
        #region PROPERTIES

        public string FirstChoice
        {
            // Holds the top-ranked slot's name; its setter also recomputes that slot's visibility
            // flags and BackgroundColor.
            get { return firstChoice; }
            set
            {
                // The field is stored before the checks below because they read it back through
                // the getter.
                firstChoice = value;
                OnPropertyChanged(nameof(FirstChoice));
                // A non-empty name shows the slot text, hides the placeholder and switches the
                // background to the success resource.
                if (!string.IsNullOrEmpty(FirstChoice))
                {
                    IsFirstChoiceVisible = true;
                    IsFirstOptionalVisible = false;
                    BackgroundColor = AppResource.BtnSuccessBackground;

                }
                else
                {
                    IsFirstChoiceVisible = false;
                    IsFirstOptionalVisible = true;

                    // In this branch FirstChoice is already empty, so the result depends only on
                    // the other two slots. For example, clearing the first slot while the second
                    // holds a name keeps the success background.
                    if (!string.IsNullOrEmpty(FirstChoice) || !string.IsNullOrEmpty(SecondChoice) || !string.IsNullOrEmpty(ThirdChoice))
                    {
                        BackgroundColor = AppResource.BtnSuccessBackground;
                    }
                    else
                    {
                        // All three slots are empty, so the default button background is restored.
                        BackgroundColor = AppResource.BtnBackgrund;
                    }
                }
            }
        }
        /// <summary>
        /// Holds the second slot's name; its setter mirrors FirstChoice, keeping that slot's flags
        /// and the shared BackgroundColor in step.
        /// </summary>
        public string SecondChoice
        {
            get { return secondChoice; }
            set
            {

                // The field is stored before the checks below because they read it back through
                // the getter.
                secondChoice = value;
                OnPropertyChanged(nameof(SecondChoice));

                if (!string.IsNullOrEmpty(SecondChoice))
                {
                    IsSecondChoiceVisible = true;
                    IsSecondOptionalVisible = false;
                    BackgroundColor = AppResource.BtnSuccessBackground;

                }
                else
                {
                    IsSecondChoiceVisible = false;
                    IsSecondOptionalVisible = true;

                    // SecondChoice is empty here, so the color follows the first and third slots.
                    if ((!string.IsNullOrEmpty(FirstChoice)) || !string.IsNullOrEmpty(SecondChoice) || !string.IsNullOrEmpty(ThirdChoice))
                    {
                        BackgroundColor = AppResource.BtnSuccessBackground;
                    }
                    else
                    {
                        BackgroundColor = AppResource.BtnBackgrund;
                    }
                }
            }
        }
        /// <summary>
        /// Holds the third slot's name; its setter mirrors FirstChoice, keeping that slot's flags
        /// and the shared BackgroundColor in step.
        /// </summary>
        public string ThirdChoice
        {
            get { return thirdChoice; }
            set
            {
                // The field is stored before the checks below because they read it back through
                // the getter.
                thirdChoice = value;
                OnPropertyChanged(nameof(ThirdChoice));
                if (!string.IsNullOrEmpty(ThirdChoice))
                {
                    IsThirdChoiceVisible = true;
                    IsThirdOptionalVisible = false;
                    BackgroundColor = AppResource.BtnSuccessBackground;

                }
                else
                {
                    IsThirdChoiceVisible = false;
                    IsThirdOptionalVisible = true;

                    // ThirdChoice is empty here, so the color follows the first and second slots.
                    if ((!string.IsNullOrEmpty(FirstChoice)) || (!string.IsNullOrEmpty(SecondChoice)) || !string.IsNullOrEmpty(ThirdChoice))
                    {
                        BackgroundColor = AppResource.BtnSuccessBackground;
                    }
                    else
                    {
                        BackgroundColor = AppResource.BtnBackgrund;
                    }
                }
            }
        }
        /// <summary>
        /// Each of these three properties is written only by its choice setter.
        /// </summary>
        public bool IsFirstChoiceVisible { get { return isFirstChoiceVisible; } set { isFirstChoiceVisible = value; OnPropertyChanged(nameof(IsFirstChoiceVisible)); } }
        public bool IsSecondChoiceVisible { get { return isSecondChoiceVisible; } set { isSecondChoiceVisible = value; OnPropertyChanged(nameof(IsSecondChoiceVisible)); } }
        public bool IsThirdChoiceVisible { get { return isThirdChoiceVisible; } set { isThirdChoiceVisible = value; OnPropertyChanged(nameof(IsThirdChoiceVisible)); } }

        /// <summary>
        /// Each of these three properties is written only by its choice setter.
        /// </summary>
        public bool IsFirstOptionalVisible { get { return isFirstOptionalVisible; } set { isFirstOptionalVisible = value; OnPropertyChanged(nameof(IsFirstOptionalVisible)); } }
        public bool IsSecondOptionalVisible { get { return isSecondOptionalVisible; } set { isSecondOptionalVisible = value; OnPropertyChanged(nameof(IsSecondOptionalVisible)); } }
        public bool IsThirdOptionalVisible { get { return isThirdOptionalVisible; } set { isThirdOptionalVisible = value; OnPropertyChanged(nameof(IsThirdOptionalVisible)); } }

        public string Id { get { return id; } set { id = value; OnPropertyChanged(nameof(Id)); } }

        /// <summary>
        /// Each id is written in the same step as its slot name, whether the drop commands swap,
        /// fill or clear the slot.
        /// </summary>
        public int FirstId { get { return firstId; } set { firstId = value; OnPropertyChanged(nameof(FirstId)); } }
        public int SecondId { get { return secondId; } set { secondId = value; OnPropertyChanged(nameof(SecondId)); } }
        public int ThirdId { get { return thirdId; } set { thirdId = value; OnPropertyChanged(nameof(ThirdId)); } }

        /// <summary>
        /// Setting this to true shows the alert that holds DisplayAlertOkMessage. CommandOk and
        /// CommandOkPop set it back to false.
        /// </summary>
        public bool IsAlertOk { get { return isAlertOk; } set { isAlertOk = value; OnPropertyChanged(nameof(IsAlertOk)); } }

        public bool DataFetchFlag { get { return dataFetchFlag; } set { dataFetchFlag = value; OnPropertyChanged(nameof(DataFetchFlag)); } }

        public string BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; OnPropertyChanged(nameof(BackgroundColor)); } }

        /// <summary>
        /// Raises a change notification only when the whole collection is replaced; item changes
        /// are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<ValuesPackModel> ChooseValuesPack { get { return chooseValuesPack; } set { chooseValuesPack = value; OnPropertyChanged(nameof(ChooseValuesPack)); } }
        #endregion

        //Contructor
        #region CONTRUCTOR

        public ReEditValuesPackVM()
        {
            DisableMainGrid = true;
        }
        #endregion

        //Functions
        #region FUNCTIONS

        public async Task RemoveSelectedValuesPack(ObservableCollection<SelectedValuesPackModel> selectedValuesPackModel)
        {
            // Reloads the full list and then removes each pack whose Id matches a ValuePackId in
            // the given collection, so the list offers only packs outside that collection. For
            // example, with the list holding ids 1, 2 and 3 and one selected ValuePackId of 2, the
            // list ends as 1 and 3.
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // This must finish first because it replaces ChooseValuesPack, and the
                    // removals below search the new collection.
                    await ManageValuesPack();

                    // A null argument makes the foreach throw, and the catch below hands the
                    // exception to GlobalError.
                    foreach (var item in selectedValuesPackModel)
                    {
                        // FirstOrDefault removes only the first matching entry. A selected id that
                        // is not in the list gives null and is skipped.
                        var result = ChooseValuesPack.FirstOrDefault(x => x.Id == item.ValuePackId);
                        if (result != null)
                        {
                            ChooseValuesPack.Remove(result);
                        }
                    }
                }
                else
                {
                    DisplayAlertOkMessage = AppResource.InternetError;
                    IsAlertOk = true;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
        }
        /// <summary>
        /// Fetches the available packs and rebuilds ChooseValuesPack from them. The outcome is
        /// recorded in DataFetchFlag, and a missing Data payload leads either to one token-refresh
        /// retry or to a server alert.
        /// </summary>
        public async Task ManageValuesPack()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // The loader is shown for the request and cleared in the finally block on
                    // every path.
                    IsLoader = true;
                    // An empty collection is assigned before the request, so a failed or empty
                    // response leaves the list empty instead of showing the previous contents.
                    ChooseValuesPack = new ObservableCollection<ValuesPackModel>();
                    var postData = Utility.ValuesPackList();
                    var results = await amd.ValuesPackList<GetValuesPackResponseModel>(postData);
                    if (results != null)
                    {
                        if (results.Data != null)
                        {
                            if (results.Data.ValuesPackData != null)
                            {
                                if (results.Data.ValuesPackData.Name != null)
                                {
                                    // Each server entry becomes a ValuesPackModel whose drag start
                                    // is routed to this view model through DragStartingCommand.
                                    foreach (NameValuePack item in results.Data.ValuesPackData.Name)
                                    {
                                        ValuesPackModel values = new ValuesPackModel();
                                        values.Id = item.Values_pack_id;
                                        values.Name = item.Name;
                                        values.DragStartingCommand = DragStartingCommand;
                                        ChooseValuesPack.Add(values);
                                    }

                                    // Only this path marks the fetch as successful.
                                    DataFetchFlag = false;
                                }
                                else
                                {
                                    // A payload without names counts as a failed fetch, so
                                    // CommandOk will request the list again.
                                    DataFetchFlag = true;
                                }
                            }
                        }
                        else
                        {
                            // A null Data payload with RefereshTokkenhit set leads to one retry.
                            // The flag is cleared before the recursive call, so the retry runs
                            // again only if something sets it again.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await ManageValuesPack();
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                            }

                            DataFetchFlag = true;
                        }
                    }
                    else
                    {
                        // A null response sets the retry flag without showing any alert.
                        DataFetchFlag = true;
                    }
                }
                else
                {
                    DisplayAlertOkMessage = AppResource.InternetError;
                    IsAlertOk = true;
                }
            }
            catch (Exception ex)
            {
                IsLoader = false;
                // The exception is logged with class and method names, and the list stays as it
                // was rebuilt so far.
                Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(ManageValuesPack));
            }
            finally
            {
                IsLoader = false;
            }
        }

        /// <summary>
        /// Sends the three slot ids as strings. A slot that was never filled or was emptied holds
        /// 0, so it is sent as "0".
        /// </summary>
        public async Task SaveValuesPack()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // int.ToString does not return null, so each id always reaches
                    // Utility.SaveValuesPack as its decimal text.
                    var bodyParams = Utility.SaveValuesPack(FirstId.ToString() ?? "", SecondId.ToString() ?? "", ThirdId.ToString() ?? "");
                    var results = await amd.SaveValuesPacks<GenerateOTPResponseModel>(bodyParams);
                    if (results != null)
                    {
                        if (results.Data != null)
                        {
                            // Only a CreateValuePack code of 200 counts as success, and it pushes
                            // the scanner view onto the current navigation stack.
                            if (results.Data.CreateValuePack != null && results.Data.CreateValuePack.Code == 200)
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new DashboatdScannerView());
                            }
                            else
                            {
                                IsAlertOk = true;
                                // Any other result shows the comment returned by the server.
                                DisplayAlertOkMessage = results.Data.CreateValuePack.Comment;
                            }
                        }
                        else
                        {
                            // As in ManageValuesPack, a null Data payload leads to one retry when
                            // RefereshTokkenhit is set, and to the server-side alert otherwise.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await SaveValuesPack();
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                            }
                        }
                    }
                }
                else
                {
                    DisplayAlertOkMessage = AppResource.InternetError;
                    IsAlertOk = true;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(SaveValuesPack));
            }
        }

        /// <summary>
        /// Checks the network and that at least one slot is filled before saving. With all three
        /// slots empty it shows ValuesPackError instead of calling the server.
        /// </summary>
        public async Task CheckValuesPack()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    if (!string.IsNullOrEmpty(FirstChoice) || !string.IsNullOrEmpty(SecondChoice) || !string.IsNullOrEmpty(ThirdChoice))
                    {
                        // ConfigureAwait(false) lets the code after the save, including the
                        // finally that hides the loader, resume on a thread other than the UI
                        // thread.
                        await SaveValuesPack().ConfigureAwait(false);
                    }
                    else
                    {
                        DisplayAlertOkMessage = AppResource.ValuesPackError;
                        IsAlertOk = true;
                    }
                }
                else
                {
                    DisplayAlertOkMessage = AppResource.InternetError;
                    IsAlertOk = true;
                }
            }
            catch (Exception ex)
            {
                IsLoader = false;
                Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(CheckValuesPack));
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion

        //Commands
        #region COMMANDS

        Command floatingScannerCommand;
        /// <summary>
        /// Replaces the application's main page with a new NavigationPage rooted at the scanner
        /// view, which drops the current navigation stack. SaveValuesPack, by contrast, pushes onto
        /// that stack.
        /// </summary>
        public Command FloatingScannerCommand
        {
            get
            {
                // Each read of this property builds a new Command and stores it in the field, so
                // every binding gets its own instance.
                return floatingScannerCommand = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    // IsBusyTask blocks taps on other commands that check it until this one
                    // finishes.
                    IsBusyTask = true;
                    try
                    {
                        Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        Command commandFavoriteStores;
        /// <summary>
        /// Runs the save path through CheckValuesPack. IsBusyTask stays set across the await, so
        /// repeated taps are ignored until the save completes.
        /// </summary>
        public Command CommandFavoriteStores
        {
            get
            {
                return commandFavoriteStores = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            await CheckValuesPack().ConfigureAwait(false);
                        }
                        else
                        {
                            DisplayAlertOkMessage = AppResource.InternetError;
                            IsAlertOk = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(CommandFavoriteStores));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        Command dragStartingCommand;
        /// <summary>
        /// Bound to each list item, so the parameter is the pack being dragged. The as cast gives
        /// null for any other type, and a null dragEvent is not in ChooseValuesPack, so a later
        /// drop moves nothing.
        /// </summary>
        public Command DragStartingCommand
        {
            get
            {
                return dragStartingCommand = new Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        Vibrate();
                        // The item is remembered here because a drop command has no parameter of
                        // its own.
                        dragEvent = param as ValuesPackModel;
                        // Clearing all three flags marks the current drag as coming from the list,
                        // which sends each drop command to its final else branch.
                        IsDragFromFirst = false;
                        IsDragFromSecond = false;
                        IsDragFromThird = false;
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(DragStartingCommand));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        Command dragFirstStartingCommand;
        /// <summary>
        /// Starts a drag from the first slot. The flag is set only when the slot holds a name, so
        /// dragging an empty slot does not mark a slot drag; the other two flags are left
        /// untouched.
        /// </summary>
        public Command DragFirstStartingCommand
        {
            get
            {
                return dragFirstStartingCommand = new Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        Vibrate();
                        if (!string.IsNullOrEmpty(FirstChoice))
                        {
                            IsDragFromFirst = true;
                        }
                        else
                        {
                            IsDragFromFirst = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(DragFirstStartingCommand));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        Command dragSecondStartingCommand;
        /// <summary>
        /// Starts a drag from the second slot. The flag is set only when the slot holds a name, and
        /// the other flags are left as they are.
        /// </summary>
        public Command DragSecondStartingCommand
        {
            get
            {
                return dragSecondStartingCommand = new Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        Vibrate();
                        if (!string.IsNullOrEmpty(SecondChoice))
                        {
                            IsDragFromSecond = true;
                        }
                        else
                        {
                            IsDragFromSecond = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(DragSecondStartingCommand));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        Command dragThirdStartingCommand;
        /// <summary>
        /// Starts a drag from the third slot. The flag is set only when the slot holds a name, and
        /// the other flags are left as they are.
        /// </summary>
        public Command DragThirdStartingCommand
        {
            get
            {
                return dragThirdStartingCommand = new Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        Vibrate();
                        if (!string.IsNullOrEmpty(ThirdChoice))
                        {
                            IsDragFromThird = true;
                        }
                        else
                        {
                            IsDragFromThird = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(DragThirdStartingCommand));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Handles a drop on the first slot. A drag from the second or third slot swaps both slots'
        /// names and ids. A drag from the list fills the first slot, and any pack already there
        /// goes back to the list.
        /// </summary>
        public ICommand FirstDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        // Swap example: with First "A" (5) and Second "B" (7), the result is First
                        // "B" (7) and Second "A" (5). The old values are copied first because each
                        // assignment overwrites a field that is still needed.
                        if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            string swap1 = FirstChoice;
                            string swap2 = SecondChoice;
                            int swapId1 = FirstId;
                            int swapId2 = SecondId;
                            SecondChoice = swap1;
                            FirstChoice = swap2;
                            FirstId = swapId2;
                            SecondId = swapId1;
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            string swap1 = ThirdChoice;
                            string swap2 = FirstChoice;
                            int swapId1 = ThirdId;
                            int swapId2 = FirstId;
                            FirstChoice = swap1;
                            ThirdChoice = swap2;
                            FirstId = swapId1;
                            ThirdId = swapId2;
                        }
                        else
                        {
                            // Skips the drop if the dragged item is no longer in the list, such as
                            // after it was already placed or when dragEvent is null.
                            if (ChooseValuesPack.Contains(dragEvent))
                            {
                                if (string.IsNullOrEmpty(FirstChoice))
                                {
                                    FirstChoice = dragEvent.Name;
                                    FirstId = dragEvent.Id;
                                    ChooseValuesPack.Remove(dragEvent);
                                }
                                else
                                {
                                    // The displaced pack is returned as a new model at the end of
                                    // the list, with the shared drag command, before the slot
                                    // takes the new pack.
                                    ChooseValuesPack.Add(new ValuesPackModel() { Id = FirstId, Name = FirstChoice, DragStartingCommand = DragStartingCommand });
                                    FirstChoice = dragEvent.Name;
                                    FirstId = dragEvent.Id;
                                    ChooseValuesPack.Remove(dragEvent);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(FirstDropOverCommand));
                    }
                });

            }
        }

        /// <summary>
        /// Handles a drop on the second slot. Slot-to-slot drags swap only when the second slot is
        /// filled, and drops from the list fill the slots from the top.
        /// </summary>
        public ICommand SecondDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        if (IsDragFromFirst)
                        {
                            IsDragFromFirst = false;
                            // When the second slot is empty, a drag from the first slot does
                            // nothing except clear the flag, so a slot never leaves a gap above
                            // it.
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                string swap1 = FirstChoice;
                                string swap2 = SecondChoice;
                                int swapId1 = FirstId;
                                int swapId2 = SecondId;
                                SecondChoice = swap1;
                                FirstChoice = swap2;
                                FirstId = swapId2;
                                SecondId = swapId1;
                            }
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                IsDragFromThird = false;
                                string swap1 = ThirdChoice;
                                string swap2 = SecondChoice;
                                int swapId1 = ThirdId;
                                int swapId2 = SecondId;
                                ThirdChoice = swap2;
                                SecondChoice = swap1;
                                ThirdId = swapId2;
                                SecondId = swapId1;
                            }
                        }
                        else
                        {
                            // A list item dropped on an empty second slot goes to the first slot
                            // if that slot is empty, so the slots fill from the top.
                            if (ChooseValuesPack.Contains(dragEvent))
                            {
                                if (string.IsNullOrEmpty(SecondChoice))
                                {
                                    if (string.IsNullOrEmpty(FirstChoice))
                                    {
                                        FirstChoice = dragEvent.Name;
                                        FirstId = dragEvent.Id;
                                        ChooseValuesPack.Remove(dragEvent);
                                    }
                                    else
                                    {
                                        SecondChoice = dragEvent.Name;
                                        SecondId = dragEvent.Id;
                                        ChooseValuesPack.Remove(dragEvent);
                                    }
                                }
                                else
                                {
                                    // When the second slot is filled, its pack returns to the list
                                    // and the dragged pack takes its place.
                                    ChooseValuesPack.Add(new ValuesPackModel() { Id = SecondId, Name = SecondChoice, DragStartingCommand = DragStartingCommand });
                                    SecondChoice = dragEvent.Name;
                                    SecondId = dragEvent.Id;
                                    ChooseValuesPack.Remove(dragEvent);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(SecondDropOverCommand));
                    }
                });

            }
        }

        /// <summary>
        /// Handles a drop on the third slot with the same rules as the second slot: swaps need a
        /// filled target, and list drops fill the highest empty slot.
        /// </summary>
        public ICommand ThirdDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        if (IsDragFromFirst)
                        {
                            IsDragFromFirst = false;
                            // A drag from the first slot onto an empty third slot changes nothing
                            // but the flag.
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                string swap1 = FirstChoice;
                                string swap2 = ThirdChoice;
                                int swapId1 = FirstId;
                                int swapId2 = ThirdId;
                                ThirdChoice = swap1;
                                FirstChoice = swap2;
                                ThirdId = swapId1;
                                FirstId = swapId2;

                            }
                        }
                        else if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                IsDragFromSecond = false;
                                string swap1 = SecondChoice;
                                string swap2 = ThirdChoice;
                                int swapId1 = SecondId;
                                int swapId2 = ThirdId;
                                ThirdChoice = swap1;
                                SecondChoice = swap2;
                                ThirdId = swapId1;
                                SecondId = swapId2;

                            }
                        }
                        else
                        {
                            if (ChooseValuesPack.Contains(dragEvent))
                            {
                                // List drop example: with First "A" and the other two slots empty,
                                // dropping "C" on the third slot puts it in the second slot, the
                                // first empty one from the top.
                                if (string.IsNullOrEmpty(ThirdChoice))
                                {
                                    if (string.IsNullOrEmpty(FirstChoice))
                                    {
                                        FirstChoice = dragEvent.Name;
                                        FirstId = dragEvent.Id;
                                        ChooseValuesPack.Remove(dragEvent);
                                    }
                                    else if (string.IsNullOrEmpty(SecondChoice))
                                    {
                                        SecondChoice = dragEvent.Name;
                                        SecondId = dragEvent.Id;
                                        ChooseValuesPack.Remove(dragEvent);
                                    }
                                    else
                                    {
                                        ThirdChoice = dragEvent.Name;
                                        ThirdId = dragEvent.Id;
                                        ChooseValuesPack.Remove(dragEvent);
                                    }
                                }
                                else
                                {
                                    // When the third slot is filled, its pack returns to the list
                                    // and the dragged pack replaces it.
                                    ChooseValuesPack.Add(new ValuesPackModel() { Id = ThirdId, Name = ThirdChoice, DragStartingCommand = DragStartingCommand });
                                    ThirdChoice = dragEvent.Name;
                                    ThirdId = dragEvent.Id;
                                    ChooseValuesPack.Remove(dragEvent);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(ThirdDropOverCommand));
                    }
                });

            }
        }

        /// <summary>
        /// Handles a drop on the list, which returns the dragged slot's pack to the list and shifts
        /// lower slots up. A drag that started from the list sets no flag, so it changes nothing.
        /// </summary>
        public ICommand ListDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        if (IsDragFromFirst)
                        {
                            // The slot's pack is appended as a new model before the slot is
                            // cleared, so its name and id are copied while they are still set.
                            ChooseValuesPack.Add(new ValuesPackModel() { Id = FirstId, Name = FirstChoice, DragStartingCommand = DragStartingCommand });
                            FirstChoice = null;
                            FirstId = 0;
                            // Example: with First "A", Second "B" and Third "C", dragging the
                            // first slot out gives a list that ends with "A", First "B", Second
                            // "C" and an empty Third.
                            if (!string.IsNullOrEmpty(SecondChoice) && !string.IsNullOrEmpty(ThirdChoice))
                            {
                                FirstChoice = SecondChoice;
                                FirstId = SecondId;
                                SecondChoice = ThirdChoice;
                                SecondId = ThirdId;
                                ThirdId = 0;
                                ThirdChoice = null;
                            }
                            else if (!string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice))
                            {
                                FirstChoice = SecondChoice;
                                FirstId = SecondId;
                                SecondChoice = null;
                                SecondId = 0;
                            }

                            IsDragFromFirst = false;
                        }
                        else if (IsDragFromSecond)
                        {
                            ChooseValuesPack.Add(new ValuesPackModel() { Id = SecondId, Name = SecondChoice, DragStartingCommand = DragStartingCommand });
                            SecondChoice = null;
                            SecondId = 0;
                            // The third slot's pack, if any, moves up into the emptied second
                            // slot.
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                SecondChoice = ThirdChoice;
                                SecondId = ThirdId;
                                ThirdId = 0;
                                ThirdChoice = null;
                            }
                            IsDragFromSecond = false;
                        }
                        else if (IsDragFromThird)
                        {
                            // The third slot has no slot below it, so it is only cleared.
                            ChooseValuesPack.Add(new ValuesPackModel() { Id = ThirdId, Name = ThirdChoice, DragStartingCommand = DragStartingCommand });
                            ThirdChoice = null;
                            ThirdId = 0;
                            IsDragFromThird = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, nameof(ValuesPackVM), nameof(ListDropOverCommand));
                    }
                });
            }
        }

        Command commandOk;
        /// <summary>
        /// Dismisses the alert and, when the last fetch failed, loads the list again. IsBusyTask is
        /// held during that fetch.
        /// </summary>
        public Command CommandOk
        {
            get
            {
                return commandOk = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    try
                    {
                        IsAlertOk = false;
                        DisplayAlertOkMessage = string.Empty;

                        if (DataFetchFlag)
                        {
                            await ManageValuesPack();
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        Command commandOkPop;
        /// <summary>
        /// Dismisses the alert without fetching again.
        /// </summary>
        public Command CommandOkPop
        {
            get
            {
                return commandOkPop = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }

                        IsBusyTask = true;
                        IsAlertOk = false;
                        DisplayAlertOkMessage = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        Command cMDRegister;
        /// <summary>
        /// Opens the profile page when the stored PageFlow preference equals Utility.PageFlow.Done,
        /// and the sign-up page otherwise. Preferences.Get returns 0 when the key is not stored.
        /// </summary>
        public Command CMDRegister
        {
            get
            {
                return cMDRegister = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {

                            if (Preferences.Get("PageFlow", 0) == (int)Utility.PageFlow.Done)
                            {
                                await PushAsync(new ProfileView()).ConfigureAwait(false);
                            }
                            else
                            {
                                await PushAsync(new SignUpView());
                            }
                        }
                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = AppResource.InternetError;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, nameof(SuccessfulScanResultVM), nameof(CMDRegister));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        Command commandHelp;
        /// <summary>
        /// Opens the help page in the browser when CheckInternet reports a connection. The task
        /// returned by OpenAsync is not awaited, so the busy flag clears as soon as the call
        /// returns.
        /// </summary>
        public Command CommandHelp
        {
            get
            {
                return commandHelp = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        if (CheckInternet())
                        {
                            Browser.OpenAsync("https://www.scanvalues.example/help-valuespacks");
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        #endregion

    }
}
