/*
 * Wraps the donor and donation routes of a REST service as async methods that return models. Each
 * call follows the same path. A helper on App serializes the input into HttpContent, and
 * App.RESTfulService sends a GET or POST to a route that UriFormatter.GetUriBuilder builds from a
 * "{0}/donors/..." template. A matching helper then turns the HttpResponseMessage back into a list
 * or a single model. Single-item methods wrap their argument in a one-element list and reuse the
 * batch method. The class keeps no state beyond the shared lazy instance; the services it uses all
 * live on App.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using WelnoVo.Model;
using WelnoVo.Common.Interfaces.Models;
using WelnoVo.Common.Utilities.Formatters;

#endregion

namespace WelnoVo.Common.Controllers {
    public class DonorController {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance once, on the first read of
        /// Instance, even when several threads read it at the same time.
        /// </summary>
        private static Lazy<DonorController> myInstance = new Lazy<DonorController>(() => new DonorController());

        public static DonorController Instance {
            get { return myInstance.Value; }
        }

        /// <summary>
        /// The constructor is public, so code can create instances besides the shared one; none
        /// holds state, so they all behave the same.
        /// </summary>
        public DonorController() {
        }

        /// <summary>
        /// Sends a one-element batch; FirstOrDefault yields null when the helper returns an empty
        /// list, so the result can be null.
        /// </summary>
        public async Task<DonorModel> AddDonorAsync(DonorModel theDonorToAdd)
            => (await AddDonorsAsync(new List<DonorModel>() { theDonorToAdd }).ConfigureAwait(false)).FirstOrDefault();

        public async Task<List<DonorModel>> AddDonorsAsync(IEnumerable<DonorModel> theDonorsToAdd) {
            HttpContent myContent = App.DonorHTTPHelperService.GetHttpContent(theDonorsToAdd);
            // Creation and update both go by POST, and the last route segment picks the operation:
            // put here, post in UpdateDonorsAsync.
            HttpResponseMessage myResponse = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/donors/put/"), myContent).ConfigureAwait(false);

            return App.DonorHTTPHelperService.GetCollectionFrom(myResponse);
        }

        public async Task<DonorModel> UpdateDonorAsync(DonorModel theDonorToUpdate)
           => (await UpdateDonorsAsync(new List<DonorModel>() { theDonorToUpdate }).ConfigureAwait(false)).FirstOrDefault();
            
        public async Task<List<DonorModel>> UpdateDonorsAsync(IEnumerable<DonorModel> theDonorsToUpdate) {
            HttpContent myContent = App.DonorHTTPHelperService.GetHttpContent(theDonorsToUpdate);
            HttpResponseMessage myResponse = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/donors/post/"), myContent).ConfigureAwait(false);

            return App.DonorHTTPHelperService.GetCollectionFrom(myResponse);
        }

        public async Task<List<DonorModel>> GetAllDonorsAsync() {
            HttpResponseMessage myResponse = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder("{0}/donors/get/")).ConfigureAwait(false);

            return App.DonorHTTPHelperService.GetCollectionFrom(myResponse);
        }
        public async Task<DonorModel> GetDonorByDonorIDAsync(int theDonorID) {
            // The id is joined into the route. For ID 42 this gives "{0}/donors/donorID/get/42"
            // followed by Path.DirectorySeparatorChar, and the {0} placeholder is still in place
            // when the string is passed to GetUriBuilder.
            string myEndpoint = "{0}/donors/donorID/get/" + theDonorID + System.IO.Path.DirectorySeparatorChar;

            HttpResponseMessage myResponse = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(myEndpoint)).ConfigureAwait(false);

            // This is the one reader here that parses a single model, using GetSingleItemFrom
            // instead of GetCollectionFrom.
            return App.DonorHTTPHelperService.GetSingleItemFrom(myResponse);
        }

        public async Task<List<DonorModel>> DeleteDonorsAsync(IEnumerable<DonorModel> theDonorsToDelete) {
            HttpContent myContent = App.DonorHTTPHelperService.GetHttpContent(theDonorsToDelete);
            // Deletion sends the full models in the POST body, serialized like those for add and
            // update, rather than just their ids.
            HttpResponseMessage myResponse = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/donors/delete/"), myContent).ConfigureAwait(false);

            return App.DonorHTTPHelperService.GetCollectionFrom(myResponse);
        }

       

        /// <summary>
        /// Same single-item pattern as AddDonorAsync, but the donation helper serializes the
        /// request and parses the reply.
        /// </summary>
        public async Task<DonationModel> AddDonationAsync(DonationModel theDonorToAdd)
            => (await AddDonationsAsync(new List<DonationModel>() { theDonorToAdd }).ConfigureAwait(false)).FirstOrDefault();

        public async Task<List<DonationModel>> AddDonationsAsync(IEnumerable<DonationModel> theDonorsToAdd) {
            HttpContent myContent = App.DonationHTTPHelperService.GetHttpContent(theDonorsToAdd);
            HttpResponseMessage myResponse = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/donors/donations/put/"), myContent).ConfigureAwait(false);

            return App.DonationHTTPHelperService.GetCollectionFrom(myResponse);
        }

        public async Task<DonationModel> UpdateDonationAsync(DonationModel theDonationToUpdate)
           => (await UpdateDonationsAsync(new List<DonationModel>() { theDonationToUpdate }).ConfigureAwait(false)).FirstOrDefault();
            
        public async Task<List<DonationModel>> UpdateDonationsAsync(IEnumerable<DonationModel> theDonationsToUpdate) {
            HttpContent myContent = App.DonationHTTPHelperService.GetHttpContent(theDonationsToUpdate);
            HttpResponseMessage myResponse = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/donors/donations/post/"), myContent).ConfigureAwait(false);

            return App.DonationHTTPHelperService.GetCollectionFrom(myResponse);
        }

        
        public async Task<List<DonationModel>> GetAllDonationsAsync() {
            HttpResponseMessage myResponse = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder("{0}/donors/donations/get/")).ConfigureAwait(false);

            return App.DonationHTTPHelperService.GetCollectionFrom(myResponse);
        }

        public async Task<List<DonationModel>> GetDonationsAsync(int theDonorID) {
            // Looks up by donor id, so the reply is parsed as a list holding that donor's
            // donations.
            string myEndpoint = "{0}/donors/donations/donorID/get/" + theDonorID + System.IO.Path.DirectorySeparatorChar;

            HttpResponseMessage myResponse = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(myEndpoint)).ConfigureAwait(false);

            return App.DonationHTTPHelperService.GetCollectionFrom(myResponse);
        }

        /// <summary>
        /// Takes a donation id, yet it returns the parsed collection, because the reply is read
        /// with GetCollectionFrom.
        /// </summary>
        public async Task<List<DonationModel>> GetDonationAsync(int theDonationID) {
            string myEndpoint = "{0}/donors/donation/donationID/get/" + theDonationID + System.IO.Path.DirectorySeparatorChar;

            HttpResponseMessage myResponse = await App.RESTfulService.GetAsync(UriFormatter.GetUriBuilder(myEndpoint)).ConfigureAwait(false);
            
            return App.DonationHTTPHelperService.GetCollectionFrom(myResponse);
        }
        public async Task<List<DonationModel>> DeleteDonationsAsync(IEnumerable<DonationModel> theDonationsToDelete) {
            HttpContent myContent = App.DonationHTTPHelperService.GetHttpContent(theDonationsToDelete);
            HttpResponseMessage myResponse = await App.RESTfulService.PostAsync(UriFormatter.GetUriBuilder("{0}/donors/donations/delete/"), myContent).ConfigureAwait(false);

            return App.DonationHTTPHelperService.GetCollectionFrom(myResponse);
        }

        

        /// <summary>
        /// Posts the date range as the request body through the general HTTPHelperService, because
        /// this route takes a range rather than models. The DonorDonation helper parses the reply.
        /// </summary>
        public async Task<List<DonorDonationModel>> GetDonorDonationsAsync(IDateRangeModel theDateRange) {
            HttpContent myContent = App.HTTPHelperService.GetHttpContent(theDateRange);

            var uriBuilder = UriFormatter.GetUriBuilder("{0}/donors/donorsDonations/byDateRange/get/");

            HttpResponseMessage myResponse = await App.RESTfulService.PostAsync(uriBuilder, myContent).ConfigureAwait(false);

            return App.DonorDonationHTTPHelperService.GetCollectionFrom(myResponse);
        }
    }
}
