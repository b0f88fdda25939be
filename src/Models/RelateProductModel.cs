/*
 * A replacement suggestion row built on ObservableObject; only SourcePreferedOrNot and
 * RelatedNameColor raise change notification through SetProperty, so on a row already shown only
 * the icon and the name colour can change. SuccessfulScanResultModel beside it has no members.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SOLNERIO.Models
{
    // A replacement suggestion on the scan result page.
    public class RelateProductModel : ObservableObject
    {
        public string Name { get; set; }
        public string Brand { get; set; }
        public string Parent { get; set; }
        public int ParentId { get; set; }
        public string SkuCode { get; set; }
        public string Score { get; set; }
        public string ScoreColor { get; set; }
        /// <summary>
        /// An int here, unlike the string preference fields of the other row models.
        /// </summary>
        public int IsPreferredOrNotCompany { get; set; }
        public string RSection { get; set; }
        public string RCategory { get; set; }
        public int RCateId { get; set; }
        public bool IsSubscriped { get; set; }
        public bool IsVScoreVisible { get; set; }

        private string sourcePreferedOrNot, relatedNameColor;
        public string SourcePreferedOrNot { get => sourcePreferedOrNot; set => SetProperty(ref sourcePreferedOrNot, value); }
        public string RelatedNameColor { get => relatedNameColor; set => SetProperty(ref relatedNameColor, value); }
    }

    public class SuccessfulScanResultModel { }
}
