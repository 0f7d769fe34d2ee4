/*
 * Android page renderer for SocialLoginProvider. When the page is attached, it runs the provider's
 * sign-in, copies the user into OAuthConfig.User, closes itself and opens AuthCompletedPage
 * modally on the main page.
 */
using Android.Content;
using DalneDor.Helpers;
using DalneDor.Services;
using DalneDor.Views;
using SocialSignIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DalneDor.SocialLoginProvider), typeof(DalneDor.Droid.SocialLoginProviderRenderer))]
namespace DalneDor.Droid
{
    public class SocialLoginProviderRenderer : PageRenderer
    {
        public SocialLoginProviderRenderer(Context context) : base(context)
        {

        }

        /// <summary>
        /// Runs the sign-in of the page's provider, then hands the signed-in user to AuthCompletedPage in place of this page.
        /// </summary>
        protected override async void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            // This also returns when the renderer is being detached, since NewElement is then
            // null.
            if (!(e.NewElement is SocialLoginProvider page))
                return;

            // Awaited before any navigation, so the page stays up while sign-in runs.
            SignedInUser user = await SignInService.SignInAsync(page.ProviderName);
            OAuthConfig.User = new ExternalRegistrationService
            {
                Email = user.Email,
                FirstName = user.FirstName,
                LastName = user.LastName,
                ProviderKey = user.Key,
                LoginProvider = page.ProviderName,
                UserName = user.UserName
            };
            // This modal is popped before AuthCompletedPage is pushed, so it is not left beneath
            // it.
            await page.Navigation.PopModalAsync();
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new AuthCompletedPage(OAuthConfig.User));
        }
    }
}
