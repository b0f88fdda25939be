/*
 * Reply to a missing-product image upload: Data.MissingProducts carries a status Code and a
 * Comment.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class MissingProductsImageUpload
{
    /// <summary>
    /// Code is a string here, so compare it as text rather than as a number.
    /// </summary>
    public string Code { get; set; }
    public string Comment { get; set; }
}

public class DataImageUpload
{
    public MissingProductsImageUpload MissingProducts { get; set; }
}

public class ImageUploadResponseModel : UnauthenticatedErrorModel
{
    public DataImageUpload Data { get; set; }
}

}
