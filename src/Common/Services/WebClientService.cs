/*
 * Transfers image files with WebClient and checks whether hosts or URLs respond, through one
 * instance created on first use. UploadImages and DownloadImages each work through their list one
 * item at a time on a task-pool thread, with a new WebClient per item. They return one result per
 * input, in input order, instead of throwing. DownloadImages first probes each URL with UrlValid's
 * HEAD request, so every file costs two requests.
 */
namespace WelnoVo.Common.Services
{
    using WelnoVo.Common.CustomParams;
    using WelnoVo.Common.ResultObjects;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;

    public class WebClientService
    {
        private static readonly Lazy<WebClientService> myLazy = new Lazy<WebClientService>(() => { return new WebClientService(); });

        public static WebClientService Instance
        {
            get
            {
                return myLazy.Value;
            }
        }

        /// <summary>
        /// Returns one string per path, prefixed SUCCESS:, SKIPPED: or ERROR:. Each is added in the
        /// finally block, so a failed upload still keeps positions aligned with theImagePaths.
        /// </summary>
        public async Task<List<string>> UploadImages(Uri theUri, List<string> theImagePaths)
        {
            return await Task.Factory.StartNew(() =>
            {
                List<string> output = new List<string>();

                foreach (string path in theImagePaths)
                {
                    string resultString = string.Empty;

                    using (WebClient wc = new WebClient())
                    {
                        try
                        {
                            // Case-sensitive substring test: "a.jpg.txt" is uploaded while "a.JPG"
                            // is skipped.
                            if (path.Contains(".jpg") || path.Contains(".png"))
                            {
                                var response = wc.UploadFile(theUri, path);
                                string responseString = Encoding.UTF8.GetString(response, 0, response.Length).Trim();

                                // The server's reply decides the outcome: a reply containing
                                // result:1 in any letter case counts as success, and any other
                                // reply is kept with a SKIPPED: prefix.
                                if (responseString.ToLower().Contains("result:1"))
                                {
                                    resultString = "SUCCESS:" + responseString;
                                }
                                else
                                {
                                    resultString = "SKIPPED:" + responseString;
                                }
                            }
                            else
                            {
                                resultString = "SKIPPED:" + path;
                            }
                        }
                        catch (Exception ex)
                        {
                            resultString = "ERROR:" + path + " did not upload.";
                            // Logs the inner exception's message, which is empty when there is no
                            // inner exception.
                            App.LogError(ex, "ERROR:'" + ex.InnerException?.Message + "'. Uri:" + theUri.AbsoluteUri + ". ImagePath:" + path);
                        }
                        finally
                        {
                            output.Add(resultString);
                        }
                    }
                }

                return output;
            });
        }

        /// <summary>
        /// Each FileParamsResult wraps its input, so callers can match results to requests.
        /// </summary>
        public async Task<List<FileParamsResult>> DownloadImages(List<FileParams> theFileParams)
        {
            return await Task.Factory.StartNew(() =>
            {
                List<FileParamsResult> output = new List<FileParamsResult>();

                foreach (var fileParams in theFileParams)
                {
                    var result = new FileParamsResult { FileParams = fileParams };

                    using (WebClient wc = new WebClient())
                    {
                        try
                        {
                            // A URL that does not answer with a 1xx to 3xx status is recorded as
                            // an error without a download attempt. The continue skips the Add
                            // below, so the entry is added only once.
                            if (!UrlValid(fileParams.Uri.AbsoluteUri))
                            {
                                result.ResultStatus = Enums.ResultStatus.ERROR;
                                result.Error = "Could not find: " + fileParams.Uri.AbsoluteUri;
                                output.Add(result);
                                continue;
                            }

                            // DownloadFile writes to FilePath, replacing any existing file.
                            wc.DownloadFile(fileParams.Uri, fileParams.FilePath);
                            result.ResultStatus = Enums.ResultStatus.SUCCESS;
                        }
                        catch (Exception ex)
                        {
                            // Also catches exceptions that UrlValid throws while creating its
                            // request, because that step runs outside UrlValid's own try.
                            result.ResultStatus = Enums.ResultStatus.ERROR;
                            result.Error = "ERROR:" + fileParams.FileName + " did not download.";
                            App.LogError(ex, "ERROR:'" + ex.InnerException?.Message + "'. Uri:" + fileParams.Uri.AbsoluteUri + ". ImagePath:" + fileParams.FilePath);
                        }

                        output.Add(result);
                    }
                }

                return output;
            });
        }

        /// <summary>
        /// Sends one ICMP echo. Ping.Send takes a host name or IP address, and any exception counts
        /// as unreachable.
        /// </summary>
        public bool PingUrl(string theUrl)
        {
            try
            {
                var pinger = new System.Net.NetworkInformation.Ping();
                var reply = pinger.Send(theUrl);
                // Compares the IPStatus name, so only Success returns true; timeouts and every
                // other status return false.
                return string.Equals(reply.Status.ToString(), "Success", StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool UrlValid(string theUrl)
        {
            // Created before the try, so a malformed URL string throws to the caller instead of
            // returning false.
            var request = WebRequest.Create(theUrl) as HttpWebRequest;
            request.Timeout = 30000;
            request.Method = "HEAD";

            try
            {
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    var statusCode = (int)response.StatusCode;

                    // HttpWebRequest follows redirects and throws for 4xx and 5xx responses, so
                    // those responses reach the catch and return false.
                    if (statusCode >= 100 && statusCode < 400)
                    {
                        return true;
                    }

                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
