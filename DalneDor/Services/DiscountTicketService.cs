/*
 * Downloads the discount list as JSON and turns each entry's HTML description into a
 * DiscountTicketsModel. GetDiscountTypes fetches and deserializes DiscountTicketServiceModel
 * items, then hands them to ExtractHtmlContent, which takes the inner text of each span tag and
 * maps the pieces to fields by position. Errors in either step are logged through LogManager and
 * swallowed; an exception inside the loop, such as a null Description, keeps the rows added before
 * it.
 */
using Newtonsoft.Json;
using DalneDor.Common;
using DalneDor.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DalneDor.Services
{
    public class DiscountTicketService
    {
        /// <summary>
        /// Returns null on a non-success status, an empty list or any exception; otherwise the
        /// parsed list, which is empty if no entry had enough spans.
        /// </summary>
        public async Task< List<DiscountTicketsModel>> GetDiscountTypes()
        {
            using (HttpClient client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Add("ContentType", "application/json");
                    var response = await client.GetAsync(TicketAppResource.DiscountListURL);

                    if (response.IsSuccessStatusCode)
                    {
                        List<DiscountTicketServiceModel> discountTicketServiceModel = JsonConvert.DeserializeObject<List<DiscountTicketServiceModel>>(await response.Content.ReadAsStringAsync());

                        if (discountTicketServiceModel.Count > 0)
                        {
                            return ExtractHtmlContent(discountTicketServiceModel);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);

                }
            }
            return null;
        }

        private List<DiscountTicketsModel> ExtractHtmlContent(List<DiscountTicketServiceModel> discountsTickets)
        {
            List<DiscountTicketsModel> discountTicketsModels = new List<DiscountTicketsModel>();
            // Non-greedy, so each match stops at the nearest closing tag; group 1 is the text
            // between the opening and closing tag.
            String pattern = "<span.*?>(.*?)<\\/span>";

            try
            {
                foreach (var row in discountsTickets)
                {

                    MatchCollection collection = Regex.Matches(row.Description, pattern);

                    if (collection.Count > 0)
                    {
                        string html = "";

                        foreach (Match m in collection)
                        {
                            // Joining with a leading '#' makes the first split piece empty, so
                            // fields start at index 1; seven spans give eight pieces, indexes 0 to
                            // 7, the minimum checked below.
                            html = html + "#" + m.Groups[1]?.ToString();
                        }

                        string[] split = html.Replace("&nbsp;", string.Empty).Split('#');

                        if (split.Length >= 8)
                        {
                            // EventId is the first run of digits in the URL, e.g.
                            // "/events/4521/show" gives "4521"; with no digits it is an empty
                            // string.
                            discountTicketsModels.Add(new DiscountTicketsModel
                            {
                                Discount = split[7],
                                EventDate = split[1],
                                EventTime = split[2],
                                EventName = split[3],
                                FaceValue = split[5],
                                OurPrice = split[6],
                                VenueName = split[4],
                                ImageUrl = row.Image,
                                EventId = Regex.Match(row.URL, @"\d+").Value,
                            });
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);

            }

            return discountTicketsModels;
        }
    }
}
