/*
 * Adds a total amount to ResponseMessage. The three new members hide the base ones, so code
 * holding a ResponseMessage reference reads the base properties, which are separate storage.
 */
using DalneDor.Models;
using DalneDor.Services.Response;
using System.Net;

namespace DalneDor.Services
{
    public class PurchaseHistoryResponse : ResponseMessage
    {
        public double TotalAmount { get; set; }

        public new HttpStatusCode ErrorCode { get; set; }

        public new string ErrorMessage { get; set; }

        public new bool IsValid { get; set; }
    }
}
