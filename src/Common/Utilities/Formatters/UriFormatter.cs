/*
 * Builds server URIs in two format passes: the connection string, or App.DatabaseServerAddress
 * when it is empty, takes App.BuildMode as {0}, and that result fills {0} in the URI template.
 */
using System;

namespace WelnoVo.Common.Utilities.Formatters
{
    public static class UriFormatter
    {
        public static UriBuilder GetUriBuilder(string theUri, string theConnectionString = "") => new UriBuilder(GetUriFormatted(theUri, theConnectionString));

        public static string GetUriFormatted(string theString, string theConnectionString = "")
        {
            var serverConnection = string.Format(string.IsNullOrEmpty(theConnectionString) ? App.DatabaseServerAddress : theConnectionString, App.BuildMode);
            return string.Format(theString, serverConnection);
        }
    }
}
