/*
 * Typed wrappers for the app's GraphQL calls. Each method takes a complete query string from its
 * caller and passes it to ServiceHelpers.ServiceInstance.ExecuteQueryAsync. That method posts it
 * as a JSON body with the stored bearer token and deserializes the reply into the method's
 * response model. The class keeps no state of its own, so its methods share the singleton's
 * HttpClient, token handling and refresh guard and need no particular call order. A null result
 * means the HTTP status was not a success (the reason phrase is left in
 * Utility.ServerSideIssueMessage); exceptions from sending are not caught anywhere in this chain.
 * Only SearchQuery and VerifyingOTP touch the result before returning it: the first fills in
 * defaults on product items, the second replaces a null access token with an empty string.
 */
using System;
using System.Threading.Tasks;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO.Services
{
    /// <summary>
    /// Holds no fields, so any number of instances can be created; all of them funnel into the one
    /// ServiceHelpers singleton and its shared token state.
    /// </summary>
    public class GraphClient
    {
        //A Function Which Make a Post Call from Client Api Simply
        #region Search API
        public async Task<SearchRespnseModel> SearchQuery<T>(string query)
        {
            // The endpoint literal is only a fallback: ExecuteQueryAsync posts to the SOLNERIO_API
            // environment variable instead whenever that variable is set.
            var graphResult = await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SearchRespnseModel>(query, "https://api.scanner.example/graphql");
            // ProcessSearchResult repeats this null check and also tolerates missing Data or
            // SearchTopProducts, so a reply without them comes back unchanged.
            if (graphResult != null)
            {
                // Items are changed in place on the same object that is then returned.
                ServiceHelpers.ServiceInstance.ProcessSearchResult(graphResult);
            }
            return graphResult;

        }

        #endregion

        #region CompanySearchQuery
        /// <summary>
        /// If the reply's first GraphQL error is "Unauthenticated.", a token refresh runs inside
        /// ExecuteQueryAsync, yet this same error reply is still deserialized and returned; the
        /// filter search itself is not retried.
        /// </summary>
        public async Task<FilterSearchResponseModel> CompanySearchQuery<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<FilterSearchResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region KeywordSearchQuery
        /// <summary>
        /// Network failures and the HttpClient timeout (100 seconds by default, not changed here)
        /// surface as exceptions from this await, since nothing in the chain catches them.
        /// </summary>
        public async Task<KeywordSearchResponseModel> KeywordSearchQuery<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<KeywordSearchResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region ScanQuery
        /// <summary>
        /// The query text is sent verbatim as the JSON "query" field with no separate variables, so
        /// any scanned value must already be written into the string.
        /// </summary>
        public async Task<SuccessfulScanResponseModel> ScanQuery<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SuccessfulScanResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Relatedproducts
        /// <summary>
        /// A 401 or any other non-success status does not trigger a refresh; it yields null with
        /// the reason phrase left in Utility.ServerSideIssueMessage.
        /// </summary>
        public async Task<RelatedProductResponseModel> RelatedProductsQuery<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<RelatedProductResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Save prefered list
        /// <summary>
        /// Writes use the same POST path as reads; only the query text decides whether the server
        /// runs a query or a mutation.
        /// </summary>
        public async Task<SavePreferedListModel> SavePreferedList<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SavePreferedListModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Validation before storing data
        public async Task<DataExistsResponseModel> CheckDataExistOrNot<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<DataExistsResponseModel>(query, "https://api.scanner.example/graphql");
        }


        #endregion

        #region Store History
        public async Task<StoreHistoryResponseModel> StoreHistory<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<StoreHistoryResponseModel>(query, "https://api.scanner.example/graphql");
        }


        #endregion

        #region Registration
        /// <summary>
        /// If no AccessToken is stored yet, the Authorization header still goes out, carrying only
        /// "Bearer " with an empty token.
        /// </summary>
        public async Task<UserRegistrationResponseModel> UserRegistration<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<UserRegistrationResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Generate OTP

        /// <summary>
        /// Unlike most methods here it has no type parameter, so callers invoke it as
        /// GenerateOTP(query).
        /// </summary>
        public async Task<GenerateOTPResponseModel> GenerateOTP(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<GenerateOTPResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Validate Generated OTP

        public async Task<ValidateGeneratedOTPResponseModel> VerifyingOTP(string query)
        {
            var graphResult = await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<ValidateGeneratedOTPResponseModel>(query, "https://api.scanner.example/graphql");
            // Each link of the chain is checked for null first; the two token tests together
            // simply mean Access_token is null, because a null string also passes IsNullOrEmpty.
            if(graphResult!=null && graphResult.Data!=null && graphResult.Data.OtpVerifiCationLatest!=null && graphResult.Data.OtpVerifiCationLatest.Access_token==null && (String.IsNullOrEmpty(graphResult.Data.OtpVerifiCationLatest.Access_token)))
            {
                // Example: a reply with no token value, or a JSON null that
                // NullValueHandling.Ignore leaves unset, ends up with Access_token == "", so code
                // reading it needs no null check.
                graphResult.Data.OtpVerifiCationLatest.Access_token = string.Empty;
            }
            return graphResult;
        }
        #endregion

        #region Save Value Pack
        public async Task<ValuesPackResponseModel> SaveValuesPacks<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<ValuesPackResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Get Value Pack
        /// <summary>
        /// Saving and listing value packs hit the same endpoint; this method differs from
        /// SaveValuesPacks only in the model the reply is read into.
        /// </summary>
        public async Task<GetValuesPackResponseModel> ValuesPackList<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<GetValuesPackResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region PreferredOrDontPreferred
        public async Task<PreferredListResponseModel> PreferredOrDontPreferred<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<PreferredListResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Remove Product
        public async Task<RemoveProductResponseModel> RemoveProducts<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<RemoveProductResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Remove Product From Preferred or Not Preferred
        public async Task<RemoveFromPreferedornotResponseModel> RemoveProductsFromPreferedorNot<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<RemoveFromPreferedornotResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Image Upload
        /// <summary>
        /// Only a query string is sent, as JSON text, so whatever identifies the image must be
        /// embedded in that text; no file or multipart content is attached.
        /// </summary>
        public async Task<ImageUploadResponseModel> UploadImage<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<ImageUploadResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Favourite Stores
        public async Task<FavouriteStoresListResponseModel> GetFavouriteLists<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<FavouriteStoresListResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region store favourite list
        public async Task<StoreFavouriteStoresResponseModel> StoreFavouriteList<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<StoreFavouriteStoresResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region History Model
        /// <summary>
        /// Returned as parsed: unlike SearchQuery, no default values are filled in, so null fields
        /// in the model stay null.
        /// </summary>
        public async Task<ScannedHistoryResponseModel> History<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<ScannedHistoryResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region ParentSuggestions
        public async Task<ProductDetailsResponseModel> ParentSuggestions<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<ProductDetailsResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Brand Suggestions
        public async Task<BrandProductDetailsResponseModel> BrandSuggestions<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<BrandProductDetailsResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Category Suggestions
        public async Task<CategorySuggestionsResponseModel> CategorySuggestions<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<CategorySuggestionsResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Keyword Suggestions
        public async Task<KeywordSuggestionResponseMode> KeywordSuggestions<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<KeywordSuggestionResponseMode>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region create new List
        /// <summary>
        /// Each call builds its own HttpRequestMessage, so calls running at the same time share no
        /// request state; only the HttpClient and its default headers are shared.
        /// </summary>
        public async Task<CreateNewListResponseModel> CreateNewList<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<CreateNewListResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Fetch Saved List Of User
        public async Task<FetchSavedListResponseModel> FetcheSavedList<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<FetchSavedListResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Save Favourite Store
        public async Task<SaveFavouriteStoreResponseModel> SaveFavouriteStore<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SaveFavouriteStoreResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Re Edit Header
        public async Task<ReEditheadingResponseModel> ReEditHeading<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<ReEditheadingResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Get User Profile Data
        public async Task<GetUserProfileResponseModel> GetUserProfileData<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<GetUserProfileResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Get Generic All Suggestions
        public async Task<SuggestionsResponseModel> GetSuggestions<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SuggestionsResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region FetchSavedListService
        public async Task<SavedListDataResponseModel> FetchSavedListService<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SavedListDataResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Remove Product List
        public async Task<RemoveProductListResponseModel> RemoveProductList<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<RemoveProductListResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Save New List
        public async Task<SaveListResponseModel> SaveNewList<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SaveListResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Remove List
        public async Task<RemoveListResponseModel> RemoveList<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<RemoveListResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Save Notes
        public async Task<SaveNotesResponseModel> SaveNotes<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SaveNotesResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Replace Item
        public async Task<ReplaceItemResponseModel> ReplaceItem<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<ReplaceItemResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Buy Subscription
        /// <summary>
        /// The Authorization token is read from Preferences at send time, so a token stored by a
        /// refresh just before this call is already used.
        /// </summary>
        public async Task<SubscriptionStatusResponseModel> BuySubscription<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SubscriptionStatusResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Update Subscriber
        public async Task<UpdateSubscriberResponseModel> UpdateSubscriber<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<UpdateSubscriberResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Get Master Suggestions
        public async Task<MasterSuggestionResponseModel> GetMasterSuggestion<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<MasterSuggestionResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Checked Items
        public async Task<CheckedItemsResponseModel> CheckedItems<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<CheckedItemsResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Delete Account
        /// <summary>
        /// Nothing local is cleared here; the stored AccessToken and other preferences stay as they
        /// are after this call returns.
        /// </summary>
        public async Task<DeleteAccountResponseModel> DeleteAccount<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<DeleteAccountResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Update OS and Package Id
        public async Task<UpdateOSAndSubscription> UpdateOsandSubscription<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<UpdateOSAndSubscription>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Get Preferred Data
        public async Task<PreferredVScoreResponseModel> GetPrefereedData<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<PreferredVScoreResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Send OTP
        public async Task<SendOtpResponseModel> SendOTPData<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SendOtpResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Validate email
        /// <summary>
        /// Reads into the same ValidateGeneratedOTPResponseModel as VerifyingOTP but skips its
        /// null-token replacement, so Access_token may still be null here.
        /// </summary>
        public async Task<ValidateGeneratedOTPResponseModel> OTPValidatewithemail<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<ValidateGeneratedOTPResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Store version number
        public async Task<StoreVersionResponseModel> StoreVersionNumber<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<StoreVersionResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region get subscription status from admin

        public async Task<SubscriptionAvailFromAdmin> GetSubscriptionFromAdmin<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SubscriptionAvailFromAdmin>(query, "https://api.scanner.example/graphql");
        }


        #endregion get subscription status from admin

        #region get free subscription for new user
        public async Task<FreeSubscriptionForNewUser> GetFreeSubscriptionforNewUser<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<FreeSubscriptionForNewUser>(query, "https://api.scanner.example/graphql");
        }
        #endregion get free subscription for new user

        #region save user time
        public async Task<SaveUserTimeResponseModel> SaveUserTime<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<SaveUserTimeResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion

        #region Get Latest Suggestion
        /// <summary>
        /// The stored bearer header is still attached, because ExecuteQueryAsync adds it to every
        /// request it sends.
        /// </summary>
        public async Task<GetLatestSuggestionsResponseModel> GetLatestSuggestionWithoutTokken<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<GetLatestSuggestionsResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion
        #region Contactus API
        public async Task<ContactUSResponseModel> ContactUSAPIService<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<ContactUSResponseModel>(query, "https://api.scanner.example/graphql");
        }
        #endregion
        #region Detail Category API
        /// <summary>
        /// A successful reply whose body is the JSON literal null also deserializes to null, so a
        /// null result does not by itself prove an HTTP failure.
        /// </summary>
        public async Task<DetailCategoryResponse> DetailCategoryAPIService<T>(string query)
        {
            return await ServiceHelpers.ServiceInstance.ExecuteQueryAsync<DetailCategoryResponse>(query, "https://api.scanner.example/graphql");
        }
        #endregion
    }
}
