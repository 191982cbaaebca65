/*
 * Lists user names from the pharmacy or the patient dossier in a picker; submitting stores the
 * chosen user, checks the hub connection, opens the chat page and closes the popup.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Kept so a picker index maps back to its user, since names are added in list order.
        /// </summary>
        readonly System.Collections.Generic.List<APIServices.Models.Users> users;

        public ModalPopup(string origin)
        {
            InitializeComponent();

            // Any origin other than "Apotheek" uses the patient dossier users.
            users = origin == "Apotheek" ? App.AppData.Pharmacy.Users : App.patientDossier.Users;
            foreach (APIServices.Models.Users user in users)
            {
                PharmacyUsers.Items.Add(user.Name);
            }
        }

        void SubmitButton_Clicked(System.Object sender, System.EventArgs e)
        {
            int selectedIndex = PharmacyUsers.SelectedIndex;

            // SelectedIndex is -1 when nothing is picked, which would fail as a list index.
            if (selectedIndex == -1)
            {
                DisplayAlert("Error", "Please select a user first", "OK");
                return;
            }

            APIServices.Models.Users user = users[selectedIndex];

            App.SelectedUser = user;
            App.CheckHubConnection();

            App.PharmacyName = user.Name;

            // Pushed before the popup is popped; neither call is awaited.
            Navigation.PushAsync(new MainChatPage(), false);
            PopupNavigation.Instance.PopAsync();
        }

        void CloseButton_Clicked(System.Object sender, System.EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }
    }
}
