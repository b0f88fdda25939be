/*
 * Reply to creating a preference: Data.CreatePreference.Preference carries an int status Code, the
 * preference Type and a Comment, all under the UnauthenticatedErrorModel base.
 */
using System;

namespace SOLNERIO.Models.ResponseModels
{
    public class PreferencePrefer
{
    public int Code { get; set; }
    public int Type { get; set; }
    public string Comment { get; set; }
}

public class CreatePreferencePrefer
{
    public PreferencePrefer Preference { get; set; }
}

public class DataPrefer
{
    public CreatePreferencePrefer CreatePreference { get; set; }
}

public class SavePreferedListModel : UnauthenticatedErrorModel
{
    public DataPrefer Data { get; set; }
}

}
