/*
 * Errors starts as an empty list rather than null, each entry holding one Message.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class UnauthenticatedErrorModel
    {
        public List<ErrorUnauthenticated> Errors { get; set; } = new();
    }

    public class ErrorUnauthenticated
    {
        public string Message { get; set; }
    }
}
