/*
 * Wraps the calls the app makes to its backend web service for accounts, devices, notifications,
 * referrals, passwords, search history, rewards and error logs. Most methods turn a model into
 * JSON, send it to a path added to the service base URL, turn the reply body back into a response
 * model, and catch any exception by logging it through LogManager. Some calls also change shared
 * state in Settings, App and AppReviewSettings. LoginAsync stores the credentials and access
 * token, and the authorized calls read that token later. LogOut clears them, and GetUserInfo
 * triggers LogOut on a 401. Static methods read TicketAppResource.ServiceURL directly, while
 * instance methods use the copy the constructor keeps in serviceUrl.
 */
namespace DalneDor.Services
{
    #region Library
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Plugin.Connectivity;
    using DalneDor.Common;
    using DalneDor.Helpers;
    using DalneDor.Models;
    using DalneDor.Models.Services;
    using DalneDor.Services.Response;
    using DalneDor.SQLLiteTable;
    using DalneDor.Views;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    #endregion

    /// <summary>
    /// Account Manager Class
    /// </summary>
    public class AccountManager
    {
        /// <summary>
        /// Base URL for the instance methods, filled in by the constructor. Paths such as
        /// "api/Account/Register" are appended to it directly, so the resource value is expected to
        /// end with a slash. If reading the resource throws, the field keeps its empty default.
        /// </summary>
        string serviceUrl = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public AccountManager()
        {
            // The object is built even when the device is offline; the alert only informs the
            // user, and each method still sends its request and handles the failure inside its own
            // try.
            try
            {
                this.serviceUrl = TicketAppResource.ServiceURL;
                if (!CrossConnectivity.Current.IsConnected)
                {
                    // The Task returned by DisplayAlert is not awaited, so the constructor returns
                    // while the alert is still on screen. An exception from a missing main page is
                    // caught and logged below.
                    Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }

        /// <summary>
        /// Register Device
        /// </summary>
        /// <returns></returns>
        public static async Task<RegisterDeviceResponse> DeviceRegistration()
        {
            // Starts as a fresh response, so a caller always gets a non-null object back, even
            // when the request or parsing fails.
            var registrationResponse = new RegisterDeviceResponse();
            // These statements run before the try block. An exception from reading the local token
            // store therefore reaches the caller instead of being logged here.
            var tokenLocalDB = new Tokens();
            var tokenDetails = tokenLocalDB.GetDeviceTokens();
            // Builds the registration payload from the stored device id, plus the platform and
            // push token saved in the local token table.
            var deviceRegistration = new DeviceRegistration
            {
                DeviceID = Settings.DeviceId,
                DeviceOS = tokenDetails.Platform,
                DeviceRegisterKey = tokenDetails.DeviceToken
            };
            try
            {
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    string url = TicketAppResource.ServiceURL + "api/Account/DeviceRegistration";
                    var Content = new StringContent(JsonConvert.SerializeObject(deviceRegistration), System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, Content);
                    var strData = await response.Content.ReadAsStringAsync();
                    // An empty or null body keeps the unanswered (not valid) response.
                    registrationResponse = JsonConvert.DeserializeObject<RegisterDeviceResponse>(strData) ?? registrationResponse;
                    // Only a reply the server marks as valid updates the registration state. Every
                    // other reply clears IsDeviceRegister in the else branch.
                    if (registrationResponse.IsValid)
                    {
                        // A valid server reply is not enough on its own. The device counts as
                        // registered only when a push token actually exists, so an empty or null
                        // token still leaves IsDeviceRegister false.
                        if (tokenDetails.DeviceToken == string.Empty || tokenDetails.DeviceToken == null)
                        {
                            Settings.IsDeviceRegister = false;
                        }
                        else
                        {
                            Settings.IsDeviceRegister = true;
                        }
                        // The customer id from the server is kept in Settings for later use, and
                        // it is stored whether or not a token exists.
                        Settings.CustomerId = registrationResponse.CustomerId;
                        if (registrationResponse.IsNewDevice)
                        {
                            // After the awaits this code may be running off the UI thread, so
                            // pushing the referral popup is marshalled to the main thread. It is
                            // fire-and-forget: the method returns without waiting for the popup.
                            Device.BeginInvokeOnMainThread(async () => await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new ReferalCodePopUp(), true));
                        }
                    }
                    else
                    {
                        Settings.IsDeviceRegister = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
                // Forces IsValid to false on any failure. The object returned may be the freshly
                // created one or a partly processed server reply, depending on where the exception
                // was thrown.
                registrationResponse.IsValid = false;
            }
            return registrationResponse;
        }

        /// <summary>
        /// Update Notification Tracking status
        /// </summary>
        /// <param name="trackingPromo"></param>
        /// <returns></returns>
        public static async Task<ResponseMessage> UpdateNotificationTrackingStatus(TrackingPromoCodeNotification trackingPromo)
        {
            // Stays a default ResponseMessage when the status is anything other than 200 or when
            // the request throws.
            ResponseMessage responseDetail = new ResponseMessage();
            try
            {
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    string url = TicketAppResource.ServiceURL + "api/Notification/TrackingPromoCodeNotification";
                    var Content = new StringContent(JsonConvert.SerializeObject(trackingPromo), System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, Content);
                    // Only an HTTP 200 reply has its body read. Other status codes return the
                    // default response without looking at the body.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var strData = await response.Content.ReadAsStringAsync();
                        // Json.NET returns null for an empty body. In that case the IsValid check
                        // below throws, the catch logs it, and the method returns null.
                        responseDetail = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                        if (responseDetail.IsValid)
                        {
                            // Once a promo notification is reported as converted, the stored promo
                            // code in App is cleared. Any other tracking status leaves it in
                            // place.
                            if (trackingPromo.TrackingStatus == (int)TrackingStatus.NotificationConverted)
                            {
                                App.Thanks25PromoCode = string.Empty;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            return responseDetail;
        }

        /// <summary>
        /// Update Other Notification Tracking status
        /// </summary>
        /// <param name="trackingOther"></param>
        /// <returns></returns>
        public static async Task<ResponseMessage> UpdateOtherNotificationTrackingStatus(TrackingOtherNotification trackingOther)
        {
            // Follows the same pattern as the promo tracking call above, but for non-promo
            // notifications, posting to a different endpoint.
            ResponseMessage responseDetail = new ResponseMessage();
            try
            {
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    string url = TicketAppResource.ServiceURL + "api/Notification/TrackingOtherNotification";
                    var Content = new StringContent(JsonConvert.SerializeObject(trackingOther), System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, Content);
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var strData = await response.Content.ReadAsStringAsync();
                        responseDetail = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                        if (responseDetail.IsValid)
                        {
                            if (trackingOther.TrackingStatus == (int)TrackingStatus.NotificationConverted)
                            {
                                // A converted status resets the notification bunch id held in App
                                // to 0. Other statuses leave it unchanged.
                                App.NotificationBunchId = 0;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            return responseDetail;
        }

        /// <summary>
        /// Registration
        /// </summary>
        /// <param name="registrationService"></param>
        /// <returns></returns>
        public async Task<ResponseMessage> RegistrationAsync(RegistrationService registrationService)
        {
            // Returned as is only when the request throws. Otherwise it is replaced by whatever
            // the body deserializes to.
            var registrationResponse = new ResponseMessage();
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                try
                {
                    string url = this.serviceUrl + "api/Account/Register";
                    var Content = new StringContent(JsonConvert.SerializeObject(registrationService), System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, Content);
                    // The body is read and parsed whatever the status code is, so error details
                    // sent by the server reach the caller inside the ResponseMessage.
                    var strData = await response.Content.ReadAsStringAsync();
                    registrationResponse = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                    // Marks the result invalid on failure, so the caller can rely on IsValid
                    // without checking for an exception.
                    registrationResponse.IsValid = false;
                }
                return registrationResponse;
            }
        }

        /// <summary>
        /// User Login Validations  
        /// </summary>
        /// <param name="loginInfo"></param>
        /// <returns></returns>
        public async Task<ResponseMessage> LoginAsync(LoginInfo loginInfo)
        {
            // Collects the status code, the error text and a validity flag; the access token
            // itself goes to Settings rather than into this object.
            var responseMessage = new ResponseMessage();
            // The token endpoint takes form-encoded fields rather than JSON. grant_type "password"
            // asks for a token in exchange for the username and password, and the device fields
            // are sent along with them.
            List<KeyValuePair<string, string>> keyValues = new List<KeyValuePair<string, string>>();
            keyValues.Add(new KeyValuePair<string, string>("username", loginInfo.UserName));
            keyValues.Add(new KeyValuePair<string, string>("password", loginInfo.Password));
            keyValues.Add(new KeyValuePair<string, string>("grant_type", "password"));
            keyValues.Add(new KeyValuePair<string, string>("DeviceID", loginInfo.DeviceID));
            keyValues.Add(new KeyValuePair<string, string>("DeviceToken", loginInfo.DeviceToken));
            keyValues.Add(new KeyValuePair<string, string>("ExternalLoginByPassKey", loginInfo.ExternalLoginByPassKey));
            keyValues.Add(new KeyValuePair<string, string>("Platform", loginInfo.Platform.ToString()));
            try
            {
                // This is the only call that builds an HttpRequestMessage and uses SendAsync,
                // because the body is form content posted to the token path.
                var request = new HttpRequestMessage(HttpMethod.Post, this.serviceUrl + "/Token");
                request.Content = new FormUrlEncodedContent(keyValues);
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    var response = await httpClient.SendAsync(request);
                    var content = await response.Content.ReadAsStringAsync();
                    // The body is parsed on both success and failure. A successful reply carries
                    // access_token and .expires, and an error reply carries error_description.
                    JObject data = JsonConvert.DeserializeObject<dynamic>(content);
                    // Only a successful status saves the credentials, the token and its expiry.
                    // The authorized methods below read Settings.AccessToken, so they depend on
                    // this step having run first.
                    if (response.IsSuccessStatusCode)
                    {
                        Settings.UserName = loginInfo.UserName;
                        Settings.Password = loginInfo.Password;
                        Settings.AccessToken = data.Value<string>("access_token");
                        // The expiry is stored as the raw string from the reply, with no parsing
                        // at this point.
                        Settings.TokenExpiryDate = data.Value<string>(".expires");
                    }
                    // These three lines run for every status. On success error_description is
                    // absent, and Value<string> returns null for it, so ErrorMessage becomes null.
                    responseMessage.ErrorCode = response.StatusCode;
                    responseMessage.ErrorMessage = data.Value<string>("error_description");
                    responseMessage.IsValid = response.IsSuccessStatusCode;
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
                // Any exception, whether from the network or from parsing, produces a fixed
                // message. ErrorCode keeps its default value.
                responseMessage.ErrorMessage = "Application error";
                responseMessage.IsValid = false;
            }
            return responseMessage;
        }

        /// <summary>
        /// LogOut
        /// </summary>
        public void LogOut()
        {
            // Sets the selected icon back to 1 and clears the login state that LoginAsync set.
            // CustomerId, DeviceId, TokenExpiryDate and the device registration flag are left
            // unchanged.
            App.SelectedIconValue = 1;
            Settings.AccessToken = string.Empty;
            Settings.UserName = string.Empty;
            Settings.Password = string.Empty;
            Settings.LoginProvider = false;
            Settings.RefferalCode = null;
        }

        /// <summary>
        /// Getting User Information
        /// </summary>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<UserInfo> GetUserInfo(string accessToken)
        {
            // Returned empty when the status is not a success or when the request throws. Callers
            // cannot tell those cases apart from the return value alone.
            var userInfoResponse = new UserInfo();
            using (var client = new System.Net.Http.HttpClient())
            {
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Add("ContentType", "application/json");
                try
                {
                    // Uses the token passed in by the caller, unlike the other authorized calls in
                    // this class, which read Settings.AccessToken.
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + accessToken);
                    // This URL is built from the resource value directly rather than from
                    // serviceUrl, and it includes a leading slash before "api".
                    string url = TicketAppResource.ServiceURL + "/api/Account/UserInfo";
                    var response = await client.GetAsync(url);
                    if (response.IsSuccessStatusCode)
                    {
                        // The body is deserialized only for a success status.
                        userInfoResponse = JsonConvert.DeserializeObject<UserInfo>(await response.Content.ReadAsStringAsync());

                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            LogOut();
                            await Application.Current.MainPage.DisplayAlert("Alert!", "Token Expired", "Ok");
                            var rootPage = new MainRootPage();
                            NavigationPage.SetHasNavigationBar(rootPage, false);
                            Application.Current.MainPage = new NavigationPage(rootPage);
                        }
                        );
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                }
            }
            return userInfoResponse;
        }

        /// <summary>
        /// update the notification setting
        /// </summary>
        /// <param name="notificationResponse"></param>
        /// <returns></returns>
        public async Task<ResponseMessage> UpdateNotificationSettings(NotificationResponse notificationResponse)
        {
            // Stays default only when the request throws. Otherwise it becomes the parsed body for
            // any status.
            var responseMessage = new ResponseMessage();
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                string url = this.serviceUrl + "api/NotificationSetting/UpdateNotification";
                try
                {
                    var jsonData = JsonConvert.SerializeObject(notificationResponse);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Add("ContentType", "application/json");
                    // The bearer token saved by LoginAsync authorizes this call. If the user is
                    // logged out, the header carries an empty token.
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + Settings.AccessToken);
                    var Content = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, Content);
                    var strData = await response.Content.ReadAsStringAsync();
                    // An error body is parsed into the same model, so the caller reads IsValid and
                    // ErrorMessage to see whether the update succeeded.
                    responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(strData);

                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                }

            }
            return responseMessage;
        }

        /// <summary>
        /// Change Password
        /// </summary>
        /// <param name="changePasswordResponse"></param>
        /// <returns></returns>
        public async Task<ResponseMessage> ChangePasswordAsync(ChangePasswordResponse changePasswordResponse)
        {
            // Follows the same authorized JSON POST pattern as UpdateNotificationSettings, using
            // the Account ChangePassword endpoint instead.
            var responseMessage = new ResponseMessage();
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                string url = this.serviceUrl + "api/Account/ChangePassword";
                try
                {
                    var jsonData = JsonConvert.SerializeObject(changePasswordResponse);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Add("ContentType", "application/json");
                    // Needs a prior successful LoginAsync so that Settings.AccessToken holds a
                    // token.
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + Settings.AccessToken);
                    var Content = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, Content);
                    var strData = await response.Content.ReadAsStringAsync();
                    responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                }

            }
            return responseMessage;
        }

        /// <summary>
        /// External User Registration
        /// </summary>
        /// <param name="registrationService"></param>
        /// <returns></returns>
        public async Task<ResponseMessage> ExternalRegistrationAsync(ExternalRegistrationService registrationService)
        {
            // Registration for external login providers. No bearer header is sent, because this
            // call comes before there is a token.
            var registrationResponse = new ResponseMessage();
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                try
                {
                    string url = this.serviceUrl + "api/ExternalLogin/Register";
                    var Content = new StringContent(JsonConvert.SerializeObject(registrationService), System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, Content);
                    var strData = await response.Content.ReadAsStringAsync();
                    registrationResponse = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                    // On failure the caller gets an invalid result together with a fixed,
                    // user-facing message.
                    registrationResponse.IsValid = false;
                    registrationResponse.ErrorMessage = "Application error";
                }
                return registrationResponse;
            }
        }

        /// <summary>
        /// To Update the Device Lcoation Information
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<bool> UpdateDeviceLocation(UpdateLocationModel model)
        {
            // Reduces the server reply to a plain bool, so the caller learns only whether the
            // location update succeeded.
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                var result = false;
                var responseMessage = new ResponseMessage();
                try
                {
                    string url = this.serviceUrl + "api/Account/UpdateGeoLocation";
                    var Content = new StringContent(JsonConvert.SerializeObject(model), System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, Content);
                    var strData = await response.Content.ReadAsStringAsync();
                    responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                    // True only when IsValid is true. A parsed body that is null throws here, and
                    // the catch turns that into false.
                    if (responseMessage.IsValid == true)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                    result = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Sending the recent search history to the service
        /// </summary>
        /// <param name="recentHistory"></param>
        /// <returns></returns>
        private async Task<bool> GrabRecentHistoryData(RecentHistoryService recentHistory)
        {
            // Uploads search history and is called from SaveRecentlyViewEvents. It returns false
            // on an invalid reply or on any exception, because isSuccess starts out false.
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                var isSuccess = false;
                var responseMessage = new ResponseMessage();
                try
                {
                    string url = this.serviceUrl + "api/SearchHistory/SaveRecentSearchEvents";
                    var Content = new StringContent(JsonConvert.SerializeObject(recentHistory), System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, Content);
                    var strData = await response.Content.ReadAsStringAsync();
                    responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                    if (responseMessage.IsValid == true)
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        isSuccess = false;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                }
                return isSuccess;
            }
        }

        /// <summary>
        /// Runs only when the flag says there are new searched events. It reads the locally stored
        /// history and uploads it in the background, and the flag is cleared only after a
        /// successful upload, so a failed upload is tried again on a later call.
        /// </summary>
        public static void SaveRecentlyViewEvents()
        {
            if (Settings.IsNewSerchedEvent)
            {
                var db = new EventsHistoryDB();
                var viewEventsHistory = db.GetRecentlyViewEvents();
                // Both a null list and an empty list skip the upload and leave the flag set.
                if (viewEventsHistory != null && viewEventsHistory.Count() > 0)
                {
                    // Each stored entry becomes one RecentlySearchModel using its selected text;
                    // three stored entries give three models. SearchDate holds the time of the
                    // upload, not the time the entry was viewed. Because Select is deferred,
                    // UtcNow is evaluated for each entry when the sequence is serialized.
                    var recentHistory = new RecentHistoryService
                    {
                        DeviceId = Settings.DeviceId,
                        History = viewEventsHistory.Select(x => new RecentlySearchModel
                        {
                            EventName = x.SelectedText,
                            SearchDate = DateTime.UtcNow
                        })
                    };
                    // Fire-and-forget: the static method returns at once, and the upload and the
                    // clearing of the flag happen later on a thread-pool thread.
                    Task.Run(async () =>
                    {
                        try
                        {
                            // The method is static, so it creates a new instance to get serviceUrl
                            // and to reach the private upload helper.
                            var accountManager = new AccountManager();
                            var result = await accountManager.GrabRecentHistoryData(recentHistory);
                            if (result == true)
                            {
                                Settings.IsNewSerchedEvent = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            DalneDor.Common.LogManager.Savelog(ex.StackTrace, ex.Message);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Deleting the recent search history at the service
        /// </summary>
        /// <returns>Return the success response</returns>
        public async Task<bool> DeleteRecentlyViewEvents()
        {
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                var isSuccess = false;
                var responseMessage = new ResponseMessage();
                try
                {
                    // Sends the device id both in the query string and as the body text. The body
                    // is the same "DeviceId=..." string and is not JSON.
                    string dataRequest = string.Format("DeviceId={0}", Settings.DeviceId);
                    string url = this.serviceUrl + "api/SearchHistory/DeleteRecentlySearchEvents?" + dataRequest;
                    var Content = new StringContent(dataRequest, System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, Content);
                    var strData = await response.Content.ReadAsStringAsync();
                    responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                    // Success depends only on IsValid. A null parsed body throws, is logged, and
                    // gives false.
                    if (responseMessage.IsValid == true)
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        isSuccess = false;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                }
                return isSuccess;
            }
        }

        /// <summary>
        /// To generate the refferal code
        /// </summary>
        /// <returns>Return the success response</returns>
        public async Task<ResponseMessage> GenerateRefferalCode()
        {
            var responseMessage = new ResponseMessage();
            // The referral request uses the stored user name as the email id. No bearer header is
            // added, so this call works without a token.
            var refferalModel = new JoinWithReferalCode
            {
                DeviceId = Settings.DeviceId,
                EmailId = Settings.UserName
            };
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                string url = this.serviceUrl + "api/RefferalService/RefferalCode";
                try
                {

                    var jsonDataformate = JsonConvert.SerializeObject(refferalModel);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Add("ContentType", "application/json");
                    var httpContent = new StringContent(jsonDataformate, System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, httpContent);
                    var strData = await response.Content.ReadAsStringAsync();
                    responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                    // Marks the result invalid on failure. Code that reads ErrorMessage gets
                    // whatever the default object holds.
                    responseMessage.IsValid = false;
                }
                return responseMessage;
            }
        }

        /// <summary>
        /// Sending the role of Join with Refferal information
        /// </summary>
        /// <param name="codeModel"></param>
        /// <returns>Return the success response</returns>
        public async Task<ResponseMessage> JoinWithReferalCode(JoinWithReferalCode codeModel)
        {
            var responseMessage = new ResponseMessage();
            // Unlike GenerateRefferalCode, this call posts the model supplied by the caller rather
            // than building one from Settings.
            string url = this.serviceUrl + "api/RefferalService/JoinWithRefferalCode";
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                try
                {
                    var jsonDataformate = JsonConvert.SerializeObject(codeModel);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Add("ContentType", "application/json");
                    var httpContent = new StringContent(jsonDataformate, System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, httpContent);
                    var strData = await response.Content.ReadAsStringAsync();
                    responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                    responseMessage.IsValid = false;
                    // Any failure is reported with the fixed message "Invalid request" and IsValid
                    // set to false.
                    responseMessage.ErrorMessage = "Invalid request";
                }
                return responseMessage;
            }
        }

        /// <summary>
        /// Getting the forgot password information
        /// </summary>
        /// <param name="forgotPasswordService"></param>
        /// <returns>Returning the restetpassword response</returns>
        public async Task<ResetPasswordResponse> ForgotPassword(ForgotPasswordService forgotPasswordService)
        {
            // Returns a ResetPasswordResponse instead of a ResponseMessage, so the caller can read
            // the fields of the reset reply.
            var resetPasswordResponse = new ResetPasswordResponse();
            string url = this.serviceUrl + "api/Account/ForgotPassword";
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                try
                {
                    var jsonDataformate = JsonConvert.SerializeObject(forgotPasswordService);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Add("ContentType", "application/json");
                    var httpContent = new StringContent(jsonDataformate, System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, httpContent);
                    var strData = await response.Content.ReadAsStringAsync();
                    resetPasswordResponse = JsonConvert.DeserializeObject<ResetPasswordResponse>(strData);
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                    resetPasswordResponse.IsValid = false;
                    resetPasswordResponse.ErrorMessage = "Invalid request";
                }
                return resetPasswordResponse;

            }
        }

        /// <summary>
        /// Reseting the restpassword information to the service
        /// </summary>
        /// <param name="resetPasswordService"></param>
        /// <returns>Return the success response</returns>
        public async Task<ResponseMessage> ResetPassword(ResetPasswordService resetPasswordService)
        {
            // The reset step that follows ForgotPassword. It follows the same unauthenticated JSON
            // POST pattern and gives the same failure message.
            var resetPasswordResponse = new ResponseMessage();
            string url = this.serviceUrl + "api/Account/ResetPassword";
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                try
                {
                    var jsonDataformate = JsonConvert.SerializeObject(resetPasswordService);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Add("ContentType", "application/json");
                    var httpContent = new StringContent(jsonDataformate, System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, httpContent);
                    var strData = await response.Content.ReadAsStringAsync();
                    resetPasswordResponse = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                    resetPasswordResponse.IsValid = false;
                    resetPasswordResponse.ErrorMessage = "Invalid request";
                }
                return resetPasswordResponse;
            }
        }

        /// <summary>
        /// Getting the App Instruction Image
        /// </summary>
        public async Task<List<AppInstructionService>> GetAppInstructionImage()
        {
            // Starts as an empty list, so a non-success status or an exception returns an empty
            // list instead of null.
            List<AppInstructionService> appInstructionModels = new List<AppInstructionService>();
            try
            {
                using (var client = new System.Net.Http.HttpClient())
                {
                    string url = this.serviceUrl + "api/AppInstruction/AppInstructionImages";
                    client.DefaultRequestHeaders.Add("ContentType", "application/json");
                    var response = await client.GetAsync(url);
                    if (response.IsSuccessStatusCode)
                    {
                        // Only a success status is parsed into the list of instruction image
                        // entries.
                        appInstructionModels = JsonConvert.DeserializeObject<List<AppInstructionService>>(await response.Content.ReadAsStringAsync());
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            return appInstructionModels;
        }

        /// <summary>
        /// Changes no network state. The review popup is marked open only when the saved decision
        /// is Remind_Me_Later, and every other decision marks it closed.
        /// </summary>
        public static void ReviewPopupDecision()
        {
            if (AppReviewSettings.ReviewDecision == (int)Decision.Remind_Me_Later)
            {
                AppReviewSettings.IsReviewPopupOpen = true;
            }
            else
            {
                AppReviewSettings.IsReviewPopupOpen = false;
            }
        }

        /// <summary>
        /// Sending the Best PriceGaurntee information to the service
        /// </summary>
        /// <returns>Return the success response</returns>
        public async Task<ResponseMessage> SaveBestGuaranteenformation(BestPriceGaurnteeService priceGaurnteeService)
        {
            // Returned unchanged when the request throws. Otherwise it is the parsed body for any
            // status.
            var responseMessage = new ResponseMessage();
            string url = this.serviceUrl + "api/BestPriceGaurntee/AddBestGaurnteeInformation";
            try
            {
                using (var client = new System.Net.Http.HttpClient())
                {
                    // Sent without a bearer header, like the other unauthenticated posts in this
                    // class.
                    var jsonData = JsonConvert.SerializeObject(priceGaurnteeService);
                    var content = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("ContentType", "application/json");
                    var response = await client.PostAsync(url, content);
                    var strData = await response.Content.ReadAsStringAsync();
                    responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }

            return responseMessage;
        }

        /// <summary>
        /// Getting reward point from serrver
        /// </summary>
        /// <returns>Return the success response</returns>
        public async Task<PurchaseHistoryResponse> GetRewardPoints(string emailId)
        {
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                try
                {
                    string url = this.serviceUrl + "api/PurchaseHistory/PurchaseHistoryInfo?emailId=" + Uri.EscapeDataString(emailId ?? string.Empty);
                    httpClient.DefaultRequestHeaders.Add("ContentType", "application/json");
                    var response = await httpClient.GetAsync(url);
                    var strData = await response.Content.ReadAsStringAsync();
                    // Returns the parsed body for any status code. Null is returned only when the
                    // request or the parsing throws, so callers must check for null.
                    return JsonConvert.DeserializeObject<PurchaseHistoryResponse>(strData);
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                }
                return null;
            }
        }

        /// <summary>
        /// Sending the redeem points detail information to the service
        /// </summary>
        /// <returns>Return the success response</returns>
        public async Task<ResponseMessage> SaveRedeemDetail(RedeemDetail redeemDetail)
        {
            // Stays default only when the request throws; otherwise it holds the parsed reply.
            var responseMessage = new ResponseMessage();
            try
            {
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    string url = this.serviceUrl + "api/RedeemPoints/SaveRedeemPointsDetail";
                    var jsonData = JsonConvert.SerializeObject(redeemDetail);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Add("ContentType", "application/json");
                    // Redeeming points is an authorized call that uses the token LoginAsync saved.
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + Settings.AccessToken);
                    var Content = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, Content);
                    var strData = await response.Content.ReadAsStringAsync();
                    responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(strData);
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            return responseMessage;
        }

        /// <summary>
        /// Sending the Log Information to the service
        /// </summary>
        public async Task<LogRequest> LogErrorDetails(LogRequest logRequest)
        {
            try
            {
                // Sends log details to the error log endpoint. Its own failures are not passed to
                // LogManager, since the catch below is empty.
                string url = serviceUrl + "api/ErrorLog/SaveLogDetails";
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    var content = new StringContent(JsonConvert.SerializeObject(logRequest), System.Text.Encoding.UTF8, "application/json");
                    // An empty or malformed serviceUrl makes new Uri throw. That exception is
                    // swallowed like the others, and the method returns null.
                    var myResponse = await httpClient.PostAsync(new Uri(url), content);
                    if (myResponse.IsSuccessStatusCode)
                    {
                        // The body is read synchronously through Result. Only a success status
                        // returns the parsed LogRequest.
                        return JsonConvert.DeserializeObject<LogRequest>(myResponse.Content.ReadAsStringAsync().Result);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached for a non-success status and for any exception. Null is the only sign to the
            // caller that the log was not saved.
            return null;
        }
    }
}
