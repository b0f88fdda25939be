/*
 * Lets the user rank up to three value packs by drag and drop and save the ranking.
 * ManageValuesPack fills ChooseValuesPack from the server, and every entry carries
 * DragStartingCommand. Three slots, each a name plus an id (FirstChoice/FirstId and so on),
 * receive drops. Starting a drag records its source: dragEvent for a list entry, or an IsDragFrom
 * flag for a filled slot. The drop command for the target slot or the list reads that source to
 * move, swap or return a pack. CommandFavoriteStores requires at least one filled slot, saves the
 * three ids and opens FavoriteStoresView only after a 200 reply.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO.ViewModels;
public class ValuesPackVM : BaseViewModel
{
    /// <summary>
    /// Page label passed to Utility.GlobalError so that logged errors name this view model.
    /// </summary>
    public const string PageName = "ValuesPackVM";

    /// <summary>
    /// List entry picked up by the latest DragStartingCommand. Drop commands act on it only while
    /// it is still in ChooseValuesPack, so a null entry or one already placed in a slot is ignored.
    /// </summary>
    private ValuesPackModel dragEvent;
    /// <summary>
    /// Each flag is set by its slot's drag start only when that slot holds a name. All three are
    /// cleared by DragStartingCommand, and a flag is reset by the drop command that acts on it.
    /// Drop commands check them in slot order: first, then second, then third.
    /// </summary>
    private bool IsDragFromFirst;
    private bool IsDragFromSecond;
    private bool IsDragFromThird;

    /// <summary>
    /// Packs not placed in any slot; drops move entries between this collection and the three
    /// slots.
    /// </summary>
    private ObservableCollection<ValuesPackModel> chooseValuesPack;

    public ObservableCollection<ValuesPackModel> ChooseValuesPack
    {
        get { return chooseValuesPack; }
        set
        {
            chooseValuesPack = value;
            OnPropertyChanged(nameof(ChooseValuesPack));
        }
    }

    private string firstChoice;
    public string FirstChoice
    {
        get => firstChoice;
        set
        {
            firstChoice = value;
            OnPropertyChanged(nameof(FirstChoice));
            // A non-empty name shows the chosen label, hides the placeholder and sets the success
            // colour. An empty name shows the placeholder, and the colour stays success only if
            // another slot is still filled. For example, clearing FirstChoice while SecondChoice
            // is "B" keeps the success colour, while clearing the last filled slot restores
            // BtnBackgrund.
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
                if (!string.IsNullOrEmpty(FirstChoice) || !string.IsNullOrEmpty(SecondChoice) || !string.IsNullOrEmpty(ThirdChoice))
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
    private string secondChoice;
    public string SecondChoice
    {
        get => secondChoice;
        set
        {
            secondChoice = value;
            OnPropertyChanged(nameof(SecondChoice));
            // Same rule as FirstChoice, applied to the second slot's label and placeholder.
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
                if (!string.IsNullOrEmpty(FirstChoice) || !string.IsNullOrEmpty(SecondChoice) || !string.IsNullOrEmpty(ThirdChoice))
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
    private string thirdChoice;
    public string ThirdChoice
    {
        get => thirdChoice;
        set
        {
            thirdChoice = value;
            OnPropertyChanged(nameof(ThirdChoice));
            // Same rule as FirstChoice, applied to the third slot's label and placeholder.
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

                if (!string.IsNullOrEmpty(FirstChoice) || !string.IsNullOrEmpty(SecondChoice) || !string.IsNullOrEmpty(ThirdChoice))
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

    private bool isFirstChoiceVisible;
    public bool IsFirstChoiceVisible
    {
        get => isFirstChoiceVisible;
        set
        {
            isFirstChoiceVisible = value;
            OnPropertyChanged(nameof(IsFirstChoiceVisible));
        }
    }
    private bool isSecondChoiceVisible;
    public bool IsSecondChoiceVisible
    {
        get => isSecondChoiceVisible;
        set
        {
            isSecondChoiceVisible = value;
            OnPropertyChanged(nameof(IsSecondChoiceVisible));
        }
    }
    private bool isThirdChoiceVisible;
    public bool IsThirdChoiceVisible
    {
        get => isThirdChoiceVisible;
        set
        {
            isThirdChoiceVisible = value;
            OnPropertyChanged(nameof(IsThirdChoiceVisible));
        }
    }
    private bool isFirstOptionalVisible;
    public bool IsFirstOptionalVisible
    {
        get => isFirstOptionalVisible;
        set
        {
            isFirstOptionalVisible = value;
            OnPropertyChanged(nameof(IsFirstOptionalVisible));
        }
    }
    private bool isSecondOptionalVisible;
    public bool IsSecondOptionalVisible
    {
        get => isSecondOptionalVisible;
        set
        {
            isSecondOptionalVisible = value;
            OnPropertyChanged(nameof(IsSecondOptionalVisible));
        }
    }
    private bool isThirdOptionalVisible;
    public bool IsThirdOptionalVisible
    {
        get => isThirdOptionalVisible;
        set
        {
            isThirdOptionalVisible = value;
            OnPropertyChanged(nameof(IsThirdOptionalVisible));
        }
    }

    private string id;
    public string Id
    {
        get => id;
        set
        {
            id = value;
            OnPropertyChanged(nameof(Id));
        }
    }

    /// <summary>
    /// Server ids of the packs in each slot. An empty slot holds 0, both by default and after
    /// ListDropOverCommand clears it, and SaveValuesPack sends these values as strings.
    /// </summary>
    private int firstId;
    public int FirstId
    {
        get => firstId;
        set
        {
            firstId = value;
            OnPropertyChanged(nameof(FirstId));
        }
    }
    private int secondId;
    public int SecondId
    {
        get => secondId;
        set
        {
            secondId = value;
            OnPropertyChanged(nameof(SecondId));
        }
    }
    private int thirdId;
    public int ThirdId
    {
        get => thirdId;
        set
        {
            thirdId = value;
            OnPropertyChanged(nameof(ThirdId));
        }
    }


    private bool isAlertOk;
    /// <summary>
    /// The new modifier hides the inherited IsAlertOk. Bindings to this view model and assignments
    /// written in this class use this property, while code typed as BaseViewModel reaches the base
    /// one.
    /// </summary>
    public new bool IsAlertOk
    {
        get => isAlertOk;
        set
        {
            isAlertOk = value;
            OnPropertyChanged(nameof(IsAlertOk));
        }
    }
    /// <summary>
    /// Set to true when the pack request returns null, and reset after a successful load. CommandOk
    /// reloads the list only while it is true.
    /// </summary>
    private bool dataFetchFlag;
    public bool DataFetchFlag
    {
        get => dataFetchFlag;
        set
        {
            dataFetchFlag = value;
            OnPropertyChanged(nameof(DataFetchFlag));
        }
    }



    /// <summary>
    /// Set after the server accepts the ranking; CommandFavoriteStores reads it to decide whether
    /// to navigate.
    /// </summary>
    private bool isValuesSaved;
    private string backgroundColor;

    /// <summary>
    /// Holds an AppResource colour value as a string, switched by the three choice setters.
    /// </summary>
    public string BackgroundColor
    {
        get => backgroundColor;
        set
        {
            backgroundColor = value;
            OnPropertyChanged(nameof(BackgroundColor));
        }
    }

    private bool isAlertOkPop;

    public bool IsAlertOkPop
    {
        get => isAlertOkPop;
        set
        {
            isAlertOkPop = value;
            OnPropertyChanged(nameof(IsAlertOkPop));
        }
    }


    public ValuesPackVM()
    {
        try
        {
            // Start state: all three slots show their placeholders, no chosen labels appear, the
            // button has the default colour and the list is empty. ManageValuesPack must be called
            // separately to load entries.
            DisableMainGrid = true;
            DataFetchFlag = false;
            BackgroundColor = AppResource.BtnBackgrund;
            ChooseValuesPack = new ObservableCollection<ValuesPackModel>();
            IsFirstOptionalVisible = IsSecondOptionalVisible = IsThirdOptionalVisible = true;
            IsFirstChoiceVisible = IsSecondChoiceVisible = IsThirdChoiceVisible = false;
            IsAlertOkPop = false;

        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex, PageName, "Constructor");
        }
    }
    /// <summary>
    /// Get All Value Pack  
    /// </summary>
    public async Task ManageValuesPack()
    {
        {
            try
            {
                // When CheckInternet returns false, nothing is loaded and the existing list is
                // kept.
                if (CheckInternet())
                {
                    IsLoader = true;
                    // The bound collection is cleared on the main thread before reloading. The
                    // clear is posted to that thread, not awaited.
                    if (ChooseValuesPack != null && ChooseValuesPack.Count > 0)
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            ChooseValuesPack.Clear();
                        });
                    }
                    var res = await amd.ValuesPackList<GetValuesPackResponseModel>(Utility.ValuesPackList());
                    if (res != null)
                    {
                        if (res.Data != null)
                        {
                            if (res.Data.ValuesPackData.Name != null)
                            {
                                // Each server item becomes a model carrying DragStartingCommand,
                                // so dragging it from the list records it as dragEvent. A null
                                // item collection adds nothing and leaves DataFetchFlag unchanged.
                                foreach (var item in res.Data.ValuesPackData.Name)
                                {
                                    ValuesPackModel vl = new();
                                    vl.Id = item.Values_pack_id;
                                    vl.Name = item.Name;
                                    vl.DragStartingCommand = DragStartingCommand;
                                    ChooseValuesPack.Add(vl);
                                }
                                DataFetchFlag = false;
                            }
                        }
                        else
                        {
                            // A null Data with the refresh flag set gets one retry, and the flag
                            // is cleared first so the retry cannot repeat. Otherwise the
                            // server-side issue message is shown.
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

                        }
                    }
                    else
                    {
                        // A null response marks the fetch as failed, so closing the alert through
                        // CommandOk tries the load again.
                        DataFetchFlag = true;
                    }

                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, "ManageValuesPack");
            }
            finally
            {
                IsLoader = false;
            }
        }
    }

    /// <summary>
    /// Save Value Pack 
    /// </summary>
    public async Task SaveValuesPack()
    {
        try
        {
            if (CheckInternet())
            {
                IsLoader = true;
                {
                    // Empty slots send "0" because their ids are 0. For example, packs 7 and 3 in
                    // the first two slots and none in the third send "7", "3" and "0".
                    var res = await amd.SaveValuesPacks<GenerateOTPResponseModel>(Utility.SaveValuesPack(FirstId.ToString() ?? "", SecondId.ToString() ?? "", ThirdId.ToString() ?? ""));
                    if (res != null)
                    {
                        if (res.Data != null)
                        {
                            // A 200 code records FavouriteStores as the next PageFlow step and
                            // sets isValuesSaved. Any other code shows the server's Comment and
                            // leaves isValuesSaved as it was.
                            if (res.Data.CreateValuePack.Code == 200)
                            {
                                Preferences.Set("PageFlow", (int)Utility.PageFlow.FavouriteStores);
                                isValuesSaved = true;
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = res.Data.CreateValuePack.Comment;
                            }
                        }
                        else
                        {
                            // Same single retry as in ManageValuesPack when Data is null and the
                            // refresh flag is set.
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
            }
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex, PageName, "SaveValuesPack");
        }
        finally
        {
            IsLoader = false;
        }
    }
    public async Task CheckValuesPack()
    {
        // At least one slot must hold a name before anything is sent. Otherwise the
        // ValuesPackError alert is shown and isValuesSaved is not touched.
        if (!string.IsNullOrEmpty(FirstChoice) || !string.IsNullOrEmpty(SecondChoice) || !string.IsNullOrEmpty(ThirdChoice))
        {
            await SaveValuesPack().ConfigureAwait(true);
        }
        else
        {
            DisplayAlertOkMessage = AppResource.ValuesPackError;
            IsAlertOk = true;
        }


    }

    private Command floatingScannerCommand;
    public new Command FloatingScannerCommand
    {
        // Each read builds a new Command. It replaces the root page with a NavigationPage around
        // DashboatdScannerView, replacing the current navigation stack.
        get => floatingScannerCommand = new Command(() =>
        {
            if (IsBusyTask) { return; }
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

    private Command commandFavoriteStores;
    public Command CommandFavoriteStores
    {
        get => commandFavoriteStores = new Command(async () =>
        {
            if (IsBusyTask) { return; }
            IsBusyTask = true;
            try
            {
                // ConfigureAwait(true) resumes on the captured context, so PushAsync runs there.
                // Navigation happens only when a save has succeeded. A failed check or save leaves
                // the user on this page with the alert set.
                await CheckValuesPack().ConfigureAwait(true);
                if (isValuesSaved)
                {
                    await PushAsync(new FavoriteStoresView());
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, "CommandFavoriteStores");
            }
            finally
            {
                IsBusyTask = false;
            }

        });
    }

    private Command dragStartingCommand;
    public Command DragStartingCommand
    {
        // The parameter is the dragged list entry; a parameter of any other type leaves dragEvent
        // null, so a later list drop matches nothing. All slot flags are cleared so that drop
        // commands treat this as a list drag.
        get => dragStartingCommand = new Command((object param) =>
        {
            if (IsBusyTask) { return; }
            IsBusyTask = true;
            Vibrate();

            dragEvent = param as ValuesPackModel;
            IsDragFromFirst = false;
            IsDragFromSecond = false;
            IsDragFromThird = false;
            IsBusyTask = false;
        });
    }
    private Command dragFirstStartingCommand;
    public Command DragFirstStartingCommand
    {
        // The flag is set only when FirstChoice holds a name, so dragging an empty slot is not
        // treated as a slot drag. Its drop falls through to the dragEvent check.
        get => dragFirstStartingCommand = new Command(() =>
        {
            if (IsBusyTask) { return; }
            IsBusyTask = true;
            Vibrate();
            if (!string.IsNullOrEmpty(FirstChoice))
                IsDragFromFirst = true;
            else
                IsDragFromFirst = false;
            IsBusyTask = false;
        });
    }
    private Command dragSecondStartingCommand;
    public Command DragSecondStartingCommand
    {
        get => dragSecondStartingCommand = new Command(() =>
        {
            if (IsBusyTask) { return; }
            IsBusyTask = true;
            Vibrate();
            if (!string.IsNullOrEmpty(SecondChoice))
                IsDragFromSecond = true;
            else
                IsDragFromSecond = false;
            IsBusyTask = false;
        });
    }
    private Command dragThirdStartingCommand;
    public Command DragThirdStartingCommand
    {
        get => dragThirdStartingCommand = new Command(() =>
        {
            if (IsBusyTask) { return; }
            IsBusyTask = true;
            Vibrate();
            if (!string.IsNullOrEmpty(ThirdChoice))
                IsDragFromThird = true;
            else
                IsDragFromThird = false;
            IsBusyTask = false;
        });
    }

    public ICommand FirstDropOverCommand
    {
        get
        {
            // Drop on the first slot. A drag from slot two or three swaps names and ids with slot
            // one even when slot one is empty. For example, First "A"/1 and Second "B"/2, dragged
            // from slot two, become First "B"/2 and Second "A"/1. A list entry fills an empty slot
            // one, or else displaces its pack to the end of the list.
            return new Command(() =>
            {
                try
                {
                    if (IsDragFromSecond)
                    {
                        IsDragFromSecond = false;
                        string scd = FirstChoice;
                        string fts = SecondChoice;
                        int i = FirstId;
                        int j = SecondId;
                        SecondChoice = scd;
                        FirstChoice = fts;
                        FirstId = j;
                        SecondId = i;
                    }
                    else if (IsDragFromThird)
                    {
                        IsDragFromThird = false;
                        string scd = ThirdChoice;
                        string fts = FirstChoice;
                        int i = ThirdId;
                        int j = FirstId;
                        FirstChoice = scd;
                        ThirdChoice = fts;
                        FirstId = i;
                        ThirdId = j;
                    }
                    else if (ChooseValuesPack.Contains(dragEvent))
                    {
                        if (string.IsNullOrEmpty(FirstChoice))
                        {
                            FirstChoice = dragEvent.Name;
                            FirstId = dragEvent.Id;
                            ChooseValuesPack.Remove(dragEvent);
                        }
                        else
                        {
                            ChooseValuesPack.Add(new ValuesPackModel() { Id = FirstId, Name = FirstChoice, DragStartingCommand = DragStartingCommand });
                            FirstChoice = dragEvent.Name;
                            FirstId = dragEvent.Id;
                            ChooseValuesPack.Remove(dragEvent);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.GlobalError(ex, PageName, "FirstDropOverCommand");
                }
            });
        }
    }
    public ICommand SecondDropOverCommand
    {
        get
        {
            // Drop on the second slot. Slot drags swap only when slot two already holds a name, so
            // dragging slot one or three onto an empty slot two changes nothing. A list entry
            // dropped on an empty slot two goes to slot one if that slot is empty. On a filled
            // slot two it replaces that pack, which returns to the list.
            return new Command(() =>
            {
                try
                {
                    if (IsDragFromFirst)
                    {
                        IsDragFromFirst = false;
                        if (!string.IsNullOrEmpty(SecondChoice))
                        {
                            string scd = FirstChoice;
                            string fts = SecondChoice;
                            int i = FirstId;
                            int j = SecondId;
                            SecondChoice = scd;
                            FirstChoice = fts;
                            FirstId = j;
                            SecondId = i;
                        }

                    }
                    else if (IsDragFromThird)
                    {
                        IsDragFromThird = false;
                        if (!string.IsNullOrEmpty(SecondChoice))
                        {
                            IsDragFromThird = false;
                            string scd = ThirdChoice;
                            string fts = SecondChoice;
                            int i = ThirdId;
                            int j = SecondId;
                            ThirdChoice = fts;
                            SecondChoice = scd;
                            ThirdId = j;
                            SecondId = i;
                        }
                    }
                    else if (ChooseValuesPack.Contains(dragEvent))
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
                            ChooseValuesPack.Add(new ValuesPackModel() { Id = SecondId, Name = SecondChoice, DragStartingCommand = DragStartingCommand });
                            SecondChoice = dragEvent.Name;
                            SecondId = dragEvent.Id;
                            ChooseValuesPack.Remove(dragEvent);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.GlobalError(ex, PageName, "SecondDropOverCommand");
                }
            });
        }
    }
    public ICommand ThirdDropOverCommand
    {
        get
        {
            // Drop on the third slot, with the same swap rule as the second. A list entry dropped
            // on an empty slot three lands in the first empty slot, checked in order one, two,
            // three; with only slot one filled, dropping "C" puts it in slot two. A filled slot
            // three is replaced and its pack goes back to the list.
            return new Command(() =>
            {
                try
                {
                    if (IsDragFromFirst)
                    {
                        IsDragFromFirst = false;
                        if (!string.IsNullOrEmpty(ThirdChoice))
                        {
                            string scd = FirstChoice;
                            string fts = ThirdChoice;
                            int i = FirstId;
                            int j = ThirdId;
                            ThirdChoice = scd;
                            FirstChoice = fts;
                            ThirdId = i;
                            FirstId = j;
                        }
                    }
                    else if (IsDragFromSecond)
                    {
                        IsDragFromSecond = false;
                        if (!string.IsNullOrEmpty(ThirdChoice))
                        {
                            string scd = SecondChoice;
                            string fts = ThirdChoice;
                            int i = SecondId;
                            int j = ThirdId;
                            ThirdChoice = scd;
                            SecondChoice = fts;
                            ThirdId = i;
                            SecondId = j;
                        }
                    }
                    else if (ChooseValuesPack.Contains(dragEvent))
                    {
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
                            ChooseValuesPack.Add(new ValuesPackModel() { Id = ThirdId, Name = ThirdChoice, DragStartingCommand = DragStartingCommand });
                            ThirdChoice = dragEvent.Name;
                            ThirdId = dragEvent.Id;
                            ChooseValuesPack.Remove(dragEvent);
                        }
                    }

                }
                catch (Exception ex)
                {
                    Utility.GlobalError(ex, PageName, "ThirdDropOverCommand");

                }
            });
        }
    }
    public ICommand ListDropOverCommand
    {
        get
        {
            // Drop on the list. The dragged slot's pack is appended to the list as a new entry and
            // the slot is cleared to null with id 0. Later filled slots then move up one: with A,
            // B, C in the slots, dragging slot one back leaves B, C and an empty third slot.
            return new Command(() =>
            {
                try
                {
                    if (IsDragFromFirst)
                    {
                        IsDragFromFirst = false;
                        ChooseValuesPack.Add(new ValuesPackModel() { Id = FirstId, Name = FirstChoice, DragStartingCommand = DragStartingCommand });
                        FirstChoice = null;
                        FirstId = 0;
                        // Only these two cases shift; when slot two is empty, slot three is left
                        // where it is.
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
                    }
                    else if (IsDragFromSecond)
                    {
                        IsDragFromSecond = false;
                        ChooseValuesPack.Add(new ValuesPackModel() { Id = SecondId, Name = SecondChoice, DragStartingCommand = DragStartingCommand });
                        SecondChoice = null;
                        SecondId = 0;
                        if (!string.IsNullOrEmpty(ThirdChoice))
                        {
                            SecondChoice = ThirdChoice;
                            SecondId = ThirdId;
                            ThirdId = 0;
                            ThirdChoice = null;
                        }
                    }
                    else if (IsDragFromThird)
                    {

                        // The third slot has nothing after it, so it is only cleared.
                        ChooseValuesPack.Add(new ValuesPackModel() { Id = ThirdId, Name = ThirdChoice, DragStartingCommand = DragStartingCommand });
                        ThirdChoice = null;
                        ThirdId = 0;
                        IsDragFromThird = false;
                    }

                }
                catch (Exception ex)
                {
                    Utility.GlobalError(ex, PageName, "ListDropOverCommand");
                }
            });
        }
    }
    private Command commandOk;
    public Command CommandOk
    {
        // Closes the alert and, when the last pack request returned null, loads the list again.
        // IsBusyTask blocks repeat taps until the reload finishes.
        get => commandOk = new Command(async () =>
        {
            if (IsBusyTask)
            {
                return;
            }

            IsBusyTask = true;
            IsAlertOk = false;
            DisplayAlertOkMessage = string.Empty;

            if (DataFetchFlag)
            {
                await ManageValuesPack();
            }

            IsBusyTask = false;
        });
    }

    private Command commandOkPop;
    public Command CommandOkPop
    {
        // Closes the alert without retrying anything.
        get => commandOkPop = new Command(() =>
        {
            if (IsBusyTask)
            {
                return;
            }

            IsBusyTask = true;
            IsAlertOk = false;
            DisplayAlertOkMessage = string.Empty;

            IsBusyTask = false;
        });
    }

    private Command commandHelp;
    public Command CommandHelp
    {
        get => commandHelp = new Command(() =>
        {
            try
            {
                if (IsBusyTask)
                    return;
                IsBusyTask = true;

                // Opens the help page only when CheckInternet reports a connection. OpenAsync is
                // not awaited, so IsBusyTask is cleared right after the call starts.
                if (CheckInternet())
                {
                    Browser.OpenAsync("https://www.app-vendor.example/help-valuespacks");
                }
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
