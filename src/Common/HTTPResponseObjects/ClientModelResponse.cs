/*
 * Carries extended client models with an HTTP status code and error message.
 */
using System.Collections.Generic;
using System.Net;
using WelnoVo.Common.Interfaces;
using WelnoVo.Model;

namespace WelnoVo.Common.HTTPResponseObjects
{
    public class ClientModelResponse : IClientModelResponse
    {
        public ClientModelResponse()
        {
            // Starts empty, so callers can add or enumerate without a null check.
            Clients = new List<ClientModelExtended>();
        }

        public List<ClientModelExtended> Clients { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
