/*
 * Looks up, assigns and removes a person's products within an event by sending GET requests to the
 * general service and deserializing its JSON replies. Each call builds the full URL from
 * UrlGeneralService and its arguments and uses its own short-lived HttpClient.
 */
using Newtonsoft.Json;
using ObreLia.Helper;
using ObreLia.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ObreLia.Service
{
    /// <summary>
    /// Wraps the product endpoints; GetStringAsync throws on a non-success status, which the two
    /// list calls pass on and the add and delete calls turn into code 2.
    /// </summary>
    public class ProductServices
    {
        /// <summary>
        /// Fetches the products matching the given product and person ids for the event; all three
        /// values go into the query unescaped.
        /// </summary>
        public async Task<List<ProductsModel>> GetProduct(String ProductId, String PersonId, String EventId)
        {
            List<ProductsModel> products = new List<ProductsModel>();
            String url = string.Format("{0}GetProduct?ProductId={1}&PersonId={2}&EventId={3}",
                Constant.UrlGeneralService, ProductId, PersonId, EventId);
            using (var Client = new HttpClient())
            {                                 
                products = JsonConvert.DeserializeObject<List<ProductsModel>>(await Client.GetStringAsync(url));               
            }
            return products;            
        }

        /// <summary>
        /// Lists the products already linked to a person in the event; a null body gives null
        /// instead of the empty list created below.
        /// </summary>
        public async Task<List<ProductsModel>> GetProductPersonByPersonId(String PersonId, String EventId)
        {
            List<ProductsModel> results = new List<ProductsModel>();
            //declaramos la url a utlizar
            String url = string.Format("{0}GetProductPersonByPersonId?PersonId={1}&EventId={2}",
                Constant.UrlGeneralService, PersonId, EventId);
            using (var Client = new HttpClient())
            {
                results = JsonConvert.DeserializeObject<List<ProductsModel>>(await Client.GetStringAsync(url));
            }
            return results;
        }

        /// <summary>
        /// Links a product to a person. The service's Response is returned as sent, and code 2 with
        /// the exception message stands for any transport, status or JSON failure.
        /// </summary>
        public async Task<Response> AddProductPerson(string ProductId, string PersonId, string EventId)
        {
            Response products = new Response();
            //declaramos la url a utlizar
            String url = string.Format("{0}AddProductPerson?ProductId={1}&PersonId={2}&EventId={3}",
                Constant.UrlGeneralService, ProductId, PersonId, EventId);
            try
            {
                using (var httpClient = new HttpClient())
                {
                    products = JsonConvert.DeserializeObject<Response>(await httpClient.GetStringAsync(url));
                }
            }
            catch (Exception ex)
            {
                // Code 2 matches the failure code that the login call uses for a bad status.
                return new Response { Code = 2, Message = ex.Message };
            }
            return products;
        }

        /// <summary>
        /// Removes a product-person link by the link's own id rather than by product and person,
        /// and reports failures the same way as AddProductPerson.
        /// </summary>
        public async Task<Response> DeleteProductPerson(string ProductPersonId, string EventId)
        {
            Response result = new Response();
            //declaramos la url a utlizar
            String url = string.Format("{0}DeleteProductPerson?ProductPersonId={1}&EventId={2}",
                Constant.UrlGeneralService, ProductPersonId, EventId);
            try
            {
                using (var httpClient = new HttpClient())
                {
                    result = JsonConvert.DeserializeObject<Response>(await httpClient.GetStringAsync(url));
                }
            }
            catch (Exception ex)
            {
                return new Response { Code = 2, Message = ex.Message };
            }
            return result;
        }
    }
}
