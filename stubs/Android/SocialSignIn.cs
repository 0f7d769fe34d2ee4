// Stands in for the Facebook and Twitter sign-in services (their login screen and profile answer): a sign-in always
// succeeds as the stand-in device's user, from env DALNEDOR_SIGNIN_NAME, DALNEDOR_SIGNIN_EMAIL and DALNEDOR_SIGNIN_KEY
// (defaults: Sam Rivera, sam.rivera@example.com, 100200300); the user name is the e-mail's part before the @.
using System;
using System.Threading.Tasks;
using Android.Host;

namespace SocialSignIn
{
    public sealed class SignedInUser
    {
        public string Key { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }

    public static class SignInService
    {
        /// <summary>Signs in with <paramref name="provider"/> ("Facebook" or "Twitter"); the answer comes back on the main thread.</summary>
        public static Task<SignedInUser> SignInAsync(string provider)
        {
            string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) is string v && v.Length > 0 ? v : fallback;
            var name = Env("DALNEDOR_SIGNIN_NAME", "Sam Rivera").Split(' ', 2);
            var email = Env("DALNEDOR_SIGNIN_EMAIL", "sam.rivera@example.com");
            var user = new SignedInUser
            {
                Key = Env("DALNEDOR_SIGNIN_KEY", "100200300"), UserName = email.Split('@')[0],
                FirstName = name[0], LastName = name.Length > 1 ? name[1] : "", Email = email,
            };
            var done = new TaskCompletionSource<SignedInUser>();
            MainLoop.Post(() => done.SetResult(user));
            return done.Task;
        }
    }
}
