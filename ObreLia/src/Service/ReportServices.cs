/*
 * Fetches an event's product-per-person report and asks the service to email it. The report call
 * lets exceptions reach its caller, while the email call turns any exception into a code 2
 * Response.
 */
using Newtonsoft.Json;
using ObreLia.Helper;
using ObreLia.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObreLia.Service
{
    public class ReportServices
    {
        /// <summary>
        /// A body of null returns null, which the report screen treats like a failed load.
        /// </summary>
        public async Task<List<XYModel>> GetProductPersonReportByEventId(string EventId)
        {
            List<XYModel> XyModel = new List<XYModel>();
            String url = string.Format("{0}GetProductPersonReportByEventId?EventId={1}",            
                Constant.UrlGeneralService,
                EventId);

            using (var Client = new System.Net.Http.HttpClient())
            {
                XyModel = JsonConvert.DeserializeObject<List<XYModel>>(await Client.GetStringAsync(url));

            }
            return XyModel;
        }

        public async Task<Response> SendReportEmail(string EventId, string Email)
        {
            try
            {                
                // Only the email address is escaped, since characters such as + or & in it would
                // change the query string; EventId is inserted as is.
                String url = string.Format("{0}SendReportEmail?EventId={1}&Email={2}",
                    Constant.UrlGeneralService,
                    EventId,
                    System.Net.WebUtility.UrlEncode(Email));

                using (var Client = new System.Net.Http.HttpClient())
                {
                    return JsonConvert.DeserializeObject<Response>(await Client.GetStringAsync(url));                    
                }
            }
            catch (Exception ex)
            {
                return new Response { Code = 2, Message = ex.Message };
            }
        }

    }
}
