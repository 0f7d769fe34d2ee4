/*
 * Holds the app's shared text as compile-time constants plus four static readonly strings built
 * from TicketAppResource when the class is first used. Most are building blocks for request URLs:
 * relative API paths, a query that starts with Q ("?q=") and continues with "&"-prefixed Param
 * fragments, and filter expressions that fill those fragments through string.Format. The rest are
 * credentials, header and form-field names, date and time patterns, platform settings and
 * user-facing messages. Several values repeat elsewhere (category ids and names in
 * AutoSuggestedText, validation texts in ModelValidation), and those copies are not linked, so
 * they have to be edited together.
 */
using System;
using Xamarin.Essentials;

namespace DalneDor.Common
{
    /// <summary>
    /// Shared constants: credentials, endpoint paths, query fragments, date formats and user-facing
    /// texts.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// A const is copied into each compiled caller, so changing any of these four values takes
        /// effect only after the code that uses them is rebuilt.
        /// </summary>
        public const string FacebookId = "YOUR_FACEBOOK_APP_ID";
        public const string DefaultPassword = "YOUR_DEFAULT_PASSWORD";
        public const string TwitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
        public const string TwitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
        /// <summary>
        /// The trailing ';' here and the leading space in the Android value mean joining the two
        /// gives "ios=...; android=...".
        /// </summary>
        public const string AppCenterIOSKey = "ios=YOUR_APPCENTER_IOS_SECRET;";
        public const string AppCenterAndroidKey = " android=YOUR_APPCENTER_ANDROID_SECRET";
        /// <summary>
        /// Digits only with no separators, so it can go straight into TelPhoneParamter or
        /// IOSTelephonePromot: TelPhoneParamter gives "tel:5555550100".
        /// </summary>
        public const string HelpLineNumber = "5555550100";
        public const string ChekOutMessage = "GUARANTEED BEST PRICE. NO FEES AT CHECKOUT";
        /// <summary>
        /// The token is appended after "access_token=", so this parameter must stay last in the
        /// query.
        /// </summary>
        public const string FaceBookUrl = "https://graph.facebook.com/v2.7/me/?fields=name,picture,work,website,religion,location,locale,link,cover,age_range,birthday,devices,email,first_name,last_name,gender,hometown,is_verified,languages&access_token=";
        public const string SocialLoginMessage = "Your login is in progress. Please Wait...................";
        public const string ReviewDescription = "if you enjoy using Select-A-Ticket app,would you mind taking a moment to rate it? It won't take more than a minute. Thanks for your support.";
        public const string ReviewTitle = "Rate Select-A-Ticket App";
        /// <summary>
        /// Both store links end with "id=", so the package name is appended directly; the market
        /// scheme opens the store app, the http form opens a browser page.
        /// </summary>
        public const string GooglePlayStoreUrl = "http://play.google.com/store/apps/details?id=";
        public const string GooglePlayMarketUrl = "market://details?id=";
        public const string EncryPtionKey = "YOUR_16_CHAR_KEY";

        /// <summary>
        ///  Constant for Suggested Event END POINT
        /// </summary>
        public static readonly string AutoSuugestedEventApi = TicketAppResource.CatalogURL + "suggest?";
        /// <summary>
        /// Each fragment starts with '&amp;' and takes one count in {0}. GetSuggestedEvents in
        /// AutoSuggestedText builds the same query with its own inline literals and its own
        /// "suggest?" path, so editing these or AutoSuugestedEventApi does not change that request.
        /// </summary>
        public const string EventRequestedParam = "&eventsRequested={0}";
        public const string PerformersRequestedParam = "&performersRequested={0}";
        public const string VenueRequestedParam = "&venuesRequested={0}";
        public const string CityRequestedParam = "&citiesRequested={0}";
        /// <summary>
        /// Constant for EventListing END POINT
        /// </summary>
  
        public const string Sort = "date/datetime";
        public const string NoInternetConnection = "No Internet Connection Detectected";
        /// <summary>
        /// {0} is placed inside single quotes in the filter expression.
        /// </summary>
        public const string CategoryFilter = "startswith(defaultCategory/path, '{0}')";
        public const string StateFilter = "stateProvince/text/name eq '{0}'";
        /// <summary>
        /// {0} is the state name, {1} the category path.
        /// </summary>
        public const string StateAndSportCategroyFilterParam = "stateProvince/text/name eq '{0}' and startswith(defaultCategory/path, '{1}')";
        /// <summary>
        /// Uses "ne" where StateFilter uses "eq" on the same field, so for one state name the two
        /// filters select opposite sets.
        /// </summary>
        public const string StateNotEqualFilter = "stateProvince/text/name ne '{0}'";
        public const string IntenetNotAvailable = "Check your internet connection";

        /// <summary>
        /// Constant for Task Filter & calender Param 
        /// </summary>
        public const string DateFiltering = " and date/datetime ge {0} and date/datetime le {1}";
        /// <summary>
        /// T and Z are copied as literal characters and the escaped colons stay ':' in any culture;
        /// Z does not convert the value, so times must already be UTC.
        /// </summary>
        public const string DateFormat = @"yyyy-MM-ddTHH\:mm\:ssZ";
        /// <summary>
        /// Both patterns take month and day names from the current culture; "ddd" is the
        /// abbreviated day name and "dd MMM" is a two-digit day followed by the abbreviated month.
        /// </summary>
        public const string DayFormat = "ddd";
        public const string DatesFormat = "dd MMM";
        /// <summary>
        /// 12-hour clock; the AM/PM text comes from the current culture.
        /// </summary>
        public const string TimeFormat = "h:mm tt";
        public const string LocalEvent = "Local Events";
        public const string NationalEvent = "National Events";

        /// <summary>
        ///  Constant for Parametre Calls
        /// </summary>
        public static readonly string SignleEventAPI = TicketAppResource.CatalogURL + "events/{0}";
        /// <summary>
        /// Read from TicketAppResource.CatalogURL once, when Utility is first used. Q is appended
        /// next and the other Param fragments follow it in any order.
        /// </summary>
        public static readonly string EventsAPIUrl = TicketAppResource.CatalogURL + "events/search";
        /// <summary>
        /// Begins with '?', so it must come first; every other Param fragment starts with '&amp;'.
        /// </summary>
        public const string Q = "?q={0}";
        public const string SortParam = "&sort={0}";
        public const string ExpandSearchParam = "&expandSearch={0}";
        public const string PagePram = "&page={0}";
        public const string PerPageParam = "&perPage={0}";
        /// <summary>
        /// Filter expressions such as CategoryFilter contain spaces, quotes and parentheses. Text
        /// placed in {0} has to be URL-encoded first, as GetSuggestedEvents does for q with
        /// HttpUtility.UrlEncode.
        /// </summary>
        public const string FilterParam = "&filter={0}";
        public const string PerformerFilterParam = "&performerFilter={0}";
        public const string EventSeriesParam = "&eventSeriesFilter={0}";
        public const string CategoryFilterParam = "&categoryFilter={0}";
        public const string GeoFilterParam = "&geoFilter={0}";      
        /// <summary>
        /// Unlike StateFilter, {0} has no quotes around it, so the value is written as a bare
        /// token: 42 gives "id eq 42".
        /// </summary>
        public const string IdsParam = "id eq {0}";
        public const string VenueIdParam = "venue/id eq {0}";
        /// <summary>
        /// Three values then "mi": 1, 2 and 25 give "nearby(1,2,25mi)".
        /// </summary>
        public const string NearByEventsGPs = "nearby({0},{1},{2}mi)";

        /// <summary>
        /// Common Message
        /// </summary>
        public const string FailAlert = "Failed !";

        /// <summary>
        /// Constant for Recentl History EndPoint
        /// </summary>
        public const string ClearRecentHistoryMsg = "Do you want to clear recent search history?";
        public const string Yes = "Yes";
        public const string No = "No";

        /// <summary>
        /// Constant for Login API
        /// </summary>
        public const string Success = "Success!";

        public const string UnabletoGenratepromoCode = "Unable to generate promo code";
        public const string PlayStoreUrl = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_NAME";
        public const string AppStoreUrl = "https://itunes.apple.com/us/app/select-a-ticket/idYOUR_IOS_APP_ID?mt=8";
        public const string AppTitle = "ZallaNix";
        public const string ReferalCode = "Referral Code = ";
        public const string SportsImage = "sports";
        public const string ConcertImage = "concert";
        public const string TheatreImage = "theatre";
        public const string FamilyImage = "family";
        public const string Ok = "Ok";
        public const string Alert = "Alert!";
        public const string GoToLogin = "Go to login again";
        public const string ContentType = "ContentType";
        public const string Application_Json = "application/json";
        /// <summary>
        /// Authorization is the header name and Bearer is its value prefix: Bearer plus the token
        /// "abc" gives "Bearer abc".
        /// </summary>
        public const string Authorization = "Authorization";
        /// <summary>
        /// The trailing space separates the scheme; the token is appended directly.
        /// </summary>
        public const string Bearer = "Bearer ";
        /// <summary>
        /// HTTP header names are case-insensitive, so the lower-case spelling matches however the
        /// server writes it.
        /// </summary>
        public const string XListingContest = "x-listing-context";
        /// <summary>
        /// Holds the whole key=value pair, not just the id.
        /// </summary>
        public const string WebsiteConfigId = "website-config-id=YOUR_WEBSITE_CONFIG_ID";

        #region Login Constants
        /// <summary>
        /// Constant for UserRegsitrationAPI EndPoint
        /// </summary>
        public const string DeviceRegistrationAPI = "api/Account/DeviceRegistration";
        /// <summary>
        /// These paths have no leading '/', unlike TokenUrlApi and UserInfoAPI, so the code that
        /// joins them to a base address must handle both forms.
        /// </summary>
        public const string PromoCodeNotificationTrackingAPI = "api/Notification/TrackingPromoCodeNotification";
        public const string OtherNotificationTrackingAPI =  "api/Notification/TrackingOtherNotification";
        public const string UserRegistrationAPI= "api/Account/Register";
        /// <summary>
        /// username, password and grant_type are the form field names of an OAuth 2.0
        /// password-grant token request sent to TokenUrlApi.
        /// </summary>
        public const string UserTokenKey = "username";
        public const string PasswordTokenKey = "password";
        public const string GrantType = "grant_type";
        public const string DeviceIDKey = "DeviceID";
        public const string DeviceToken = "DeviceToken";
        public const string ExternalLoginByPassKey = "ExternalLoginByPassKey";
        public const string Platform = "Platform";
        public const string TokenUrlApi = "/Token";
        /// <summary>
        /// Keys read from the token response. ".expires" includes its leading dot and must match
        /// exactly; error_description is the OAuth 2.0 error text field.
        /// </summary>
        public const string AccessToken = "access_token";
        public const string Expires = ".expires";
        public const string ErrorDescription = "error_description";
        public const string ErrorMessage = "Application error";
        #endregion Login Constants

        #region UserInformationConstant
        /// <summary>
        /// Constant for GetUserInfo EndPoint
        /// </summary>
        public const string UserInfoAPI = "/api/Account/UserInfo";
        public const string TokenExpiredMessage = "Token Expired";
        /// <summary>
        /// Constant for UpDateNotification EndPoint
        /// </summary>
        public const string UpdateNotificationAPI = "api/NotificationSetting/UpdateNotification";
        public const string ChangePasswordAPI = "api/Account/ChangePassword";
        public const string Error = "Error!";
        public const string ExternalRegistrationAPI = "api/ExternalLogin/Register";
        public const string UpdateDeviceLocationAPI = "api/Account/UpdateGeoLocation";
        public const string SaveRecentSearchItemsAPI = "api/SearchHistory/SaveRecentSearchEvents";
        /// <summary>
        /// Ends with '?', so DeviceIdParam is appended directly, giving "...?DeviceId={0}".
        /// </summary>
        public const string DeletRecentlyViewEventsAPI = "api/SearchHistory/DeleteRecentlySearchEvents?";
        public const string DeviceIdParam = "DeviceId={0}";
        public const string GeneratReferalCodeAPI = "api/RefferalService/RefferalCode";
        public const string JoinWithReferalCodeAPI = "api/RefferalService/JoinWithRefferalCode";
        public const string InvalidRequest = "Invalid request";
        public const string ForgotPasswordAPI = "api/Account/ForgotPassword";
        public const string ResetPasswordAPI = "api/Account/ResetPassword";
        public const string AppInstructionAPI = "api/AppInstruction/AppInstructionImages";
        #endregion UserInformationConstant

        #region Settings Screen
        /// <summary>
        /// The file name of the arrow image the settings screen uses.
        /// </summary>
        public const string DropUpArrow = "drop_up";
        public const string LoginType = "Facebook";
        public const string LoginTypeTwitter = "Twitter";
        public const string OTPNotes = "OTP has been sent to your registered email address. Please enter OTP to reset password";
        #endregion Settings Screen

        #region MapView
        /// <summary>
        /// Eight placeholders: {0} to {2} form the path, {3} to {7} the query values.
        /// </summary>
        public const string VenueMapUrlPara = "{0}/{1}/{2}?deviceId={3}&emailId={4}&showBubbleonMap={5}&notificationId={6}&promoCode={7}";
        public const string ZendDeskSource = "DalneDor.LiveChat.html";
        #endregion MapView
        #region Local Notification Constant
        public const string LocalNotificationTitle = "Best Price Guarantee";
        public const string LocalNotificationMsg = "If you find a better price call us and if we cant beat it we will give you a $25.00 Gift Card";
        /// <summary>
        /// The Android and iOS keys hold the same text, so code reading either one gets
        /// "LocalNotification".
        /// </summary>
        public const string LocalNotifierIntentAction = "LocalNotifierIntent";
        public const string LocalNotificationKeyAndroid = "LocalNotification";
        public const string LocalNotificationLabel = "Local Notifications for Best Guarantee";
        public const string LocalNotificationKeyIOS = "LocalNotification";
        public const string BestGaurnteeAPi = "api/BestPriceGaurntee/AddBestGaurnteeInformation";
        public const string PendingGiftCardStatus = "P";
        /// <summary>
        /// {0} is the phone number; the iOS telprompt form below takes the same argument.
        /// </summary>
        public const string TelPhoneParamter = "tel:{0}";
        #endregion Local Notification Constant

        #region Twitter And FaceBook Login
        public const string SQLiteDBName = "DalneDor.db3";
        /// <summary>
        /// These three Twitter endpoints serve OAuth 1.0a in order: get a request token, send the
        /// user to authorize, then exchange it for an access token. TwitterConsumerKey and
        /// TwitterConsumerSecret sign those requests.
        /// </summary>
        public const string TwitterRequestTokenUrl = "https://api.twitter.com/oauth/request_token";
        public const string TwitterAuthorizeUrl = "https://api.twitter.com/oauth/authorize";
        public const string TwitterAccessTokenUrl = "https://api.twitter.com/oauth/access_token";
        public const string TwitterCallbackUrl = "https://mobile.twitter.com/home";
        /// <summary>
        /// The Facebook dialog sends the user back to the redirect address after login. Scope asks
        /// only for the email permission, and the token obtained this way is appended to
        /// FaceBookUrl.
        /// </summary>
        public const string FacebookAuthorizeUrl= "https://www.facebook.com/dialog/oauth";
        public const string FacebookRedirectUrl = "https://www.facebook.com/connect/login_success.html";
        public const string Scope = "email";
        #endregion Twitter And FaceBook Login

        #region AppStore
        /// <summary>
        /// The same id text also appears inside AppStoreUrl, AppStoreURl and AppStoreUpdateUrl,
        /// which do not use this constant, so all four must be changed together.
        /// </summary>
        public const string IOSAppId = "YOUR_IOS_APP_ID";
        public const string AppStoreURl = "itms-apps://itunes.apple.com/app/idYOUR_IOS_APP_ID?action=write-review";
        #endregion AppStore

        #region Firebase Constants
        public const string View_Item = "view_item";
        #endregion Firebase Constants

        #region Platform Settings
        /// <summary>
        /// Unlike "tel:", iOS asks the user to confirm before the telprompt scheme dials.
        /// </summary>
        public const string IOSTelephonePromot = "telprompt://{0}";
        public const string AndroidWebViewUserSettings = "Mozilla/5.0 (X11; U; Linux i686; en-US; rv:1.9.0.4) Gecko/20100101 Firefox/4.0";
        public const string IOsWebViewUserSettings = "Mozilla/5.0 (iPhone; CPU iPhone OS 5_0 like Mac OS X) AppleWebKit/534.46 (KHTML, like Gecko) Version/5.1 Mobile/9A334 Safari/7534.48.3";
        /// <summary>
        /// Holds the name of a setting, not a user agent string; the full agent strings are the
        /// Mozilla values beside it.
        /// </summary>
        public const string IOSUserAgent = "UserAgent";
        /// <summary>
        /// A hex RGB colour: d4, d6 and db are 212, 214 and 219, a light grey.
        /// </summary>
        public const string EntryBorderColor = "#d4d6db";
        public const string IOSCookiesSettings = "Mozilla/5.0 (Macintosh; Intel Mac OS X 10_9_3) AppleWebKit/537.75.14 (KHTML, like Gecko) Version/7.0.3 Safari/7046A194A";
        #endregion Platform Settings
        /// <summary>
        /// Same text as NearByEventsGPs.
        /// </summary>
        public const string NearMeParam = "nearby({0},{1},{2}mi)";
        public const string NoEventsFound = "No listing found. Please call";
        public const string AppStoreUpdateUrl = "itms-apps://itunes.apple.com/app/idYOUR_IOS_APP_ID";
        public const string NoInformation = "No information is added";
        /// <summary>
        /// The phone number in this text uses a different format from HelpLineNumber and is not
        /// built from it, so changing one does not change the other.
        /// </summary>
        public const string LocalNotificationPopupMessage = "Questions about our best price guarantee?  Call us at 555-555-0100";
        /// <summary>
        /// Copied from TicketAppResource.DiscountListURL when Utility is first used, like the other
        /// static readonly URLs.
        /// </summary>
        public static readonly string DiscountTicketsApiUrl = TicketAppResource.DiscountListURL;
        /// <summary>
        /// The email is appended directly after "emailId=", so characters such as '+' or '&amp;' in
        /// it have to be URL-encoded by the caller.
        /// </summary>
        public const string RewardPointUrl = "api/PurchaseHistory/PurchaseHistoryInfo?emailId=";
        public const string RedeemDetailUrl = "api/RedeemPoints/SaveRedeemPointsDetail";
        /// <summary>
        /// The 250-point threshold appears here only as message text; no code in this class checks
        /// it.
        /// </summary>
        public const string RewardMessage= "You must have atleast 250 reward points to redeem.";

        public const string RewardMessageDataNotFound = "There is some internal error, or network problem.";
        public const string RewardMessageLogin = "Please login.";
        public const string TryAfterSomeTime = "Please try after some time.";
        public const string ErrorLogUrl = "api/ErrorLog/SaveLogDetails";

        #region DefaultCategory
        /// <summary>
        /// The same names, in the same order, as the CategoryName values in
        /// AutoSuggestedText.GetCategoryList.
        /// </summary>
        public const string AllCategoryName = "All Category";
        public const string SportsCategoryName = "Sports";
        public const string ConcertsCategoryName = "Concerts";
        public const string TheaterCategoryName = "Theater";
        public const string FamilyCategoryName = "Family";

        /// <summary>
        /// Must match the ids in AutoSuggestedText.GetCategoryList.
        /// </summary>
        public const string AllCategoryID = "0";
        /// <summary>
        /// Each id is the category's position in GetCategoryList, a comma, then a dotted path that
        /// starts and ends with '.': Sports is position 1, then ".1859.1988.". The "All Category"
        /// id has no path part.
        /// </summary>
        public const string SportsCategoryID = "1,.1859.1988.";
        public const string ConcertsCategoryID = "2,.1859.1986.";
        public const string TheaterCategoryID = "3,.1859.1989.";
        public const string FamilyCategoryID = "4,.1859.1987.";
        #endregion DefaultCategory

        #region Validation Messages
        /// <summary>
        /// Same texts as ModelValidation; edit both together.
        /// </summary>
        public const string EventNameMessage = "Event name is required";
        public const string VenueNameMessage = "Venue name is required";
        public const string SectionMessage = "Section name is required";
        public const string RowMessage = "Row name is required";
        public const string QuantityMessage = "Quantity  is required";
        public const string CompetitorsNameMessage = "Competitors name  is required";
        public const string CompetitorsPriceMessage = "Competitors price  is required";
        #endregion Validation Messages
    }
}
