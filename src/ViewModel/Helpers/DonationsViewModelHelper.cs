using System.Windows;

namespace WelnoVo.ViewModel.Helpers;

/// <summary>
/// The donations part of the main view; it shows only update messages so far
/// </summary>
public class DonationsViewModelHelper : BaseViewModel
{
    public DonationsViewModelHelper(Window theWindow, string theTitle) : base(theWindow, theTitle)
    {
    }
}
