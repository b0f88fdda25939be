/*
 * Central HTTP layer for the app's GraphQL traffic: one lazily created instance owns a single
 * HttpClient that posts each query as JSON with a bearer token read from Preferences and
 * deserializes replies with Newtonsoft.Json. When a successful reply's first error is
 * "Unauthenticated.", ExecuteQueryAsync calls RefreshToken. RefreshToken sends the refresh query
 * through ExecuteRefreshTokenAsync and either stores the new token or wipes Preferences and shows
 * a fresh DashboatdScannerView. The IsSingleTokenAvailable flag lets only one refresh run at a
 * time; a refresh call that finds it set returns null at once. ProcessSearchResult fills in
 * default values on search items after they arrive.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO.Services
{
    public class ServiceHelpers
    {
        /// <summary>
        /// Shared by every request for the life of the singleton, so anything added to its
        /// DefaultRequestHeaders applies to all later requests.
        /// </summary>
        private readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// Backing field for ServiceInstance; null until the first read.
        /// </summary>
        private static ServiceHelpers serviceInstance;
        /// <summary>
        /// True while a refresh request is pending; in this file it is set and cleared only by
        /// RefreshToken, including on its exception path.
        /// </summary>
        public bool IsSingleTokenAvailable { get; set; } = false;
        public static ServiceHelpers ServiceInstance
        {
            // Created on first read and reused afterwards, so all callers share one HttpClient and
            // one refresh flag.
            get
            {
                if (serviceInstance == null)
                    serviceInstance = new ServiceHelpers();
                return serviceInstance;
            }
        }
        /// <summary>
        /// Same request path as ExecuteQueryAsync but without the unauthenticated check, so a
        /// refresh reply reporting "Unauthenticated." cannot start another refresh.
        /// </summary>
        public async Task<T> ExecuteRefreshTokenAsync<T>(string query) where T : class
        {
            //create the request
            HttpContent stringContent = new StringContent(JsonConvert.SerializeObject(new { query = query }), Encoding.UTF8, "application/json");
            // The current, possibly expired, token is sent; if none is stored the header is
            // "Bearer " alone.
            var AccessTokkenVal = "Bearer " + Preferences.Get("AccessToken", string.Empty);
            var request = new HttpRequestMessage(HttpMethod.Post, Environment.GetEnvironmentVariable("SOLNERIO_API") ?? "https://api.scanner.example/graphql") { Content = stringContent };
            request.Headers.Add("Authorization", AccessTokkenVal);
            //send the request
            var response = await _client.SendAsync(request).ConfigureAwait(false);

            //response if it all worked
            if (response.IsSuccessStatusCode && response != null)
            {
                var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (json != null)
                {
                    JsonSerializerSettings _serializerSettings = new JsonSerializerSettings
                    {

                        // you can set these settings as per your requirement or ignore them completely   
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    // Null JSON values leave properties at their defaults and unknown members are
                    // skipped, so a partial or error-shaped reply still yields an object.
                    return JsonConvert.DeserializeObject<T>(json, _serializerSettings);
                }
            }
            else
            {
                // Example: a 500 reply stores "Internal Server Error" in
                // Utility.ServerSideIssueMessage, and null is returned below.
                Utility.ServerSideIssueMessage = Convert.ToString(response.ReasonPhrase);
            }

            // Reached only when nothing was returned above, that is on a non-success status or a
            // null body; the header goes onto the shared client's defaults, so later requests
            // carry it and each such failure adds it again.
            _client.DefaultRequestHeaders.Add("Connection", "Close");
            return default(T);
        }
        /// <summary>
        /// Returns null without sending anything while another refresh is pending, and also when
        /// the refresh request fails at the HTTP level; only a reply with RefreshedToken.Code 200
        /// keeps the user signed in.
        /// </summary>
        public async Task<RefreshTokenResposneModel> RefreshToken(string query)
        {
            if (!IsSingleTokenAvailable)
            {
                // Set before the await so a second caller arriving while this request is pending
                // takes the null branch.
                IsSingleTokenAvailable = true;
                RefreshTokenResposneModel response;
                try
                {
                    response = await ExecuteRefreshTokenAsync<RefreshTokenResposneModel>(query);
                }
                catch
                {
                    // Cleared before rethrowing so one failed attempt does not block every later
                    // refresh.
                    IsSingleTokenAvailable = false;
                    throw;
                }
                // A null response (non-success status) skips both branches, leaving the stored
                // token and preferences untouched.
                if (response != null)
                {
                    if(response.Data!=null)
                    {
                        // Any other code, or a missing RefreshedToken, takes the sign-out branch
                        // below.
                        if (response?.Data?.RefreshedToken?.Code == 200)
                        {
                            // The request that triggered the refresh is not retried here; these
                            // flags and the stored token only affect what runs afterwards.
                            Utility.IsNewTokenAvailable = true;
                            Preferences.Remove("AccessToken");
                            Preferences.Set("AccessToken", response.Data.RefreshedToken.Token);

                            Utility.RefereshTokkenhit = true;
                        }
                        else
                        {
                            // Clear runs first because it removes every key, AccessToken included;
                            // WFlag and IsSubscribed are written afterwards so they survive.
                            Preferences.Clear();
                            Preferences.Set("WFlag", true);
                            Preferences.Set("IsSubscribed", false);
                            // The page swap is sent to the UI thread because, after
                            // ConfigureAwait(false), this code may be running on a thread-pool
                            // thread.
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                            });
                            Utility.RefereshTokkenhit = false;
                        }
                    }
                    else
                    {
                        // Same sign-out as above, taken when the reply carries no Data at all.
                        Preferences.Clear();
                        Preferences.Set("WFlag", true);
                        Preferences.Set("IsSubscribed", false);
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                        });
                        Utility.RefereshTokkenhit = false;
                    }
                   
                }

                // Reached on both the success and sign-out paths, releasing the guard for the next
                // refresh.
                IsSingleTokenAvailable = false;
                return response;
            }
            else
                return null;
        }
        /// <summary>
        /// Every GraphClient method comes through here; exceptions from SendAsync propagate to the
        /// caller, and a non-success status returns null.
        /// </summary>
        public async Task<T> ExecuteQueryAsync<T>(string query,string uri) where T : class
        {
            //create the request
            HttpContent stringContent = new StringContent(JsonConvert.SerializeObject(new { query = query }), Encoding.UTF8, "application/json");
            var AccessTokkenVal= "Bearer "+Preferences.Get("AccessToken", string.Empty);
            // When SOLNERIO_API is set it overrides the uri argument for every call, redirecting
            // all GraphClient endpoints at once.
            var request = new HttpRequestMessage(HttpMethod.Post, Environment.GetEnvironmentVariable("SOLNERIO_API") ?? uri) { Content = stringContent };
            request.Headers.Add("Authorization", AccessTokkenVal);          
            //send the request
            var response = await _client.SendAsync(request).ConfigureAwait(false);           
            //response if it all worked
            if (response.IsSuccessStatusCode && response!=null)
            {
                string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (json != null)
                {
                    // The body is parsed twice: first only to look for GraphQL errors, then into T
                    // below.
                    UnauthenticatedErrorModel AuthorizationError = JsonConvert.DeserializeObject<UnauthenticatedErrorModel>(json);
                    if (AuthorizationError != null && AuthorizationError.Errors != null && AuthorizationError.Errors.Count > 0)
                    {
                        // Only the first error is checked, case-insensitively through ToLower:
                        // "Unauthenticated." matches, while "Unauthenticated" without the period
                        // does not.
                        if (AuthorizationError.Errors[0].Message?.ToLower() == "unauthenticated.")
                        {
                            // The refresh result is ignored and this reply is still deserialized
                            // and returned below, so a new token helps only later requests; if
                            // another refresh is pending, this returns null immediately.
                            await RefreshToken(Utility.RefereshToken());
                        }
                    }
                    JsonSerializerSettings _serializerSettings = new JsonSerializerSettings
                    {
                        // you can set these settings as per your requirement or ignore them completely   
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    return JsonConvert.DeserializeObject<T>(json, _serializerSettings);
                }
            }
            else
            {
                Utility.ServerSideIssueMessage = Convert.ToString(response.ReasonPhrase);               
            }

            _client.DefaultRequestHeaders.Add("Connection", "Close");
            return default(T);
        }

        /// <summary>
        /// Mutates items in place so the caller's object keeps the defaults; each list is walked
        /// only when it is present.
        /// </summary>
        public void ProcessSearchResult(SearchRespnseModel graphResult)
        {
            if(graphResult!=null && graphResult.Data!=null && graphResult.Data.SearchTopProducts!=null)
            {
                if (graphResult.Data.SearchTopProducts.Best_matches != null)
                {
                    foreach(var item in graphResult.Data.SearchTopProducts.Best_matches)
                    {
                        // Both null and "" become "0".
                        if(String.IsNullOrEmpty(item.Preferred))
                        {
                            item.Preferred = "0";
                        }
                        // The pair of checks reduces to Parent being null, so an existing empty
                        // string is left as it is and only null is replaced.
                        if (String.IsNullOrEmpty(item.Parent) && item.Parent==null)
                        {
                            item.Parent = string.Empty;
                        }
                        if (String.IsNullOrEmpty(item.Category) && item.Category == null)
                        {
                            item.Category = string.Empty;
                        }
                    }
                }
                if(graphResult.Data.SearchTopProducts.Non_best_matches!=null)
                {
                    foreach(var item in graphResult.Data.SearchTopProducts.Non_best_matches)
                    {
                        if (String.IsNullOrEmpty(item.Preferred))
                        {
                            item.Preferred = "0";
                        }
                        if (String.IsNullOrEmpty(item.Parent) && item.Parent == null)
                        {
                            item.Parent = string.Empty;
                        }
                        if (String.IsNullOrEmpty(item.Category) && item.Category == null)
                        {
                            item.Category = string.Empty;
                        }
                    }
             }
            }
        }

    }
}
