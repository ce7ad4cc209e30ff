using WelnoVo.Common.CustomEventArgs;
using System;


namespace WelnoVo.Common.Interfaces.Reports {

	/// <summary>
	/// Base interface for report controls
	/// </summary>
	public interface IBaseReportControl {

		/// <summary>
		/// Used to communicate to the caller what the filename is the report will use
		/// so that the menu manager and other components can be updated with the correct
		/// filename
		/// </summary>
		EventHandler UpdateReportFileName { get; set; }

		/// <summary>
		/// Called when the report is being run and this control is visible or selected
		/// </summary>
		/// <param name="theArgs">Your typical event arg with the filename</param>
		void OnRunReport(object theSender, RunReportEventArgs theArgs);

		/// <summary>
		/// Whether or not the user has this report selected
		/// </summary>
		bool IsSelected { get; set; }

		/// <summary>
		/// Called when this control has been created  
		/// </summary>
		void Init();

	}

}
