/*
 * Generic holder whose only state is a settable Data value of type T.
 */
using System.Net.Http.Headers;
using static SOLNERIO.Utilities.Utility;

namespace SOLNERIO.Services;

public class APIServices<T>
{
    public APIServices()
    {

    }

    public T Data { get; set; }
}
