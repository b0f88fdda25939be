/*
 * Static helpers and app-wide state for a .NET MAUI app. It holds settable flags and Action
 * callbacks that other code reads and invokes, reports crashes to AppCenter, looks up the device
 * id, creates a SQLite provider lazily, and resumes onboarding navigation from a saved "PageFlow"
 * preference. EncryptString and DecryptString are a symmetric pair and must keep the same key
 * derivation, mode and IV. Most of the class builds GraphQL request text: each builder splices its
 * arguments into an interpolated string and returns it without sending anything, so the HTTP call
 * and response parsing happen in callers. No builder escapes its arguments or puts quotes around
 * them, so callers must pass values already in GraphQL literal form.
 */
using System.Net.Http.Json;
using System.Text;
using SOLNERIO.Services;
using SOLNERIO.Views;

namespace SOLNERIO.Utilities
{
    public static class Utility
    {
        /// <summary>
        /// Plain shared field with no initializer, so it is null until some caller assigns it.
        /// </summary>
        public static string BrandName;
        /// <summary>
        /// Cache used by GetDeviceid: it holds the last id that was read successfully and is
        /// returned unchanged when a later read throws.
        /// </summary>
        private static string deviceid;
		
		#region Properties
        public static bool CategoriesViewShorting { get; set; }
        public static bool IsBrandSelectorOnCategories { get; set; }
        public static bool CategoriesViewBrand { get; set; }
        public static string Applicationstrattime { get; set; }
        public static bool IsNewTokenAvailable { get; set; } = false;
        public static string UserUniqueId { get; set; }
        public static bool RefereshTokkenhit { get; set; } = false;
        public static string ServerSideIssueMessage { get; set; } = "We are under maintainence. Thanks for your patience.";
        public static bool FreshInstallApplication { get; set; } = false;
        public static bool NewUserFreeTrailPopMessage { get; set; } = false;
        /// <summary>
        /// Callback slots that code elsewhere assigns and invokes. Each one is null until assigned,
        /// so invoking an unassigned slot without a null check throws NullReferenceException.
        /// </summary>
        public static Action GetInvoked { get; set; }
        public static Action CheckSubscriptionFromAdmin { get; set; }
        public static Action CallScanButton { get; set; }
        public static Action CallLocalDatabase { get; set; }

        /// <summary>
        /// Backing field for SQLiteProvider, null until the getter first runs.
        /// </summary>
        private static Interfaces.ISQLiteDataBase sqliteProvider;

        /// <summary>
        /// Members carry explicit values 2 to 4, so an int cast to this enum names a member only
        /// for 2, 3 or 4; 0 and 1 have no named member.
        /// </summary>
        public enum Category
        {
           Category = 2,
            SubCategory = 3,
            CatUid = 4,
        }
        public enum SetStatus { Cancel, Prefered, Dontprefered }
        /// <summary>
        /// Implicit values run from none=0 to Done=5. The integers 1 to 4 that ManageFlowData
        /// switches on line up with Registration through Subscription here, so reordering the
        /// members would break that correspondence.
        /// </summary>
        public enum PageFlow { none, Registration, ValuesPack, FavouriteStores, Subscription, Done }
        #endregion
		
		
		        #region Global error Handling
        /// <summary>
        /// Reports a handled exception to AppCenter Crashes with one property whose key is the
        /// view-model name and whose value is the method name, for example key "Utility" with value
        /// "GetDeviceId".
        /// </summary>
        public static void GlobalError(Exception ex, string viewModel, string method)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex,
                new Dictionary<string, string> { { viewModel, method } });
        }
        /// <summary>
        /// Returns the id from the device-id provider, prefixed with "iOS Device Id - " on every
        /// platform other than Android. On any exception it reports the error and returns an empty
        /// string, so callers never see it throw.
        /// </summary>
        public static string GetDeviceId()
        {
            try
            {
                banditoth.MAUI.DeviceId.DeviceIdProvider Device = new banditoth.MAUI.DeviceId.DeviceIdProvider();
                var result = Device.GetDeviceId();
                return DeviceInfo.Platform == DevicePlatform.Android ? result : "iOS Device Id - " + result;
            }
            catch (Exception ex)
            {
                GlobalError(ex, "Utility", "GetDeviceId");
                return string.Empty;
            }
        }

        /// <summary>
        /// Created on first read and the same instance is returned on every later read.
        /// </summary>
        public static Interfaces.ISQLiteDataBase SQLiteProvider
        {
            get
            {
                if (sqliteProvider == null)
                {
                    sqliteProvider = new Interfaces.SQLiteDroid();
                }
                return sqliteProvider;
            }
        }

        /// <summary>
        /// Read once when the class is first initialized, so later rotation or display changes are
        /// not reflected; MainDisplayInfo reports Width in pixels.
        /// </summary>
        internal static double screenWidth = DeviceDisplay.MainDisplayInfo.Width;

        #endregion
		
        /// <summary>
        /// Resumes interrupted onboarding by reading the integer stored under "PageFlow" and
        /// pushing the matching view. For example, a stored 3 pushes FavoriteStoresView, while 5 or
        /// any other unmapped value hits the default branch and returns. The try block only covers
        /// work before queuing, so an exception thrown inside the queued async lambda is not
        /// reported by this catch.
        /// </summary>
        public static void ManageFlowData()
        {
            try
            {
                var Retrive = Preferences.Get("PageFlow", 0);
                // Preferences.Get returns the default 0 when no "PageFlow" key exists, which skips
                // navigation entirely.
                if (Retrive != 0)
                {
                    Type viewType;

                    // Get the type of the view based on the retrieved value
                    switch (Retrive)
                    {
                        case 1:
                            viewType = typeof(RegistrationView);
                            break;
                        case 2:
                            viewType = typeof(ValuesPackView);
                            break;
                        case 3:
                            viewType = typeof(FavoriteStoresView);
                            break;
                        case 4:
                            viewType = typeof(SubscritionView);
                            break;
                        default:
                            return; // Exit the method if no valid value is retrieved
                    }

                    // Use MainThread.BeginInvokeOnMainThread to ensure navigation on the main thread
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // Activator.CreateInstance needs each mapped view to have a public
                        // parameterless constructor, and the cast to Page throws if a mapped type
                        // does not derive from Page.
                        await Application.Current.MainPage.Navigation.PushAsync((Page)Activator.CreateInstance(viewType)).ConfigureAwait(false);
                    });
                }
            }
            catch (Exception ex)
            {
                GlobalError(ex, "Utility", "ManageFlowData");
            }
        }


        /// <summary>
        /// Android-only: asks the system input method manager to hide the soft keyboard for the
        /// view that has focus in the current activity. If the service cannot be obtained nothing
        /// happens. If there is no current activity or focused view, the token passed is null.
        /// </summary>
        public static void HideKeyboard()
        {
            var context = Microsoft.Maui.MauiApplication.Current;
            var inputManager = context?.GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            if (inputManager != null)
            {
                var windowToken = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity?.CurrentFocus?.WindowToken;
                inputManager.HideSoftInputFromWindow(windowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// Encrypts with AES in CBC mode using a 32-byte key, the SHA-256 hash of the ASCII
        /// passphrase, which gives AES-256. The IV is a fixed 16-byte array shared with
        /// DecryptString, so identical plaintext always yields identical output. The default PKCS7
        /// padding rounds output up to whole 16-byte blocks: a 5-character input gives 16 cipher
        /// bytes, or 24 Base64 characters, and a 16-character input gives 32 bytes, or 44
        /// characters.
        /// </summary>
        public static string EncryptString(string plainText)
        {
            string text = "<encryption-key>";
            byte[] key = System.Security.Cryptography.SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes(text));
            System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
            aes.Mode = System.Security.Cryptography.CipherMode.CBC;
            aes.Key = key;
            byte[] iv = new byte[16];
            aes.IV = iv;
            MemoryStream memoryStream = new MemoryStream();
            System.Security.Cryptography.ICryptoTransform transform = aes.CreateEncryptor();
            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Write);
            // Encoding.ASCII replaces any character above 127 with '?', so such text does not
            // survive a round trip through DecryptString.
            byte[] bytes = Encoding.ASCII.GetBytes(plainText);
            cryptoStream.Write(bytes, 0, bytes.Length);
            // FlushFinalBlock writes the padded last block, so reading memoryStream before this
            // call would lose up to 16 bytes.
            cryptoStream.FlushFinalBlock();
            byte[] array = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            return Convert.ToBase64String(array, 0, array.Length);
        }

        /// <summary>
        /// Reverses EncryptString and succeeds only with the same passphrase, hashing, mode and IV.
        /// Malformed Base64 throws FormatException, and ciphertext made with other settings
        /// normally fails the padding check with CryptographicException. Either exception reaches
        /// the caller after the finally block closes both streams.
        /// </summary>
        public static string DecryptString(string cipherText)
        {
            string text = "<encryption-key>";
            byte[] key = System.Security.Cryptography.SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes(text));
            System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
            aes.Mode = System.Security.Cryptography.CipherMode.CBC;
            aes.Key = key;
            byte[] iv = new byte[16];
            aes.IV = iv;
            MemoryStream memoryStream = new MemoryStream();
            System.Security.Cryptography.ICryptoTransform transform = aes.CreateDecryptor();
            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Write);
            string result = string.Empty;
            try
            {
                byte[] array = Convert.FromBase64String(cipherText);
                cryptoStream.Write(array, 0, array.Length);
                cryptoStream.FlushFinalBlock();
                byte[] array2 = memoryStream.ToArray();
                // Decoded as ASCII, matching the encoding EncryptString used on the way in.
                result = Encoding.ASCII.GetString(array2, 0, array2.Length);
            }
            finally
            {
                memoryStream.Close();
                cryptoStream.Close();
            }

            return result;
        }

        /// <summary>
        /// Same lookup as GetDeviceId, but it stores the result in the deviceid field. On an
        /// exception it reports the error and returns whatever the field held before, which is null
        /// if no earlier call succeeded.
        /// </summary>
        public static string GetDeviceid()
        {
            try
            {
                banditoth.MAUI.DeviceId.DeviceIdProvider Device = new banditoth.MAUI.DeviceId.DeviceIdProvider();
                if (DeviceInfo.Platform == DevicePlatform.Android)
                    deviceid = Device.GetDeviceId();
                else
                    deviceid = "iOS Device Id - " + Device.GetDeviceId();
            }
            catch (Exception ex)
            {
                GlobalError(ex, "Utility", "GetDeviceid");
            }
            return deviceid;
        }

        /// <summary>
        /// Overload that reports the exception to AppCenter with no extra properties.
        /// </summary>
        public static void GlobalError(Exception ex)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
        }
		#region Predictive Search Queries
        /// <summary>
        /// Anonymous query: the leading "{" has no operation keyword. In an interpolated string
        /// "{{" and "}}" emit single braces, so SearchQuery("milk","1","10","20") yields
        /// "{searchTopProducts(keyword:milk, type:1,latitude :10,longitude:20){code comment
        /// best_matches{...},non_best_matches{...}}}". The final three braces close
        /// non_best_matches, the field's selection and the outer block.
        /// </summary>
        public static string SearchQuery(string Product, string Type, string Latitude, string Longitude)
        {
            var query = "{" + $"searchTopProducts(keyword:{Product}, type:{Type},latitude :{Latitude},longitude:{Longitude})" + $"{{code comment best_matches{{value type primary_id score parent_id preferred parent category category_id}}," + $"non_best_matches{{value type primary_id score parent preferred category parent_id category_id}}}}}}";
            return query;
        }

        /// <summary>
        /// Nests best_matches and non_best_matches inside details, so the string ends in four
        /// closing braces for non_best_matches, details, the searchByCompany selection and the
        /// query block.
        /// </summary>
        public static string CompanySearchQuery(string Product, int Type)
        {
            var query = "query {" + $"searchByCompany(keyword:{Product}, type:{Type.ToString()})" + $"{{code comment " + $"details{{best_matches{{type value score primary_id  parent_id parent preferred}}," + $"non_best_matches{{type value score primary_id parent_id parent preferred}}}}}}}}";
            return query;

        }

        /// <summary>
        /// KeywordSearchQuery("tea", 2, "1.5", "3.5") yields "query
        /// {searchByArguement(keyword:tea,type:2,latitude :1.5,longitude:3.5){code, comment,details
        /// {...}}}". GraphQL treats the commas between fields as plain separators.
        /// </summary>
        public static string KeywordSearchQuery(string Product, int Type, string Latitude, string Longitude)
        {
            var query = "query {" + $"searchByArguement(keyword:{Product},type:{Type.ToString()},latitude :{Latitude},longitude:{Longitude})" +
               $"{{code, comment,details {{value,type,primary_id,countofproduct , category_id ,category }}}}}}";
            return query;
        }
        #endregion
		
		#region Scanning
        /// <summary>
        /// Looks up products by SKU near the given coordinates. Categories, brand and parent are
        /// nested under items, and the trailing four braces close parent, items, the products
        /// selection and the query.
        /// </summary>
        public static string SuccessfulScanQuery(string skucode, string Latitude, string Longitude)
        {
            var query = "query {" + $"products(sku: {skucode},latitude:{Latitude},longitude:{Longitude})" +
                $" {{ code comment " +
                $" items {{ name score sku " +
                $"categories {{ uid name level }}" +
                $"brand {{ brand }}" +
                $" parent {{ parent parent_id }}}}}}}}";

            return query;
        }

        /// <summary>
        /// CategID is rendered as digits through ToString. The selection mixes comma and space
        /// separators, and GraphQL accepts both.
        /// </summary>
        public static string RelatedProducts(string SkuCode, int CategID)
        {
            var query = "query {" + $"getRelatedParent(sku:{SkuCode}," +
                $"category_id: {CategID.ToString()}) {{" +
                $"error code message category_id " +
                $"subcategory1,current_score " +
                $"subcategory2,category details{{brand_id score,parent_name ,brand_name,parent_id, preferred }}}}}}";
            return query;
        }

        /// <summary>
        /// Aliases the products field as xamarin, so the response data arrives under the key
        /// "xamarin", not "products". The filter renders as filter: {sku: { eq: &lt;skucode&gt; }},
        /// an exact match on SKU.
        /// </summary>
        public static string RapidScanQuery(string skucode)
        {
            var query = "query{xamarin:products(filter: " + $"{{sku: {{ eq: {skucode} }}}})" +
                "{total_count items {name sku brand parent average score " +
                $"categories{{uid level name }}" +
                $"description {{html}}image {{url label }}price_range" +
                $" {{minimum_price{{regular_price " +
                $"{{value currency }}" +
                $"}}}}}}" +
                $"page_info {{page_size current_page }}}}}}";

            return query;

        }
        #endregion
		
		#region Prefered / NotPrefered
        /// <summary>
        /// prefered is placed unquoted as the type argument, so it must already be a value the
        /// schema accepts, such as an enum name.
        /// </summary>
        public static string SavePreferedData(string Parent_id, string prefered, string Latitude, string Longitude)
        {
            var query = "mutation {" + $"createPreference(parent_id:{Parent_id},latitude :{Latitude},longitude:{Longitude}" +
                 $" type:{prefered})" +
                 $"{{preference{{code type comment}}}}}}";

            return query;
        }

        /// <summary>
        /// Anonymous query that checks whether a preference exists. The text lists brand before
        /// parent, the reverse of the parameter order.
        /// </summary>
        public static string CheckDataExists(string Parent, string Brand)
        {
            var query = "{" + $"preferencesValidate(brand:{Brand}, parent:{Parent})" +
                $"{{Records {{code,type,comment}}}}}}";

            return query;
        }

        /// <summary>
        /// Wraps the four values in an input object whose braces come from "{{" and "}}" in the
        /// interpolated string.
        /// </summary>
        public static string StoreHistory(string Product, string OS, string IpAddress, string Type)
        {
            var query = "mutation{" + $"createCustomerSearch(input:{{term:{Product},os:{OS},ip_address:{IpAddress},type:{Type}}}){{" +
                $"code comment search_term {{term,customer_id, os,ip_address,type}}}}}}";

            return query;
        }
		#endregion

	    #region Custom Authentication	  
        /// <summary>
        /// Builds the createNewCustomer mutation with name, email, phone, device id, birth date,
        /// gender and zip code in the input object. The response is read from customer.response as
        /// code, customer_id and message.
        /// </summary>
        public static string UserRegistration(string fname, string lname, string email, string password, string dob, string gender, string zipcode, string issubscrised, string deviceid, string mobilenumber)
        {
            var query = "mutation" + $"{{createNewCustomer(input:{{firstname:{fname}," +
                $"lastname:{lname},email:{email},phoneNumber:{mobilenumber},deviceId:{deviceid} ," +
                $" date_of_birth:{dob},gender: {gender},zip_code: {zipcode}" +
              $"}})" + $"{{customer{{response{{code,customer_id,message}}}}}}}}";

            return query;
        }

        /// <summary>
        /// Maps mobileNumber, deviceId and email to firstentry127_pp, thirdentry128_nn and
        /// secondentry124_ss respectively. Swapping the arguments sends the values under the wrong
        /// fields without any error here.
        /// </summary>
        public static string SendOTP(string deviceId, string mobileNumber, string email)
        {
            var query = "mutation" + $" {{generateCodeWithEmail(input:{{firstentry127_pp:{mobileNumber}," +
                $"thirdentry128_nn:{deviceId}," +
                $"secondentry124_ss:{email}" +
                $"}}){{customer{{device_id code comment mobile_number account_code}}}}}}";
            return query;
        }

        /// <summary>
        /// Checks an OTP for a device and phone number. The selection returns the access token
        /// together with preference, valuePack, favoriteStore, is_subscribed, customerProfile and
        /// subscription_details dates.
        /// </summary>
        public static string ValidateOTP(string OTP, string DeviceId, string MobileNumber,string os)
        {
            var query = "mutation" + $"{{accountValidation(accountCode:{OTP},device_id:{DeviceId},mobile_number:{MobileNumber}, os:{os})" +
                  $"{{accountCode,device_id iscodeValidated code comment  access_token preference valuePack is_subscribed old_user customerProfile  favoriteStore store_type banner_id subscription_details" +
                  $" {{start_date end_date product_id}}}}}}";

            return query;
        }

        /// <summary>
        /// Email-based variant of ValidateOTP that passes device id, mobile number and email as
        /// datavalue_ss, datavalue_nn and datavalue_pp. Its selection asks for magicotp and leaves
        /// out accountCode.
        /// </summary>
        public static string ValidatewithEmailOTP(string OTP, string DeviceId, string MobileNumber, string Email,string os)
        {
            var query = "mutation" + $"{{otpVerifiCationLatest( accountCode:{OTP}, datavalue_ss:{DeviceId},datavalue_nn:{MobileNumber}, datavalue_pp:{Email} os:{os}, )" +
                $"{{device_id iscodeValidated code comment access_token preference valuePack is_subscribed old_user favoriteStore customerProfile store_type magicotp subscription_details" +
                $"{{start_date end_date product_id }}}}}}";

            return query;
        }
        #endregion

        #region Values Pack

        /// <summary>
        /// Ends with only two closing braces because the mutation's selection set is the outermost
        /// block: "mutation{createValuePack(vp1: a,vp2:b,vp3:c){vp1,vp2,vp3 customer_id comment
        /// code}}".
        /// </summary>
        public static string SaveValuesPack(string FirstChoice, string SecondChoice, string ThirdChoice)
        {
            var query = "mutation" + $"{{createValuePack(vp1: {FirstChoice},vp2:{SecondChoice},vp3:{ThirdChoice})" +
                $"{{vp1,vp2,vp3 customer_id comment code}}}}";

            return query;
        }
        #endregion

        #region User


        /// <summary>
        /// Takes no arguments and always returns the same text, "{RefreshedToken{code comment
        /// token}}".
        /// </summary>
        public static string RefereshToken()
        {
            var query = "{" + $"RefreshedToken{{code comment token}}}}";

            return query;
        }
        public static string ValuesPackList()
        {
            var query = "{" + $"valuesPackData {{name{{name values_pack_id}}}}}}";

            return query;
        }

        public static string GetPreferredOrDontPreferredList()
        {
            var query = "{" + $"preferences{{allRecords {{customer_id brand parent parent_id score primary_id type}}}}}}";

            return query;
        }

        /// <summary>
        /// RemoveProducts(5) returns "mutation {removePreferenceItem(primary_id:5){code comment}}".
        /// It targets a preference by primary_id, while RemoveProductsFromPreferedOrNot uses
        /// parent_id through removePreferredItem.
        /// </summary>
        public static string RemoveProducts(int Id)
        {
            var query = "mutation {" + $"removePreferenceItem(primary_id:{Id.ToString()}){{code comment}}}}";

            return query;
        }

        public static string RemoveProductsFromPreferedOrNot(int Id)
        {
            var query = "mutation {" + $"removePreferredItem(parent_id:{Id.ToString()}){{code comment}}}}";

            return query;
        }

        /// <summary>
        /// brand_id goes through ToString, and ImageName is sent as the image argument exactly as
        /// given, unquoted like the other values.
        /// </summary>
        public static string UploadImage(int brand_id, string UPC, string ImageName, string Latitude, string Longitude)
        {
            var query = "mutation{" + $"missingProducts(brand_id:{brand_id.ToString()}, upc:{UPC}, image:{ImageName}, latitude: {Latitude}, longitude: {Longitude})" +
                $"{{code comment}}}}";

            return query;
        }

        /// <summary>
        /// Paging is fixed at currentPage 1 and pageSize 10, so this builder can only request the
        /// first ten stores.
        /// </summary>
        public static string GetFavoriteList()
        {
            var query = "query" + "{" + "storeList(currentPage:1, pageSize:10)" +
                $"{{code,comment details{{primary_id store_name}}}}}}";

            return query;
        }

        /// <summary>
        /// StoreLists goes into store_id unchanged, so it must already use whatever list or scalar
        /// syntax the schema expects.
        /// </summary>
        public static string StoreFavouriteStores(string StoreLists)
        {
            var query = "mutation{" + $"saveFavouriteStore(store_id:{StoreLists}){{code,comment}}}}";
            return query;

        }


        /// <summary>
        /// Takes no arguments. Each history entry carries parent, category, subcategories, upc,
        /// score, preferred flag, brand and date.
        /// </summary>
        public static string History()
        {
            var query = $"{{customerScannedHistory{{code comment scannedHistory" +
                $"{{parent_id category parent subcategory1  subcategory2 upc score preferred product_desc brand_id brand date upc}}}}}}";

            return query;
        }
        #endregion

		#region Search & Suggestions
		
		/// <summary>
		/// Paged lookup where CurrentPage and PageSize are written as plain integers.
		/// ParentSuggestions("12", "A", 2, 20) gives "parentDetail(parent_id:12,
		/// type:A,currentPage:2,pageSize:20)". The brand, category and keyword builders below
		/// follow the same shape with a different id argument.
		/// </summary>
		public static string ParentSuggestions(string ParentId, string Type, int CurrentPage, int PageSize)
        {
            var query = "{" + $"parentDetail(parent_id:{ParentId}, " +
                    $"type:{Type},currentPage" + $":{CurrentPage.ToString()},pageSize:{PageSize.ToString()}){{code comment " +
                    $"detailsList{{primary_id score value upc_count primary_id parent category preferred parent_id category_id}}}}}}";
            return query;


        }

        /// <summary>
        /// Same paging shape as ParentSuggestions, keyed by brand_id. Its detailsList does not
        /// request parent.
        /// </summary>
        public static string BrandSuggestions(string BrandId, string Type, int CurrentPage, int PageSize)
        {
            var query = "{" + $"brandDetail(brand_id:{BrandId}, type:{Type},currentPage" +
                                $":{CurrentPage.ToString()},pageSize:{PageSize.ToString()}){{code comment detailsList{{value upc_count, preferred score category primary_id parent_id category_id}}}}}}";
            return query;

        }

        public static string CategorySuggestions(string CategoryId, string Type, int CurrentPage, int PageSize)
        {
            var query = "{" + $"categoryDetail(category_id:{CategoryId}, type:{Type},currentPage" +
                            $":{CurrentPage.ToString()},pageSize:{PageSize.ToString()}){{code comment detailsList{{primary_id value upc_count primary_id parent category category_id parent_id score preferred}}}}}}";
            return query;

        }

        /// <summary>
        /// Keyed by keyword_id. Unlike the parent, brand and category lookups, its detailsList
        /// requests no category fields.
        /// </summary>
        public static string KeywordSuggestions(string KeywordId, string Type, int CurrentPage, int PageSize)
        {
            var query = "{" + $"keywordDetail(keyword_id:{KeywordId}, type:{Type},currentPage" +
                                    $":{CurrentPage.ToString()},pageSize:{PageSize.ToString()}){{code comment detailsList{{primary_id value upc_count primary_id parent_id parent score preferred}}}}}}";
            return query;
        }

        #endregion

		#region Saved List

        /// <summary>
        /// Creates a list with the given name and returns its primary_id and name.
        /// </summary>
        public static string CreateNewList(string ListnName)
        {
            var query = "mutation" + $"{{createListing(name:{ListnName}){{code, comment primary_id name}}}}";
            return query;
        }

        /// <summary>
        /// Plain string with no interpolation, so its braces are written singly.
        /// </summary>
        public static string FetchedSavedList()
        {
            var query = "{" + "customerList{code, comment, details{name list_id  status}}}";

            return query;
        }



        public static string SaveFavoutireStore(string StoreType, string Bannerid)
        {
            var query = "mutation" + $"{{saveDefaultStore(store_type:{StoreType},banner_id:{Bannerid}){{code comment}}}}";

            return query;
        }

        public static string ReEditheading(string Listid, string Name)
        {
            var query = "mutation" + $"{{editCustomerList(list_id:{Listid}, name:{Name}){{code comment }}}}";
            return query;
        }

        /// <summary>
        /// Returns profile fields plus the nested value_packs and favourite_store lists. The four
        /// closing braces close favourite_store, details, customerProfile and the outer block.
        /// </summary>
        public static string GetUserProfileData()
        {
            var query = "{" + $"customerProfile(latitude:\"latitude\",longitude:\"longitude\")" +
                "{code comment details{profiledata1 zip_code profiledata2 gender birth_year " +
                "value_packs{values_pack_id values_pack_name}favourite_store{banner_id banner_name sequence}}}}";
            return query;
        }

        public static string GetSuggestions()
        {
            var query = "{" + $"autoSuggestions" +
                $"{{code,comment details{{primary_id value upc_count type preferred score " +
                $"parent_id parent_name}}}}}}";

            return query;
        }

        /// <summary>
        /// Requests the list-level note together with each item's keyword, category name, brand,
        /// mark, item_id and score.
        /// </summary>
        public static string FetchSavedList(string listid)
        {
            var query = "{" + $"getListItems(list_id:{listid}){{code note comment " +
                $"details{{keyword category_name brand mark item_id score}}}}}}";
            return query;
        }

        /// <summary>
        /// The parameter is named list_id but is sent as the item_id argument of removeListItems.
        /// </summary>
        public static string RemoveProductList(int list_id)
        {
            var query = "mutation" + $"{{removeListItems(item_id:{list_id.ToString()}){{code, comment}}}}";
            return query;
        }

        /// <summary>
        /// The ten values map one-to-one onto saveListItems arguments. The schema names differ from
        /// the parameters in places: addScreen for Add_Screen, and lat and longitude for the
        /// coordinates.
        /// </summary>
        public static string SaveNewList(string Brand, string Parent, string Keyword, string Category, string List_name,string list_id, string Add_Screen, string Latitude, string Longitude, string UPC_Code)
        {
            var query = "mutation" + $"{{saveListItems(brand:{Brand},parent:{Parent},keyword:{Keyword},category:{Category},list_name:{List_name},list_id:{list_id},addScreen:{Add_Screen}" +
                $",lat:{Latitude},longitude:{Longitude},upc:{UPC_Code}){{code,comment}}}}";

            return query;
        }

        /// <summary>
        /// RemoveList(7) returns "mutation {removeList(list_id:7){code comment}}".
        /// </summary>
        public static string RemoveList(int list_id)
        {
            var query = "mutation {" + $"removeList(list_id:{list_id.ToString()}){{code comment}}}}";
            return query;
        }

        /// <summary>
        /// notes goes in unquoted, so free text containing spaces or braces must already be a
        /// quoted, escaped GraphQL string.
        /// </summary>
        public static string SaveNotes(string notes, int listid, string latitude, string longitude)
        {
            var query = "mutation {" + $"addNotes(note:{notes},list_id:{listid.ToString()},lat:{latitude},longitude:{longitude}){{code comment}}}}";

            return query;
        }


		
		#endregion
        /// <summary>
        /// Uses the same fields as SaveNewList without list_name and list_id, plus item_id to
        /// select the entry being replaced.
        /// </summary>
        public static string ReplaceItem(string parent, string brand, string category, string keyword, string itemid, string addscreen, string latitude, string longitude, string upc)
		{
            var query = "mutation" + $"{{replaceListItem(brand:{brand},parent:{parent},keyword: {keyword},category:{category}," +
                $"item_id: {itemid},addScreen: {addscreen},lat: {latitude},longitude: {longitude},upc: {upc}){{code, comment }}}}";

            return query;
        }


        #region Subscription
        /// <summary>
        /// Forwards the purchase record fields to savePurchase. quantity is the only int and goes
        /// through ToString; every other value is sent as the caller formatted it.
        /// </summary>
        public static string BuySubscription(string orderid, string productid, string purchasetimeinunix, string purchasestate, string purchasetoken, int quantity, string isautorenewing, string acknowleged, string latitude, string longitude, string end_date)
        {

            var query = "mutation" + $"{{savePurchase(order_id:{orderid},product_id:{productid},purchase_time:{purchasetimeinunix},purchase_state:{purchasestate}" +
                            $",purchase_token:{purchasetoken},quantity:{quantity.ToString()},auto_renewing:{isautorenewing},acknowledged:{acknowleged},latitude:{latitude},longitude:{longitude}" +
                            $",end_date:{end_date}){{code,comment}}}}";

            return query;
        }





        public static string UpdateSubscriber(string status, string latitude, string longitude, string end_date)
        {
            var query = "query" + $" {{updateCustomerSubscription(status: {status} latitude:{latitude}, longitude: {longitude},end_date:{end_date}) {{code comment update_end_date}}}}";

            return query;
        }

		#endregion
		#region Secondary Suggestions

        /// <summary>
        /// Takes no arguments. Unlike GetSuggestions, its details omit preferred, score, parent_id
        /// and parent_name.
        /// </summary>
        public static string Getmastersuggestion()
        {
            var query = "{" + $"masterAutoSuggestions" +
                $"{{code,comment details{{primary_id value upc_count type}}}}}}";

            return query;
        }
		#endregion
		
		#region Checked item
        /// <summary>
        /// item_id is the only int argument and is rendered through ToString; the coordinates go in
        /// as passed.
        /// </summary>
        public static string CheckedItems(int item_id, string latitude, string longitude)
        {
            var query = "mutation" + $"{{saveListMark(item_id:{item_id.ToString()}, lat:{latitude},longitude:{longitude}){{code,comment}}}}";

            return query;
        }
		#endregion
		
		#region Delete Account
        /// <summary>
        /// Calling ToString on a string returns that same string, so the values are sent unchanged.
        /// A null argument throws NullReferenceException here, whereas plain interpolation in the
        /// other builders renders null as empty text.
        /// </summary>
        public static string DeleteAccount(string latitude, string longtitude)
		{
            var query = "query" + $" {{deleteCustomer(latitude:{latitude.ToString()}, longitude: {longtitude.ToString()}) {{code comment}}}}";

            return query;
        }
		#endregion

		#region Updating os
        /// <summary>
        /// Sends status, subscription end date and OS with the coordinates through saveTempData.
        /// </summary>
        public static string UpdateOsOrSubcription(string status, string subenddate, string os, string latitude, string longtitude)
        {
            var query = "mutation" + $"{{saveTempData(status:{status},end_date:{subenddate},os:{os},latitude:{latitude},longitude:{longtitude}){{code,comment}}}}";
            return query;
        }


		#endregion
		#region MyRegion
        /// <summary>
        /// id becomes primary_id. The coordinate arguments are named lat and longitude here, as in
        /// the list builders.
        /// </summary>
        public static string GetPreferredData(string type, int id, string latitude, string longtitude)
        {
            var query = "{" + $"preferredParentData(type:{type},lat:{latitude},longitude:{longtitude},primary_id:{id.ToString()})" +
                $"{{code comment details{{parent_name,preferred parent_id score}}}}}}";

            return query;
        }
		

        public static string StoreVersionNumber(string version, string latitude, string longtitude,string OSVersion)
        {
            var query = "mutation" + $"{{saveVersion(version:{version},latitude:{latitude},longitude:{longtitude},os_version:{OSVersion}){{code,comment}}}}";

            return query;
        }

        /// <summary>
        /// Anonymous query whose details return a single end_datetime field.
        /// </summary>
        public static string GetSubscriptionFromAdmin(string latitude, string longtitude)
        {
            var query = "{" + $"freeSubscriptionStatus(latitude:{latitude},longitude:{longtitude}){{code,comment details{{end_datetime}}}}}}";

            return query;
        }

        /// <summary>
        /// Mutation that takes only coordinates; the response details carry start_date and
        /// end_date.
        /// </summary>
        public static string GetFreeSubscriptionForNewUser(string latitude, string longtitude)
        {
            var query = "mutation" + $"{{activeTrailSubscription(latitude:{latitude},longitude:{longtitude})" +
                        $"{{ code,comment details{{start_date end_date}}}}}}";

            return query;
        }



		public static string GetLatestSuggestions()
		{
            var query = "{" + $"LatestSuggestions" +
                $"{{code,comment details{{ primary_id value upc_count type parent_name}}}}}}";

            return query;
		}
		#endregion
		#region Capture Time
        /// <summary>
        /// starttime and endtime are inserted verbatim, so their text format is whatever the caller
        /// produced.
        /// </summary>
        public static string saveAppUseTime(string starttime, string endtime)
		{
            var query = "mutation" + $"{{saveAppUseTime(start_time:{starttime},end_time:{endtime}){{code comment }}}}";

            return query;
        }
		#endregion
		

        #region Contact US
        /// <summary>
        /// messageid is the only int and goes through ToString; the other four strings are inserted
        /// unquoted.
        /// </summary>
        public static string ContactUSApi(string Contact, string ContactMessage, string type, int messageid, string subject)
        {
            var query = "mutation" + $"{{createSupportTicket(issue_type: {Contact}, message:{ContactMessage} , type: {type}, message_id: {messageid.ToString()}, subject: {subject}){{code comment }}}}";

            return query;
        }

        #endregion

        /// <summary>
        /// Paging is fixed at page 1 with 16 results, and keyword is sent as the type argument.
        /// </summary>
        public static string DetailCategoryAPI(string Value,string keyword)
        {
            var query = "{" + $"DetailCategory(value:{Value},type:{keyword},currentPage:1,pageSize:16)" + $"{{code comment detailsList{{  primary_id value  upc_count score preferred parent_id parent category category_id }}}}}}";

            return query;

        }
    }
}
