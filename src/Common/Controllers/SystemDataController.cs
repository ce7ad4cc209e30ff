/*
 * Acts as one shared client that turns calls for users, activity types and their links to event
 * types, event types, client types, states, ethnicities, donation types and the system record into
 * HTTP requests against a REST back end. Nearly every method follows the same path: a per-model
 * helper on App turns the input into HTTP content, UriFormatter builds the address from a route
 * template, App.RESTfulService sends the request, and the same helper parses the reply into a list
 * or a single model. Batch add, update and delete all go out as POST with the models in the body,
 * and only the single-user delete uses HTTP DELETE with the ID in the path. The system-record
 * methods build their base address from an app setting, and CheckSystemExpired uses one of them to
 * set App.SystemEnabled and decide whether to warn the user.
 */
namespace WelnoVo.Common.Controllers
{
	using System.Threading.Tasks;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net.Http;
	using Model;
	using Utilities.Formatters;
	using System.Windows;
	using Service;

	public class SystemDataController
	{
		/// <summary>
		/// Lazy with a factory delegate and the default thread-safety mode builds the instance
		/// once, on the first read of Instance, even when several threads read it at the same time.
		/// </summary>
		private static Lazy<SystemDataController> myInstance = new Lazy<SystemDataController>(() => { return new SystemDataController(); });

		/// <summary>
		/// The class has no instance fields, so callers going through Instance share nothing but
		/// the App-level services each method uses.
		/// </summary>
		public static SystemDataController Instance { get { return myInstance.Value; } }

		//USERS
		public async Task<UserModel> AddUserAsync(UserModel theUserToAdd)
		{
			// Wraps the one user in a one-element list so the batch route is reused;
			// FirstOrDefault then gives the first user parsed from the reply, or null when that
			// collection is empty.
			var returnUser = await AddUsersAsync(new List<UserModel>() { theUserToAdd }).ConfigureAwait(false);

			return returnUser.FirstOrDefault();
		}
		public async Task<List<UserModel>> AddUsersAsync(IEnumerable<UserModel> theUsersToAdd)
		{
			var content = App.UserHTTPHelperService.GetHttpContent(theUsersToAdd);
			// The route template keeps its {0} placeholder for UriFormatter to fill; every entity
			// method passes the same second argument, while the system methods at the end pass a
			// base address built from settings.
			var userAddUri = UriFormatter.GetUriBuilder("{0}/users/put/", "");
			// The put route is reached with an HTTP POST, the same verb UpdateUsersAsync uses for
			// its post route, so only the path segment tells the two operations apart.
			var response = await App.RESTfulService.PostAsync(userAddUri, content).ConfigureAwait(false);
			// The returned list is parsed from the response, not copied from the input models, so
			// it holds whatever the server sent back.
			return App.UserHTTPHelperService.GetCollectionFrom(response);
		}
		public async Task<UserModel> UpdateUserAsync(UserModel theUserToUpdate)
		{
			var returnUser = await UpdateUsersAsync(new List<UserModel> { theUserToUpdate }).ConfigureAwait(false);

			return returnUser.FirstOrDefault();
		}
		public async Task<List<UserModel>> UpdateUsersAsync(IEnumerable<UserModel> theUsersToUpdate)
		{
			var content = App.UserHTTPHelperService.GetHttpContent(theUsersToUpdate);
			var userAddUri = UriFormatter.GetUriBuilder("{0}/users/post/", "");
			var response = await App.RESTfulService.PostAsync(userAddUri, content).ConfigureAwait(false);
			return App.UserHTTPHelperService.GetCollectionFrom(response);
		}
		public async Task<List<UserModel>> GetAllUsersAsync()
		{
			var uri = UriFormatter.GetUriBuilder("{0}/users/get/", "");

			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			return App.UserHTTPHelperService.GetCollectionFrom(response);
		}

		public async Task<UserModel> GetUserByUserIDAsync(int theUserID)
		{
			// The ID sits between two platform path separators; on Windows, where
			// DirectorySeparatorChar is a backslash, ID 42 yields {0}/userid/get/\42\ before
			// UriFormatter fills the placeholder.
			var uriString = string.Format("{0}{1}{2}{3}", "{0}/userid/get/",
				Path.DirectorySeparatorChar, theUserID, Path.DirectorySeparatorChar);
			var uri = UriFormatter.GetUriBuilder(uriString, "");
			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			// GetSingleItemFrom reads one user rather than a list, which is why this lookup, the
			// PIN lookup and DeleteUserAsync return UserModel directly.
			return App.UserHTTPHelperService.GetSingleItemFrom(response);
		}
		public async Task<UserModel> GetUserByPinAsync(string thePin)
		{
			// The PIN string is placed into the path the same way as the user ID above, between
			// two DirectorySeparatorChar characters, under the userpin route.
			var uriString = string.Format("{0}{1}{2}{3}", "{0}/userpin/get/",
				Path.DirectorySeparatorChar, thePin, Path.DirectorySeparatorChar);

			var uri = UriFormatter.GetUriBuilder(uriString, "");

			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);

			return App.UserHTTPHelperService.GetSingleItemFrom(response);
		}
		public async Task<List<UserModel>> DeleteUsersAsync(IEnumerable<UserModel> theUsersToDelete)
		{
			// Batch deletion sends the full user models in the body of a POST to the users delete
			// route, unlike DeleteUserAsync, which takes only an ID.
			var content = App.UserHTTPHelperService.GetHttpContent(theUsersToDelete);

			var uri = UriFormatter.GetUriBuilder("{0}/users/delete/", "");

			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.UserHTTPHelperService.GetCollectionFrom(response);
		}
		public async Task<UserModel> DeleteUserAsync(int theUserID)
		{
			// Builds the path like GetUserByUserIDAsync but under user/delete, singular, so it
			// reaches a different route from the batch users/delete above.
			var uriString = string.Format("{0}{1}{2}{3}", "{0}/user/delete/",
				Path.DirectorySeparatorChar, theUserID, Path.DirectorySeparatorChar);
			var uri = UriFormatter.GetUriBuilder(uriString, "");
			// This is the only method in the class that calls DeleteAsync.
			var response = await App.RESTfulService.DeleteAsync(uri).ConfigureAwait(false);
			return App.UserHTTPHelperService.GetSingleItemFrom(response);
		}

		/// <summary>
		/// Links between activity types and event types use their own helper,
		/// ActivityTypeEventTypeHttpHelperService, both to build the request and to parse the
		/// reply, and follow the same put, post, get and delete route pattern as the entity lists.
		/// </summary>
		public async Task<List<ActivityTypeEventTypeRelModel>> AddActivityTypeEventTypeRels(List<ActivityTypeEventTypeRelModel> theActivityTypes)
		{
			var content = App.ActivityTypeEventTypeHttpHelperService.GetHttpContent(theActivityTypes);

			var uri = UriFormatter.GetUriBuilder("{0}/activityTypeEventTypeRels/put/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.ActivityTypeEventTypeHttpHelperService.GetCollectionFrom(response);
		}
		public async Task<List<ActivityTypeEventTypeRelModel>> UpdateActivityTypeEventTypeRels(List<ActivityTypeEventTypeRelModel> theActivityTypes)
		{
			var content = App.ActivityTypeEventTypeHttpHelperService.GetHttpContent(theActivityTypes);
			var uri = UriFormatter.GetUriBuilder("{0}/activityTypeEventTypeRels/post/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.ActivityTypeEventTypeHttpHelperService.GetCollectionFrom(response);
		}
		public async Task<List<ActivityTypeEventTypeRelModel>> GetAllActivityTypeEventTypeRelsAsync()
		{
			var uri = UriFormatter.GetUriBuilder("{0}/activityTypeEventTypeRels/get/", "");
			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			return App.ActivityTypeEventTypeHttpHelperService.GetCollectionFrom(response);
		}

		//ACTIVITY TYPES
		public async Task<List<ActivityTypeModel>> GetAllActivityTypesAsync()
		{
			var uri = UriFormatter.GetUriBuilder("{0}/activitytypes/get/", "");

			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			return App.ActivityTypeHttpHelperService.GetCollectionFrom(response);
		}

        public async Task<List<ActivityTypeModel>> GetActivityTypesInUse()
        {
			// The client does no filtering itself; it only calls a separate inUse route and parses
			// the result with the same helper as the full list.
			var uri = UriFormatter.GetUriBuilder("{0}/activityTypes/inUse/get/", "");
			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			return App.ActivityTypeHttpHelperService.GetCollectionFrom(response);
		}

		public async Task<List<ActivityTypeModel>> AddActivityTypes(List<ActivityTypeModel> theActivityTypes)
		{
			var content = App.ActivityTypeHttpHelperService.GetHttpContent(theActivityTypes);

			var uri = UriFormatter.GetUriBuilder("{0}/activityTypes/put/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.ActivityTypeHttpHelperService.GetCollectionFrom(response);
		}
		public async Task<List<ActivityTypeModel>> UpdateActivityTypes(List<ActivityTypeModel> theActivityTypes)
		{
			var content = App.ActivityTypeHttpHelperService.GetHttpContent(theActivityTypes);

			var uri = UriFormatter.GetUriBuilder("{0}/activityTypes/post/", "");

			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.ActivityTypeHttpHelperService.GetCollectionFrom(response);
		}
		public async Task<List<ActivityTypeModel>> DeleteActivityTypesAsync(List<ActivityTypeModel> theActivityTypes)
		{
			var content = App.ActivityTypeHttpHelperService.GetHttpContent(theActivityTypes);
			var uri = UriFormatter.GetUriBuilder("{0}/activityTypes/delete/", "");

			// Like the other batch deletes, this is a POST that carries the models to remove.
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.ActivityTypeHttpHelperService.GetCollectionFrom(response);
		}
		/// <summary>
		/// Sits among the activity type methods but uses the relation helper and route, matching
		/// AddActivityTypeEventTypeRels.
		/// </summary>
		public async Task<List<ActivityTypeEventTypeRelModel>> DeleteActivityTypeEventTypeRelsAsync(List<ActivityTypeEventTypeRelModel> theActivityTypes)
		{
			var content = App.ActivityTypeEventTypeHttpHelperService.GetHttpContent(theActivityTypes);
			var uri = UriFormatter.GetUriBuilder("{0}/activityTypeEventTypeRels/delete/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.ActivityTypeEventTypeHttpHelperService.GetCollectionFrom(response);
		}

		//EVENT TYPES
		public async Task<List<EventTypeModel>> GetAllEventTypesAsync()
		{
			// Event types and client types are read-only here: each has only a fetch of the full
			// list.
			var uri = UriFormatter.GetUriBuilder("{0}/eventtypes/get/", "");

			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			return App.EventTypeHttpHelperService.GetCollectionFrom(response);
		}

		//CLIENT TYPES
		public async Task<List<ClientTypeModel>> GetAllClientTypesAsync()
		{
			var uri = UriFormatter.GetUriBuilder("{0}/clienttypes/get/", "");
			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			return App.ClientTypeHttpHelperService.GetCollectionFrom(response);
		}


		//STATES
		public async Task<List<StateModel>> GetAllStatesAsync()
		{
			var uri = UriFormatter.GetUriBuilder("{0}/states/get/", "");
			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			return App.StatesHttpHelperService.GetCollectionFrom(response);
		}
		public async Task<List<StateModel>> GetStatesInUseAsync()
		{
			// States and ethnicities each offer a full-list read, an inUse read and batch put,
			// post and delete calls through their own helper on App.
			var uri = UriFormatter.GetUriBuilder("{0}/states/inUse/get/", "");
			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			return App.StatesHttpHelperService.GetCollectionFrom(response);
		}
		public async Task<List<StateModel>> AddStatesAsync(List<StateModel> theStates)
		{
			var content = App.StatesHttpHelperService.GetHttpContent(theStates);
			var uri = UriFormatter.GetUriBuilder("{0}/states/put/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.StatesHttpHelperService.GetCollectionFrom(response);
		}
		public async Task<List<StateModel>> UpdateStatesAsync(List<StateModel> theStates)
		{
			var content = App.StatesHttpHelperService.GetHttpContent(theStates);
			var uri = UriFormatter.GetUriBuilder("{0}/states/post/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.StatesHttpHelperService.GetCollectionFrom(response);
		}
		public async Task<List<StateModel>> DeleteStatesAsync(List<StateModel> theStates)
		{
			var content = App.StatesHttpHelperService.GetHttpContent(theStates);
			var uri = UriFormatter.GetUriBuilder("{0}/states/delete/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.StatesHttpHelperService.GetCollectionFrom(response);
		}


		//ETHNICITY
		public async Task<List<EthnicityModel>> GetEthnicitiesAsync()
		{
			var uri = UriFormatter.GetUriBuilder("{0}/ethnicities/get/", "");
			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			return App.EthnicityHTTPHelperService.GetCollectionFrom(response);
		}


		//ETHNICITIES
		public async Task<List<EthnicityModel>> GetEthnicitiesInUseAsync()
		{
			var uri = UriFormatter.GetUriBuilder("{0}/ethnicities/inUse/get/", "");
			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			return App.EthnicityHTTPHelperService.GetCollectionFrom(response);
		}
		public async Task<List<EthnicityModel>> AddEthnicitiesAsync(List<EthnicityModel> theEthnicities)
		{
			var content = App.EthnicityHTTPHelperService.GetHttpContent(theEthnicities);
			var uri = UriFormatter.GetUriBuilder("{0}/ethnicities/put/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.EthnicityHTTPHelperService.GetCollectionFrom(response);
		}
		public async Task<List<EthnicityModel>> UpdateEthnicitiesAsync(List<EthnicityModel> theEthnicities)
		{
			var content = App.EthnicityHTTPHelperService.GetHttpContent(theEthnicities);
			var uri = UriFormatter.GetUriBuilder("{0}/ethnicities/post/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.EthnicityHTTPHelperService.GetCollectionFrom(response);
		}
		public async Task<List<EthnicityModel>> DeleteEthnicitiesAsync(List<EthnicityModel> theEthnicities)
		{
			var content = App.EthnicityHTTPHelperService.GetHttpContent(theEthnicities);
			var uri = UriFormatter.GetUriBuilder("{0}/ethnicities/delete/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.EthnicityHTTPHelperService.GetCollectionFrom(response);
		}


		//DONATION TYPES
		public async Task<List<DonationTypeModel>> GetAllDonationTypesAsync()
		{
			// Donation types have no inUse read; their four methods cover the full list plus batch
			// add, update and delete.
			var uri = UriFormatter.GetUriBuilder("{0}/donationTypes/get/", "");
			var response = await App.RESTfulService.GetAsync(uri).ConfigureAwait(false);
			return App.DonationTypeHTTPHelperService.GetCollectionFrom(response);
		}
		public async Task<List<DonationTypeModel>> AddDonationTypesAsync(List<DonationTypeModel> theDonationTypes)
		{
			var content = App.DonationTypeHTTPHelperService.GetHttpContent(theDonationTypes);
			var uri = UriFormatter.GetUriBuilder("{0}/donationTypes/put/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.DonationTypeHTTPHelperService.GetCollectionFrom(response);
		}
		public async Task<List<DonationTypeModel>> UpdateDonationTypesAsync(List<DonationTypeModel> theDonationTypes)
		{
			var content = App.DonationTypeHTTPHelperService.GetHttpContent(theDonationTypes);
			var uri = UriFormatter.GetUriBuilder("{0}/donationTypes/post/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.DonationTypeHTTPHelperService.GetCollectionFrom(response);
		}
		public async Task<List<DonationTypeModel>> DeleteDonationTypesAsync(List<DonationTypeModel> theDonationTypes)
		{
			var content = App.DonationTypeHTTPHelperService.GetHttpContent(theDonationTypes);
			var uri = UriFormatter.GetUriBuilder("{0}/donationTypes/delete/", "");
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.DonationTypeHTTPHelperService.GetCollectionFrom(response);
		}

		//SYSTEM CONTROLLER METHODS
		public async Task<bool> CheckSystemExpired()
		{
			// Only SystemID, taken from App.AppConfig.SystemID, is set on the request model;
			// Enabled and ExpirationDate are read from the reply.
			var systemModel = await GetSystemModelAsync(new SystemModel() { SystemID = App.AppConfig.SystemID }).ConfigureAwait(false);

			// A null reply is treated as lost contact: the system is disabled and only an audit
			// entry is written, with no message box, and true is returned just as for an expired
			// license.
			if (systemModel == null)
			{
				App.SystemEnabled = false;
				App.AddAuditEntry("Connectivity Issues", "Unable to contact WelnoVo cloud servers. Please try again.\n\nIf the problem persists, contact tech support.");
				return true;

			}
			else
			{
				if (systemModel.Enabled)
				{
					// The license stays valid only when the record is enabled and either has no
					// expiration date, marked by DateTime.MinValue, or expires after the local
					// current time; an enabled record expiring tomorrow returns false, while one
					// that expired yesterday falls through.
					if (systemModel.ExpirationDate.Equals(DateTime.MinValue) || DateTime.Now < systemModel.ExpirationDate)
					{
						App.SystemEnabled = true;
						return false;
					}
				}

				// Reached for a disabled record or one whose ExpirationDate is at or before
				// DateTime.Now, since the strict less-than above counts an expiry equal to the
				// current instant as expired.
				App.SystemEnabled = false;

				var message = "It appears this product's license may have expired.\n\nPlease obtain a renewed license key and re-register the software to continue enjoying its many benefits.";

				// The same message text goes to the message box and then to the audit entry, so
				// the audit log records what the user was shown.
				App.ShowMessageBox("License Expired", message, MessageBoxImage.Asterisk, MessageBoxButton.OK);

				var title = "License Expired";
				App.AddAuditEntry(title, message);
				// True means the system cannot be used, so callers read the result as expired or
				// unreachable, not as success.
				return true;
			}
		}

		public async Task<SystemModel> RegisterSystem(SystemModel theSystemModel)
		{
			var content = App.SystemHTTPHelperService.GetHttpContent(new List<SystemModel> { theSystemModel });
			// The DATABASE_SERVER_ADDRESS setting is used as a format string with
			// App.BaseServerConnectionString in its {0} slot, and the result becomes the base for
			// UriFormatter, so registration and the system calls are addressed from this setting.
			string baseUri = string.Format(XMLService.Instance.GetAppSettings("DATABASE_SERVER_ADDRESS"), App.BaseServerConnectionString);
			var uri = UriFormatter.GetUriBuilder("{0}/registration/post/", baseUri);
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.SystemHTTPHelperService.GetSingleItemFrom(response);
		}

		public async Task<SystemModel> GetSystemModelAsync(SystemModel theSystemModel)
		{
			// Although this reads the system record, it is sent as a POST so the model, and with
			// it the SystemID, travels in the body.
			var content = App.SystemHTTPHelperService.GetHttpContent(new List<SystemModel> { theSystemModel });
			string baseUri = string.Format(XMLService.Instance.GetAppSettings("DATABASE_SERVER_ADDRESS"), App.BaseServerConnectionString);
			var uri = UriFormatter.GetUriBuilder("{0}/system/get/", baseUri);
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.SystemHTTPHelperService.GetSingleItemFrom(response);
		}
		public async Task<SystemModel> UpdateSystemModelAsync(SystemModel theSystemModel)
		{
			var content = App.SystemHTTPHelperService.GetHttpContent(new List<SystemModel> { theSystemModel });
			string baseUri = string.Format(XMLService.Instance.GetAppSettings("DATABASE_SERVER_ADDRESS"), App.BaseServerConnectionString);
			// The base address is built exactly as in RegisterSystem and GetSystemModelAsync, so
			// all three depend on the same app setting.
			var uri = UriFormatter.GetUriBuilder("{0}/system/update/", baseUri);
			var response = await App.RESTfulService.PostAsync(uri, content).ConfigureAwait(false);
			return App.SystemHTTPHelperService.GetSingleItemFrom(response);
		}
	}
}
