/*
 * Two plain data holders: a subscription package with its type and two check strings, and a year.
 */
namespace SOLNERIO.Models
{
    public class SubscriptionModel
    {
        public string PackageName { get; set; }
        public string SubscriptionType { get; set; }
        public string PremiumCheck { get; set; }
        public string FreeCheck { get; set; }
    }

    public class YearModel
    {
        public int Year { get; set; }
    }
}
