/*
 * Calls the general service's person and point-of-sale endpoints for one event and deserializes
 * the JSON replies. The four GET methods build the full URL by appending the endpoint to
 * UrlGeneralService and let any HTTP or JSON exception reach the caller. AddPersonModel instead
 * posts a JSON body, catches every exception and reports it in a Response. Each call creates its
 * own HttpClient, and no state is shared between calls.
 */
using Newtonsoft.Json;
using ObreLia.Helper;
using ObreLia.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace ObreLia.Service
{
    public class PersonServices
    {
        /// <summary>
        /// Identification and EventId go into the query unescaped, so they must already be
        /// URL-safe.
        /// </summary>
        public async Task<PersonModel> GetPersonByIdentification(string Identification, string EventId)
        {
            // The initial instance is replaced by the deserialized reply, so a body of null yields
            // null rather than this empty model.
            PersonModel person = new PersonModel();
            //declaramos la url a utlizar
            String url = string.Format("{0}GetPersonByIdentification?Identification={1}&EventId={2}",
                Constant.UrlGeneralService, Identification, EventId);

            using (var Client = new HttpClient())
            {                
                person = JsonConvert.DeserializeObject<PersonModel>(await Client.GetStringAsync(url));            
            }

            return person;           
        }

        /// <summary>
        /// An empty JSON array gives an empty list, and a null body gives null.
        /// </summary>
        public async Task<List<PointOfSaleModel>> GetPointOfSale(string EventId)
        {
            List<PointOfSaleModel> pointofsale = new List<PointOfSaleModel>();
            //declaramos la url a utlizar
            String url = string.Format("{0}PointOfSale?EventId={1}",
                Constant.UrlGeneralService, EventId);

            using (var Client = new HttpClient())
            {
                pointofsale = JsonConvert.DeserializeObject<List<PointOfSaleModel>>(await Client.GetStringAsync(url));
            }

            return pointofsale;
        }

        /// <summary>
        /// Returns the service's Response unchanged; a failed status throws from GetStringAsync
        /// instead of producing a Response.
        /// </summary>
        public async Task<Response> PrintPerson(string Identification, string EventId)
        {
            Response person = new Response();
           
            String url = string.Format("{0}PrintPerson?Identification={1}&EventId={2}",
                Constant.UrlGeneralService, Identification, EventId);

            using (var httpClient = new HttpClient())
            {
                person = JsonConvert.DeserializeObject<Response>(await httpClient.GetStringAsync(url));
            }

            return person;
        }

        public async Task<Response> AddPerson(string Identification, string Names, string Surnames, string Company, string EventId)
        {
            Response respond = new Response();

            // Names and company are escaped, so spaces, & or # in them reach the service as typed.
            String url = string.Format("{0}AddPerson?Identification={1}&Names={2}&Surnames={3}&Company={4}&EventId={5}",
                Constant.UrlGeneralService, Identification, WebUtility.UrlEncode(Names),
                WebUtility.UrlEncode(Surnames), WebUtility.UrlEncode(Company), EventId);

            using (var httpClient = new HttpClient())
            {
                respond = JsonConvert.DeserializeObject<Response>(await httpClient.GetStringAsync(url));
            }
            return respond;
        }

        /// <summary>
        /// The reply is reduced to its Code, so callers must decide success from Code rather than
        /// IsSuccess.
        /// </summary>
        public async Task<Response> AddPersonModel(string eventId, PersonModel model)
        {            
            try
            {
                StringContent content = new StringContent(JsonConvert.SerializeObject(model), System.Text.Encoding.UTF8, "application/json");
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(Constant.UrlGeneralService);
                string url = $"/api/AddPersonModel?EventId={eventId}";
                HttpResponseMessage response = await httpClient.PostAsync(url, content);
                if (!response.IsSuccessStatusCode)
                {
                    // IsSuccess is false here and Code is left at its default.
                    return new Response { IsSuccess = false, Message = "No se puedo agregar la persona" };
                }
                var result = await response.Content.ReadAsStringAsync();
                Response ResponseModel = JsonConvert.DeserializeObject<Response>(result);


                // IsSuccess is true whenever a reply was parsed, whatever its Code, and the
                // service's message is dropped; a null reply throws here and is reported by the
                // catch.
                return new Response { IsSuccess = true, Code = ResponseModel.Code };
            }
            catch (Exception ex)
            {                
                return new Response { IsSuccess = false, Message = ex.Message };
            }
            
        }
    }
}
