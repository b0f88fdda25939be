/*
 * Edits and saves a note for a list, shown as a popup. The constructor preloads the text last
 * saved under the "LastNote" preference. SaveListNotes sends the text with the stored "LastListId"
 * and the view model's Latitude and Longitude. On success it passes the text to the caller's
 * callback, stores it as the new "LastNote" and closes the popup. Both commands go through
 * SaveListNotes, whose IsBusyTask check drops a save that starts while another is running.
 */
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Utilities;

namespace SOLNERIO.ViewModels.PartialView;
public class AddNotesByListVm : BaseViewModel
{
    /// <summary>
    /// A stored "0" counts as no note, so the editor starts empty. Any other stored string is shown
    /// as it is, including the empty default when nothing was saved.
    /// </summary>
    public AddNotesByListVm(Action<string> action)
    {
        callBack = action;
        if (Preferences.Get("LastNote", string.Empty) == "0")
        {
            NotesText = string.Empty;
        }
        else
        {
            NotesText = Preferences.Get("LastNote", string.Empty);
        }
    }
    private string notesText;
    public string NotesText
    {
        get => notesText;
        set
        {
            notesText = value;
            OnPropertyChanged(nameof(NotesText));
        }
    }

    Action<string> callBack;

    public async Task SaveListNotes()
    {
        if (IsBusyTask)
        {
            return;
        }

        IsBusyTask = true;
        try
        {
            string EncodedNote = EncodeNote(notesText);
            // The editor text is replaced with the result of encoding and then decoding it, so the
            // callback below gets the round-tripped text rather than the raw input.
            NotesText = DecodeNote(EncodeNote(notesText));
            // The note, latitude and longitude are each wrapped in double quotes before
            // Utility.SaveNotes builds the request. The list id is 0 when no "LastListId" is
            // stored.
            var resSaveNotes = await amd.SaveNotes<SaveNotesResponseModel>(Utility.SaveNotes("\"" + EncodedNote + "\"", Preferences.Get("LastListId", 0), "\"" + Latitude + "\"", "\"" + Longitude + "\"")).ConfigureAwait(false);
            if (resSaveNotes != null)
            {
                if (resSaveNotes.Data != null)
                {
                    if (resSaveNotes.Data.AddNotes != null)
                    {
                        if (resSaveNotes.Data.AddNotes.Code == 200)
                        {
                            callBack(NotesText);
                            Preferences.Set("LastNote", NotesText);
                            var a = Preferences.Get("LastNote", string.Empty);
                            await Mopups.Services.MopupService.Instance.PopAsync(true);
                        }
                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = resSaveNotes.Data.AddNotes.Comment;
                        }
                    }
                }
                else
                {
                    // A null Data with the refresh flag set gets one retry. IsBusyTask is cleared
                    // first because SaveListNotes returns at once while it is set, and the flag is
                    // cleared so the retry cannot repeat. A null response or a null AddNotes ends
                    // without any alert.
                    if (Utility.RefereshTokkenhit)
                    {
                        IsBusyTask = false;
                        Utility.RefereshTokkenhit = false;
                        await SaveListNotes();
                    }
                    else
                    {
                        IsAlertOk = true;
                        DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                    }
                }
            }

        }
        catch (Exception e)
        {
            Utility.GlobalError(e);
        }
        finally
        {
            IsBusyTask = false;
        }
    }
    private Command commandNotesClose;
    public Command CommandNotesClose
    {
        get => commandNotesClose = new Command(async () =>
        {
            if (IsBusyTask) { return; }
            try
            {
                await SaveListNotes().ConfigureAwait(false);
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
    private Command commandSaveNotes;
    public Command CommandSaveNotes
    {
        get => commandSaveNotes = new Command(async () =>
        {
            try
            {
                await SaveListNotes().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
        });
    }
}
