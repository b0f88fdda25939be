/*
 * ValuesPackDataValuePack.Name holds a list of values packs, each a display Name with its numeric
 * id.
 */
using System.Collections.Generic;

namespace SOLNERIO.Models.ResponseModels
{
    public class NameValuePack
{
    public string Name { get; set; }
    public int Values_pack_id { get; set; }
}

public class ValuesPackDataValuePack
{
    public List<NameValuePack> Name { get; set; }
}

}
