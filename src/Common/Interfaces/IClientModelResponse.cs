/*
 * Bundles the outcome of a client request: a list of ClientModelExtended records, the HTTP status
 * code and an error message string.
 */
using WelnoVo.Common.ResultObjects;
using WelnoVo.Model;
using System.Collections.Generic;
using System.Net;

namespace WelnoVo.Common.Interfaces
{
    public interface IClientModelResponse
    {
        #region Clients
        List<ClientModelExtended> Clients { get; set; }
        #endregion

        #region StatusCode
        HttpStatusCode StatusCode { get; set; }
        #endregion

        #region ErrorMessage
        string ErrorMessage { get; set; }
        #endregion
    }
}
