/*
 * Wraps the values-pack list as Data.ValuesPackData and adds the UnauthenticatedErrorModel members
 * at the top level.
 */
using SOLNERIO.Models.ResponseModels;

namespace SOLNERIO.Models.ResponseModels
{
    public class DataValuePack
{
    public ValuesPackDataValuePack ValuesPackData { get; set; }
}

public class GetValuesPackResponseModel : UnauthenticatedErrorModel
{
    public DataValuePack Data { get; set; }
}

}
