// Stand-in for Rg.Plugins.Popup's PopupNavigation (Instance and the old static forms) and the
// PushPopupAsync extension: a real popup stack; pushing raises the popup's Appearing, popping its Disappearing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigationImplementation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => stack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            // The platform shows the popup on top of the app: it belongs to the application and can show alerts.
            page.Parent = Application.Current;
            page.IsPlatformEnabled = true;
            stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (stack.Count == 0)
                throw new InvalidOperationException("No popup page in PopupStack");
            var page = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            page.SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }
    }

    public static class PopupNavigation
    {
        public static PopupNavigationImplementation Instance { get; } = new PopupNavigationImplementation();

        public static Task PushAsync(PopupPage page, bool animate = true) => Instance.PushAsync(page, animate);

        public static Task PopAsync(bool animate = true) => Instance.PopAsync(animate);
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true) =>
            PopupNavigation.Instance.PushAsync(page, animate);
    }
}
