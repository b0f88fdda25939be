/*
 * Backs a popup that renames a list: it keeps the list id and the editable heading text and sends
 * the trimmed heading to the server through GraphClient. When the response code is 200, it passes
 * the new name to the callback given by the caller. CommandRename runs the request and then closes
 * the popup, and server-side failures are shown through the base view model's alert properties.
 */
using Newtonsoft.Json;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Services;
using SOLNERIO.Utilities;

namespace SOLNERIO.ViewModels.PartialView
{
    public class ReEditHeadingVM : BaseViewModel
    {
        private bool isReEditVisible;
        public bool IsReEditVisible
        {
            get { return isReEditVisible; }
            set
            {
                isReEditVisible = value;
                OnPropertyChanged("IsReEditVisible");
            }
        }

        private string rdEditHeading;
        public string RdEditHeading
        {
            get { return rdEditHeading; }
            set
            {
                rdEditHeading = value;
                OnPropertyChanged("RdEditHeading");
            }
        }

        private int listid;
        public int Listid
        {
            get { return listid; }
            set
            {
                listid = value;
                OnPropertyChanged("Listid");
            }
        }

        /// <summary>
        /// Read from the "ClientExistUser" preference when the popup is built, and false if that
        /// preference is missing.
        /// </summary>
        public bool UserUniqueid { get; set; }

        /// <summary>
        /// Receives the new heading after a successful rename.
        /// </summary>
        private Action<string> callBack;

        private readonly GraphClient _client = new GraphClient();

        public ReEditHeadingVM(Action<string> action, string name, int id)
        {
            UserUniqueid = Microsoft.Maui.Storage.Preferences.Get("ClientExistUser", false);
            callBack = action;
            RdEditHeading = name;
            Listid = id;
        }

        public async Task ReEditHeading()
        {
            try
            {
                // The heading is trimmed and then JSON-serialized, so it is sent as a quoted
                // string together with the list id that Utility.ReEditheading puts into the
                // request.
                string switchvalue = RdEditHeading.Trim();
                ReEditheadingResponseModel reEditheadingResponseModel = await _client.ReEditHeading<ReEditheadingResponseModel>(Utility.ReEditheading(Listid.ToString() ?? "", JsonConvert.SerializeObject(switchvalue))).ConfigureAwait(false);
                if (reEditheadingResponseModel != null)
                {
                    if (reEditheadingResponseModel.Data != null)
                    {
                        if (reEditheadingResponseModel.Data.EditCustomerList.Code == 200)
                        {
                            // The callback gets RdEditHeading as typed, not the trimmed value that
                            // was sent.
                            callBack.Invoke(RdEditHeading.ToString());
                        }
                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = reEditheadingResponseModel.Data.EditCustomerList.Comment;
                        }
                    }
                    else
                    {
                        // A null Data while RefereshTokkenhit is set is treated as a token
                        // refresh. The flag is cleared before the retry, so the method retries at
                        // most once, and a second null Data shows the server error message.
                        if (Utility.RefereshTokkenhit)
                        {
                            Utility.RefereshTokkenhit = false;
                            await ReEditHeading();
                        }
                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex);
            }
        }

        Command commandRename;
        public Command CommandRename => commandRename ?? (commandRename = new Command(async (object e) =>
        {
            try
            {
                if (!string.IsNullOrEmpty(RdEditHeading))
                {
                    Utility.HideKeyboard();
                    await ReEditHeading();
                    // ReEditHeading catches its own exceptions, so the popup closes after every
                    // attempt, including failed ones. An empty heading skips both the request and
                    // the close.
                    await Mopups.Services.MopupService.Instance.PopAsync(true);
                }
            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex);
            }
        }));

    }

}
