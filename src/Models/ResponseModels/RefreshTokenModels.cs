/*
 * Token refresh reply: Data.RefreshedToken carries a status Code, a Comment and the new Token
 * string, which stays null if the reply omits it.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class DataNew
    {
        public RefreshTokenNew RefreshedToken { get; set; }
    }

    public class RefreshTokenNew
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public string Token { get; set; }
    }

    public class RefreshTokenResposneModel :UnauthenticatedErrorModel
    {
        public DataNew Data { get; set; }
    }
}
