/*
 * A popup page from Rg.Plugins.Popup whose close button removes the topmost popup from the shared
 * popup navigation stack.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientNotAllowedPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PatientNotAllowedPopup()
        {
            InitializeComponent();
        }

        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            // Pops whichever popup is on top, which is this page only while no other popup sits
            // above it.
            PopupNavigation.Instance.PopAsync();
        }
    }
}
