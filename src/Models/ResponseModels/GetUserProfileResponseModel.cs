/*
 * Nested shape of a user-profile reply: GetUserProfileResponseModel.Data holds CustomerProfile,
 * whose Code and Comment sit beside a Details block with the profile fields, value packs and
 * favourite stores. Each layer is a plain settable class, so a missing level stays null and
 * readers should check each hop.
 */
using System.Collections.Generic;
using SOLNERIO.Models.ResponseModels;

namespace SOLNERIO.Models.ResponseModels
{
    public class CustomerProfileUserProfile
{
    public int Code { get; set; }
    public string Comment { get; set; }
    public DetailsUserProfile Details { get; set; }
}

public class DataUserProfile
{
    public CustomerProfileUserProfile CustomerProfile { get; set; }
}

public class DetailsUserProfile
{
    public string profiledata1 { get; set; }
    public string Zip_code { get; set; }
    public string profiledata2 { get; set; }
    public string Gender { get; set; }
    public string Birth_year { get; set; }
    public List<ValuePackUserProfile> Value_packs { get; set; }
    public List<FavouriteStoreUserProfile> Favourite_store { get; set; }
}

public class FavouriteStoreUserProfile
{
    public int Banner_id { get; set; }
    public string Banner_name { get; set; }
    /// <summary>
    /// Sequence is kept as a string, so ordering stores by it compares text, not numbers; for
    /// example "10" sorts before "9".
    /// </summary>
    public string Sequence { get; set; }
}

public class GetUserProfileResponseModel : UnauthenticatedErrorModel
{
    public DataUserProfile Data { get; set; }
}

public class ValuePackUserProfile
{
    public int Values_pack_id { get; set; }
    public string Values_pack_name { get; set; }
}

}
