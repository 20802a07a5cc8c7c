/*
 * Checks connectivity in two stages and reports the outcome as a Response instead of throwing:
 * first whether the device has any network, then whether a remote host answers. IsSuccess is true
 * with Message "Ok" only when both stages pass.
 */
using Plugin.Connectivity;
using ObreLia.Models;
using System;
using System.Threading.Tasks;

namespace ObreLia.Helper
{
    public class CheckConnection
    {
        public async Task<Response> CheckConnectionStatus()
        {

            if (!CrossConnectivity.Current.IsConnected)
            {
                return new Response
                {
                    IsSuccess = false,
                    Message = "Please turn on your internet settings.",
                };
            }

            // Probes port 80 with a 5000 ms timeout.
            var IsReachable = await CrossConnectivity.Current.IsRemoteReachable("google.com", 80, 5000);
            if (!IsReachable)
            {
                return new Response
                {
                    IsSuccess = false,
                    Message = "Check you internet connection.",
                };
            }

            return new Response
            {
                IsSuccess = true,
                Message = "Ok",
            };
        }
    }
}
