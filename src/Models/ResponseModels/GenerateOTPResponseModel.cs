/*
 * A reply shape that adds nothing to the inherited Errors list.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class GenerateOTPResponseModel : UnauthenticatedErrorModel
    {
    }
}
