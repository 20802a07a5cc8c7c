/*
 * Posts a system user's login model as JSON to the general service for the given event and returns
 * the service's own Response, turning a failed HTTP status or any exception into a Response with
 * IsSuccess false.
 */
using System;
using System.Text;
using ObreLia.Helper;
using ObreLia.Models;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ObreLia.Service
{
    public class LoginServices
    {
        public async Task<Response> LoginSystemUser(string eventId, SystemUserModel model)
        {
            try
            {
                StringContent content = new StringContent(JsonConvert.SerializeObject(model), System.Text.Encoding.UTF8, "application/json");
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(Constant.UrlGeneralService);
                // The leading slash makes this path resolve from the host root of the base
                // address, so any path segment in UrlGeneralService is dropped.
                string url = $"/api/LoginSystemUser?EventId={eventId}";
                HttpResponseMessage response = await httpClient.PostAsync(url, content);
                if (!response.IsSuccessStatusCode)
                {
                    // A non-success status returns code 2 without reading the body.
                    return new Response { IsSuccess = false, Message = "No", Code = 2 };
                }
                var result = await response.Content.ReadAsStringAsync();
                //deserializamos el resultado en un objeto de tipo mensaje
                Response ResponseModel = JsonConvert.DeserializeObject<Response>(result);
                //retornamos la respuesta                
                return ResponseModel;

            }
            catch (Exception ex)
            {
                // Network, URI and JSON errors all land here, and Code keeps its default value.
                return new Response { IsSuccess = false, Message = ex.Message };
            }
        }
    }
}
