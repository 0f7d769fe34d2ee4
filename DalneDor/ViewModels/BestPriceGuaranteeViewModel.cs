/*
 * Collects a best-price-guarantee claim in a popup. SubmitCommand first validates seven entered
 * fields. Only when none is blank does it build a request and send it through AccountManager. Each
 * field is an object carrying Name, IsNotValid and NotValidMessageError, so validation writes
 * flags and messages the view can bind to. The send step sets IsBusy around the call and turns any
 * exception into a failed ResponseMessage, so the command always gets a result to show in an
 * alert. A successful save closes the popup, and SkipPageCommand closes it without saving.
 */
using DalneDor.Models;
using DalneDor.Services;
using DalneDor.Services.Response;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DalneDor.ViewModels
{
    public class BestPriceGuaranteeViewModel: MvvmHelpers.BaseViewModel
    {
        private BestPriceGuaranteeModel bestPriceGuaranteeModel;
        private Command submitCommand;

        public BestPriceGuaranteeViewModel()
        {
            BestPriceGuaranteeModel = new BestPriceGuaranteeModel();
            SubmitCommand = new Command(async () =>
            {
                // IsValidationSuccess returns true when something is missing, so the negation
                // means the form is complete.
                if (!IsValidationSuccess())
                {
                    var result = await SaveBestGaurneetInformation();
                    if (result.IsValid)
                    {
                        // The server's text arrives in ErrorMessage even on success, so it is
                        // shown as the success message; the popup closes only after a valid save.
                        Application.Current.MainPage.DisplayAlert("Success!", result.ErrorMessage, "Ok");
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    }
                    else
                        Application.Current.MainPage.DisplayAlert("Alert!", result.ErrorMessage, "Ok");
                }
            });
        }
        public BestPriceGuaranteeModel BestPriceGuaranteeModel { get { return bestPriceGuaranteeModel; } set { if (Equals(bestPriceGuaranteeModel, value)) return; bestPriceGuaranteeModel = value; OnPropertyChanged("BestPriceGuaranteeModel"); } }
        public Command SubmitCommand { get { return submitCommand; } set { if (Equals(submitCommand, value)) return; submitCommand = value; OnPropertyChanged("SubmitCommand"); } }

        /// <summary>
        /// Checks every field rather than stopping at the first blank one, so each blank field gets
        /// its own flag and message at once; whitespace-only text counts as blank. Returns true
        /// when any of the seven fields is blank. By the end, isValidate holds only the
        /// CompetitorsPrice result, which is why it is ORed with the other six flags.
        /// </summary>
        private bool IsValidationSuccess()
        {
            bool isValidate = false;
            this.BestPriceGuaranteeModel.EventName.NotValidMessageError = "Event name is required";
            isValidate = string.IsNullOrWhiteSpace(this.BestPriceGuaranteeModel.EventName.Name);
            this.BestPriceGuaranteeModel.EventName.IsNotValid = isValidate;
            this.BestPriceGuaranteeModel.VenueName.NotValidMessageError = "Venue name is required";
            isValidate = string.IsNullOrWhiteSpace(this.BestPriceGuaranteeModel.VenueName.Name);
            this.BestPriceGuaranteeModel.VenueName.IsNotValid = isValidate;
            this.BestPriceGuaranteeModel.Section.NotValidMessageError = "Section name is required";
            isValidate = string.IsNullOrWhiteSpace(this.BestPriceGuaranteeModel.Section.Name);
            this.BestPriceGuaranteeModel.Section.IsNotValid = isValidate;
            this.BestPriceGuaranteeModel.Row.NotValidMessageError = "Row name is required";
            isValidate = string.IsNullOrWhiteSpace(this.BestPriceGuaranteeModel.Row.Name);
            this.BestPriceGuaranteeModel.Row.IsNotValid = isValidate;
            this.BestPriceGuaranteeModel.Quantity.NotValidMessageError = "Quantity  is required";
            isValidate = string.IsNullOrWhiteSpace(this.BestPriceGuaranteeModel.Quantity.Name);
            this.BestPriceGuaranteeModel.Quantity.IsNotValid = isValidate;

            this.BestPriceGuaranteeModel.CompetitorsName.NotValidMessageError = "Competitors name  is required";
            isValidate = string.IsNullOrWhiteSpace(this.BestPriceGuaranteeModel.CompetitorsName.Name);
            this.BestPriceGuaranteeModel.CompetitorsName.IsNotValid = isValidate;
            this.BestPriceGuaranteeModel.CompetitorsPrice.NotValidMessageError = "Competitors price  is required";
            isValidate = string.IsNullOrWhiteSpace(this.BestPriceGuaranteeModel.CompetitorsPrice.Name);
            this.BestPriceGuaranteeModel.CompetitorsPrice.IsNotValid = isValidate;
            return isValidate || this.BestPriceGuaranteeModel.EventName.IsNotValid || this.BestPriceGuaranteeModel.VenueName.IsNotValid || this.BestPriceGuaranteeModel.Section.IsNotValid || this.BestPriceGuaranteeModel.Row.IsNotValid || this.BestPriceGuaranteeModel.Quantity.IsNotValid || this.BestPriceGuaranteeModel.CompetitorsName.IsNotValid;
        }

        /// <summary>
        /// Builds a new command on each read; it pops the top popup and saves nothing.
        /// </summary>
        public Command SkipPageCommand
        {
            get
            {
                return new Command(async () =>
                {
                   await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                });
            }
        }

        private async Task<ResponseMessage> SaveBestGaurneetInformation()
        {
            IsBusy = true;
            ResponseMessage responseMessage = new ResponseMessage();
            try
            {
                // Quantity text goes through Convert.ToInt16. Text that is not a whole number, or
                // one outside -32768..32767 such as 40000, throws here and ends in the catch with
                // "Application error". GiftCardStattus is sent as the literal "P", and SystemDate
                // is the current UTC time.
                BestPriceGaurnteeService requestModel = new BestPriceGaurnteeService
                {
                    CompetitorsName=this.BestPriceGuaranteeModel.CompetitorsName.Name,
                    CompetitorsPrice=this.BestPriceGuaranteeModel.CompetitorsPrice.Name,
                    DeviceId= Helpers.Settings.DeviceId,
                    EventDate=this.BestPriceGuaranteeModel.EventDate,
                    EventName=this.BestPriceGuaranteeModel.EventName.Name,
                    EventRow=this.BestPriceGuaranteeModel.Row.Name,
                    EventSection=this.BestPriceGuaranteeModel.Section.Name,
                    EventTime=BestPriceGuaranteeModel.EventTime,
                    EventVenue=this.BestPriceGuaranteeModel.VenueName.Name,
                    GiftCardStattus="P",
                    Quantity= Convert.ToInt16(BestPriceGuaranteeModel.Quantity.Name),
                    SystemDate=DateTime.UtcNow
                };
                AccountManager accountManager = new AccountManager();
                responseMessage = await accountManager.SaveBestGuaranteenformation(requestModel);
            }
            catch (Exception ex)
            {
                // Any failure, whether in building the request or in the call, is logged and
                // turned into an invalid response, so the caller never sees an exception.
                responseMessage.IsValid = false;
                responseMessage.ErrorMessage = "Application error";
                Common.LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            // Reached on both paths because the catch swallows the exception, so the busy flag is
            // cleared after every send.
            IsBusy = false;
            return responseMessage;
        }
    }
}
