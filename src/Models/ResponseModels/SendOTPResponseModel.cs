/*
 * One-time code reply: Data.GenerateCodeWithEmail.Customer echoes device id, mobile number and
 * account code alongside an int status Code and a Comment.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class CustomerSendOTP
{
    public string Device_id { get; set; }
    public string Mobile_number { get; set; }
    public string Account_code { get; set; }
    public int Code { get; set; }
    public string Comment { get; set; }
}

public class DataSendOTP
{
    public GenerateCodeWithEmailSendOTP GenerateCodeWithEmail { get; set; }
}

public class GenerateCodeWithEmailSendOTP
{
    public CustomerSendOTP Customer { get; set; }
}

public class SendOtpResponseModel : UnauthenticatedErrorModel
{
    public DataSendOTP Data { get; set; }
}

}
