/*
 * Keeps the selected client's notes, newest actual date first, and opens, adds or deletes them.
 * Notes are activity log entries read through ActivityLogController. ProcessCmdNote either shows
 * the note popup or starts a delete. A saved popup and a successful delete both end in
 * RefreshAfterChangeAsync, which reloads the notes of SelectedSearchClient and raises the update
 * message. A failed delete shows a message box and reloads nothing.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace WelnoVo.ViewModel.Helpers;

/// <summary>
/// The notes of the selected client
/// </summary>
public class ClientNotesViewModelHelper : BaseViewModelHelper
{
    private ObservableCollection<ActivityLogModel> mySelectedClientNotes = new();
    private ActivityLogModel mySelectedClientNote = null!;
    private ICommand myCmdNote = null!;

    public ClientNotesViewModelHelper(Func<ClientModelExtended, Task> theSetSelectedSearchClientCallback) : base(theSetSelectedSearchClientCallback)
    {
    }

    #region Properties

    public ObservableCollection<ActivityLogModel> SelectedClientNotes
    {
        get => mySelectedClientNotes;
        set
        {
            mySelectedClientNotes = value;
            OnPropertyChanged(nameof(SelectedClientNotes));
        }
    }

    public ActivityLogModel SelectedClientNote
    {
        get => mySelectedClientNote;
        set
        {
            mySelectedClientNote = value;
            OnPropertyChanged(nameof(SelectedClientNote));
        }
    }

    public ICommand CmdNote
    {
        // The command passes only the string, so AddNew started from it always builds a fresh
        // note.
        get => myCmdNote ??= new Updater<string>(x => ProcessCmdNote(x));
        set => myCmdNote = value;
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Loads by the ID given, not by SelectedSearchClient. A null result becomes an empty list, and
    /// the callback, if given, receives 1 afterwards.
    /// </summary>
    public async Task LoadClientNotesAsync(int theClientID, Action<int> theCallback = null!)
    {
        var notes = await ActivityLogController.Instance.GetClientNotes(theClientID).ConfigureAwait(false);
        SelectedClientNotes = new ObservableCollection<ActivityLogModel>((notes ?? new List<ActivityLogModel>()).OrderByDescending(x => x.ActualDate));
        theCallback?.Invoke(1);
    }

    public Task RefreshClientNotesAsync(ClientModelExtended theClient)
    {
        return LoadClientNotesAsync(theClient.ClientID);
    }

    /// <summary>
    /// Opens a note, a new one or the one given, or deletes the selected note
    /// </summary>
    public void ProcessCmdNote(string theCommand, ActivityLogModel theNote = null!)
    {
        switch (theCommand)
        {
            case "AddNew":
                // A note passed in is shown as given. Only when none is passed is a note built for
                // the selected client, stamped with this system, session and user, typed as a NOTE
                // event and dated now for both its actual and created dates.
                theNote ??= new ActivityLogModel
                {
                    SystemID = App.AppConfig.SystemID,
                    SessionID = App.SessionID,
                    UserID = App.CurrentUser.UserID,
                    ClientID = SelectedSearchClient.ClientID,
                    EventTypeID = (int)EventTypes.NOTE,
                    ActualDate = DateTime.Now,
                    CreateDate = DateTime.Now
                };
                App.ShowPopup(Views.ADD_EDIT_NOTE, theNote, AddEditNoteResult);
                break;
            case "View":
                if (SelectedClientNote != null)
                    App.ShowPopup(Views.ADD_EDIT_NOTE, SelectedClientNote, AddEditNoteResult);
                break;
            case "Delete":
                // Deletes only when a note is selected and the prompt is confirmed; the delete is
                // started and not awaited.
                if (SelectedClientNote != null && DeleteConfirmed("Note"))
                    _ = DeleteNoteAsync(SelectedClientNote);
                break;
        }
    }

    private async Task DeleteNoteAsync(ActivityLogModel theNote)
    {
        // the server hands back the note when it did not delete it
        var notDeleted = await ActivityLogController.Instance.DeleteActivityLog(theNote.ActivityLogID, theNote.ClientID).ConfigureAwait(false);
        // Any non-null first item means the note is still there. A null or empty list counts as
        // deleted, and the deletion is then written to the audit log before the refresh.
        if (notDeleted?.FirstOrDefault() != null)
        {
            App.ShowMessageBox("NOT Deleted", $"Note ID {theNote.ActivityLogID} was not deleted.\n\nTry again. If the problem persists, contact tech support.");
            return;
        }

        App.AddAuditEntry("Note DELETED", theNote.ToString(), "No Data");
        await RefreshAfterChangeAsync("Note deleted.").ConfigureAwait(false);
    }

    private void AddEditNoteResult(object theSender, EventArgs theArgs)
    {
        if (IsChanged(theSender))
            _ = RefreshAfterChangeAsync("Note saved.");
    }

    private async Task RefreshAfterChangeAsync(string theMessage)
    {
        // Reloads by the selected client's ID and raises the message only after the notes are
        // replaced.
        await RefreshClientNotesAsync(SelectedSearchClient).ConfigureAwait(false);
        RaiseClientUpdated(theMessage);
    }

    #endregion Methods
}
