using Rg.Plugins.Popup.Pages;

namespace DalneDor.Popup
{
    /// <summary>
    /// Yes/no popup named by HomePage; HomePage asks its question through ShowYesNoAlert.
    /// </summary>
    public class YesOrNoPopup : PopupPage
    {
    }
}
