/*
 * Reply to adding notes: Data.AddNotes carries an int status Code and a Comment beneath the
 * UnauthenticatedErrorModel base members.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class AddNotesSaveNote
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }

    public class DataSaveNote
    {
        public AddNotesSaveNote AddNotes { get; set; }
    }

    public class SaveNotesResponseModel : UnauthenticatedErrorModel
    {
        public DataSaveNote Data { get; set; }
    }
}
