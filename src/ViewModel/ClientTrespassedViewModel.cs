using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
	/// <summary>
	/// The client trespassed view model.
	/// </summary>
	public class ClientTrespassedViewModel : BaseViewModel
	{
		//	~~~~~ [ Fields] ~~~~~	\\

		private ClientModelExtended myClient;
		private TrespassedClientRelModel myOriginalTrespassedClientRel;
		private TrespassedClientRelModel myTrespassedClientRel;
		private bool myIsClientEditable;
		private List<string> myClients;
		private string mySelectedClient;
		private int mySelectedClientIndex;
		private string myTrespassStartDisplayDate;
		private string myTrespassEndDisplayDate;
		private string myReorientatioDisplayDate;
		private List<string> myPresetDateRangeItems;
		private string mySelectedPresetDateRangeItem;

		private ICommand myCmdStartDateSetToToday;
		private ICommand myCmdReorientationDateSetToToday;


		//	~~~~~ [ Properties ] ~~~~~	\\

		#region Properties

		/// <summary>
		/// Gets a value indicating whether this view has changes.
		/// </summary>
		/// <value><c>true</c> if this instance has changes; otherwise, <c>false</c>.</value>
		public override bool HasChanges => !TrespassedClientRel.NonHashEquals(myOriginalTrespassedClientRel);

		/// <summary>
		/// Gets or sets the trespassed data.
		/// </summary>
		/// <value>The trespassed data.</value>
		public TrespassedClientRelModel TrespassedClientRel
		{
			get { return myTrespassedClientRel; }
			set
			{
				myTrespassedClientRel = value;
				OnPropertyChanged(nameof(TrespassedClientRel));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ClientTrespassedViewModel" /> is new.
		/// </summary>
		/// <value><c>true</c> if this <see cref="ClientTrespassedViewModel" /> is new; otherwise, <c>false</c>.</value>
		public bool IsNew
		{
			get { return myIsClientEditable; }
			set
			{
				myIsClientEditable = value;
				OnPropertyChanged("IsClientEditable");
			}
		}

		/// <summary>
		/// Gets or sets the clients.
		/// </summary>
		/// <value>The clients.</value>
		public List<string> Clients
		{
			get { return myClients; }
			set
			{
				myClients = value;
				OnPropertyChanged(nameof(Clients));
			}
		}

		/// <summary>
		/// Gets or sets the selected client.
		/// </summary>
		/// <value>The selected client.</value>
		public string SelectedClient
		{
			get { return mySelectedClient; }
			set
			{
				mySelectedClient = value;
				OnPropertyChanged(nameof(SelectedClient));
			}
		}

		/// <summary>
		/// Gets or sets the index of the selected client.
		/// </summary>
		/// <value>The index of the selected client.</value>
		public int SelectedClientIndex
		{
			get { return mySelectedClientIndex; }
			set
			{
				mySelectedClientIndex = value;
				OnPropertyChanged(nameof(SelectedClientIndex));
			}
		}

		/// <summary>
		/// Gets or sets the trespass start display date.
		/// </summary>
		/// <value>The trespass start display date.</value>
		public string TrespassStartDisplayDate
		{
			get { return myTrespassStartDisplayDate; }
			set
			{
				myTrespassStartDisplayDate = value;
				OnPropertyChanged(nameof(TrespassStartDisplayDate));
			}
		}

		/// <summary>
		/// Gets or sets the trespass end display date.
		/// </summary>
		/// <value>The trespass end display date.</value>
		public string TrespassEndDisplayDate
		{
			get { return myTrespassEndDisplayDate; }
			set
			{
				myTrespassEndDisplayDate = value;
				OnPropertyChanged(nameof(TrespassEndDisplayDate));
			}
		}

		/// <summary>
		/// Gets or sets the reorientatio display date.
		/// </summary>
		/// <value>The reorientatio display date.</value>
		public string ReorientatioDisplayDate
		{
			get { return myReorientatioDisplayDate; }
			set
			{
				myReorientatioDisplayDate = value;
				OnPropertyChanged(nameof(ReorientatioDisplayDate));
			}
		}

		/// <summary>
		/// Gets or sets the preset date range items.
		/// </summary>
		/// <value>The preset date range items.</value>
		public List<string> PresetDateRangeItems
		{
			get { return myPresetDateRangeItems; }
			set
			{
				myPresetDateRangeItems = value;
				OnPropertyChanged(nameof(PresetDateRangeItems));
			}
		}

		/// <summary>
		/// Gets or sets the selected preset date range item.
		/// </summary>
		/// <value>The selected preset date range item.</value>
		public string SelectedPresetDateRangeItem
		{
			get { return mySelectedPresetDateRangeItem; }
			set
			{
				mySelectedPresetDateRangeItem = value;
				OnPropertyChanged(nameof(SelectedPresetDateRangeItem));
				ProcessSelectedPresetDateRangeItem();
			}
		}

		/// <summary>
		/// Gets or sets the result.
		/// </summary>
		/// <value>The result.</value>
		public ITrespassedClientResult Result { get; set; }

		/// <summary>
		/// Gets the command to set current date .
		/// </summary>
		/// <value>The CMD start date set to today.</value>
		public ICommand CmdStartDateSetToToday
		{
			get
			{
				return myCmdStartDateSetToToday ?? (myCmdStartDateSetToToday = new Updater<object>(x =>
				{
					ProcessCommandStartDateSetToToday();
				}));
			}
			set { myCmdStartDateSetToToday = value; }
		}

		/// <summary>
		/// Gets the command to set current date .
		/// </summary>
		/// <value>The CMD reorientation date set to today.</value>
		public ICommand CmdReorientationDateSetToToday
		{
			get
			{
				return myCmdReorientationDateSetToToday ?? (myCmdReorientationDateSetToToday = new Updater<object>(x =>
				{
					ProcessCommandReorientationDateSetToToday();
				}));
			}
			set { myCmdReorientationDateSetToToday = value; }
		}
		#endregion Properties


		//	~~~~~ [ Constructors ] ~~~~~	\\

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ClientTrespassedViewModel"/> class.
		/// </summary>
		/// <param name="theWindow">The window.</param>
		/// <param name="theTitle">The title.</param>
		/// <param name="theClient">The client.</param>
		/// <param name="theTrespassedClientRel">The trespassed data.</param>
		public ClientTrespassedViewModel(Window theWindow, string theTitle, ClientModelExtended theClient, TrespassedClientRelModel theTrespassedClientRel) : base(theWindow, theTitle)
		{
			myClient = new ClientModelExtended(theClient);
			myOriginalTrespassedClientRel = new TrespassedClientRelModel(theTrespassedClientRel);
			TrespassedClientRel = new TrespassedClientRelModel(theTrespassedClientRel);
			IsNew = TrespassedClientRel.TrespassedClientRelID <= 0;
			Init();
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		private void Init()
		{
			try
			{
				StartStopWaitSpinner(true);
				Result = CommonFactory.Instance.CreateTrespassedClientResult();
				Result.TrespassedClientRel = TrespassedClientRel;
				Result.Status = ResultStatus.NO_CHANGE;
				LoadDateRangePresets();
				SetDateTimeDefaultValues();
				LoadClients();
			}
			catch (Exception e)
			{
				App.LogError(e, e.Message, false);
			}
			finally
			{
				StartStopWaitSpinner(false);
			}
		}
		#endregion Constructors


		//	~~~~~ [ Methods ] ~~~~~	\\

		#region Methods

		/// <summary>
		/// Loads the date range presets.
		/// </summary>
		private void LoadDateRangePresets()
		{
			PresetDateRangeItems = new List<string>
			{
				"Select...",
				"Today",
				"1 Week",
				"1 Month",
				"6 Months",
				"1 year"
			};
		}

		/// <summary>
		/// Sets the date time default values.
		/// </summary>
		private void SetDateTimeDefaultValues()
		{
			//  These defaults only apply to new trespass records...
			if (TrespassedClientRel.TrespassedClientRelID > 0)
			{
				SelectedPresetDateRangeItem = "Select...";
			}
			else
			{
				TrespassedClientRel.TrespassedStartDate = DateTime.Now;
				TrespassedClientRel.ReOrientationDate = null;
				myOriginalTrespassedClientRel.ReOrientationDate = null;

				SelectedPresetDateRangeItem = "6 Months";
			}
		}

		/// <summary>
		/// Loads the clients.
		/// </summary>
		private void LoadClients()
		{
			Clients = new List<string>() {myClient.FullClientIdentifierReverse};
			SelectedClientIndex = Clients.IndexOf(myClient.FullClientIdentifierReverse);
		}

		/// <summary>
		/// Processes the selected preset date range item.
		/// </summary>
		private void ProcessSelectedPresetDateRangeItem()
		{
			TrespassedClientRel.TrespassedEndDate = GetPresetDateTiem();
			TrespassEndDisplayDate = TrespassedClientRel.TrespassedEndDate.ToString("dddd, MMMM dd, yyyy");
		}

		/// <summary>
		/// Gets the preset date tiem.
		/// </summary>
		/// <returns>System.DateTime.</returns>
		private DateTime GetPresetDateTiem()
		{
			switch (SelectedPresetDateRangeItem)
			{
				case "Today":
					return DateTime.Now;
				case "1 Week":
					return TrespassedClientRel.TrespassedStartDate.AddDays(7);
				case "1 Month":
					return TrespassedClientRel.TrespassedStartDate.AddMonths(1);
				case "6 Months":
					return TrespassedClientRel.TrespassedStartDate.AddMonths(6);
				case "1 year":
					return TrespassedClientRel.TrespassedStartDate.AddYears(1);
				default:
					return TrespassedClientRel.TrespassedEndDate;
			}
		}

		/// <summary>
		/// Processes the command start date set to today.
		/// </summary>
		private void ProcessCommandStartDateSetToToday()
		{
			TrespassedClientRel.TrespassedStartDate = DateTime.Now;
			TrespassStartDisplayDate = TrespassedClientRel.TrespassedStartDate.ToString();
		}

		/// <summary>
		/// Processes the command reorientation date set to today.
		/// </summary>
		private void ProcessCommandReorientationDateSetToToday()
		{
			TrespassedClientRel.ReOrientationDate = DateTime.Now;
			ReorientatioDisplayDate = TrespassedClientRel.ReOrientationDate.ToString();
		}
		#endregion Methods


		//	~~~~~ [ Action Methods ] ~~~~~	\\

		#region Action Methods

		/// <summary>
		/// Saves the asynchronous.
		/// </summary>
		/// <param name="theCallback">The callback.</param>
		public async void SaveAsync(Action theCallback)
		{
			try
			{
				if (IsBusy || !HasChanges || !ReasonValidated() || !DatesValidated()) return;
				StartStopWaitSpinner(true);
				ClientsController.SetEmptyDateTimePropertiesToMinimum(TrespassedClientRel);
				var trespassedClientRels = new List<TrespassedClientRelModel>();
				trespassedClientRels = IsNew
					? await ClientsController.Instance.AddTrespassedClientsAsync(new List<TrespassedClientRelModel>() { TrespassedClientRel }).ConfigureAwait(false)
					: await ClientsController.Instance.UpdateTrespassedClientsAsync(new List<TrespassedClientRelModel>() { TrespassedClientRel }).ConfigureAwait(false);

				if (!TrespassedSaved(trespassedClientRels)) return;
				Result.Status = IsNew ? ResultStatus.ADDED : ResultStatus.UPDATED;
				App.AddAuditEntry($"Trespassed Item {Result.Status}", myOriginalTrespassedClientRel.ToString(), trespassedClientRels.First().ToString());
				Result.TrespassedClientRel = trespassedClientRels.First();
			}
			catch (Exception e)
			{
				App.LogError(e, $"The following error occured while attempting to add a trespassed record for {myClient.FullClientIdentifier}.\n\n{e.Message}.\n\n" +
												$"Close this window. Confirm the trespass was not actually added. If it did not add, try again.\n\nIf the problem persists, contact tech support.", true);
			}
			finally
			{
				StartStopWaitSpinner(false);
				if (Result.Status == ResultStatus.ADDED || Result.Status == ResultStatus.UPDATED)
				{
					theCallback?.Invoke();
				}
			}
		}


		/// <summary>
		/// Checks that a reason was entered.
		/// </summary>
		/// <returns><c>true</c> if a reason is present, <c>false</c> otherwise.</returns>
		private bool ReasonValidated()
		{
			if (!string.IsNullOrEmpty(TrespassedClientRel.Reason?.Trim())) return true;
			App.ShowMessageBox("Missing Required Info",
				"A reason is required.\n\nPlease add and try again.",
				MessageBoxImage.Hand, MessageBoxButton.OK);
			return false;
		}

		/// <summary>
		/// Checks that both start and end dates are set.
		/// </summary>
		/// <returns><c>true</c> if both dates are set, <c>false</c> otherwise.</returns>
		private bool DatesValidated()
		{
			if (!TrespassedClientRel.TrespassedStartDate.Equals(DateTime.MinValue) && !TrespassedClientRel.TrespassedEndDate.Equals(DateTime.MinValue)) return true;
			App.ShowMessageBox("Missing Required Info",
				"Both START and END dates are required.\n\nPlease add and try again.",
				MessageBoxImage.Hand, MessageBoxButton.OK);
			return false;
		}

		/// <summary>
		/// Checks that the trespassed records were saved.
		/// </summary>
		/// <param name="theTrespassedClientRels">The trespassed data rels.</param>
		/// <returns><c>true</c> if the first record has a valid id, <c>false</c> otherwise.</returns>
		private bool TrespassedSaved(List<TrespassedClientRelModel> theTrespassedClientRels)
		{
			if (theTrespassedClientRels != null && theTrespassedClientRels.Any() && theTrespassedClientRels.First().TrespassedClientRelID > 0) return true;
			App.ShowMessageBox("Oops, that's not right.", "For some reason the trespassed item did not save.\n\nPlease try that again.\n\n" +
				"If the problem persists, check the application error logs and contact tech support.",
				MessageBoxImage.Hand, MessageBoxButton.OK);
			return false;
		}
		#endregion Action Methods
	}
}
