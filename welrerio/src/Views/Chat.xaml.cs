/*
 * Shows the chat entry page and, each time it appears, asks the pharmacy service for the patient
 * dossier using the pharmacy code and the details saved in Preferences. A successful answer is
 * stored in App state. A refused answer, or any exception before the request completes, clears the
 * saved credentials and replaces the main page with the RepeatPrescription form. The two chat
 * buttons open a ModalPopup that is given the chat partner as a string.
 */
using welrerio.Enums;
using welrerio.model;
using welrerio.Resources;
using welrerio.Views.Popups;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace welrerio.Views
{
    public partial class Chat : ContentPage
    {
       /// <summary>
       /// Only widths are set here; the remaining layout comes from the XAML.
       /// </summary>
       public Chat()
        {
            
            InitializeComponent();
            NavBar.HideBackButton = false;
            NavBar.HideNotificationButton = false;
            NavBar.HideSignOutButton = true;
            SideBar.updateSelected(4);

            // Phones widen the main column to 120 star, and the stack's negative left margin pulls
            // it 7 units left. Tablets keep the XAML widths unless they run iOS.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120 , GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else
            {
                if (Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == Device.iOS)
                {
                    // On iOS tablets the columns split 77 to 23, so the sidebar gets 23% of the
                    // star width.
                    MainColumn.Width = new GridLength(77, GridUnitType.Star);
                    SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
                }
            }
        }

        private async void ReadMessage(object sender, EventArgs e)
        {


        }
 
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reads the iOS-specific safe area insets. The padding below is derived from their top
            // value.
            var safeArea = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();

            if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
            {
                // For example, a 44-unit top inset gives 42 units of padding on iOS. On other
                // platforms it would give 52.
                NavBar.SetTopPadding(safeArea.Top - 2);
            }   
            else
            {
                NavBar.SetTopPadding(safeArea.Top + 8);
            }

            

            // Runs on every appearance, so returning to this page fetches the dossier again.
            getMedications();
        }

        private async void getMedications()
        {
            PatientDossier response = null;
            // Set once the request has gone out, so a null answer then means it failed.
            bool sent = false;

            // The spinner covers the request and is hidden again on every path before the branches
            // below.
            IndicatorSL.IsVisible = true;
            Indicator.IsRunning = true;
            try
            {
                // If a preference is missing, Parse throws before the request is made. In that
                // case sent stays false, and the code falls through to the credentials branch
                // rather than the error alert.
                response = await App.WelrerioService.Pharmacy.RequestSeveralMedicine(
                        long.Parse(App.PharmacyCode),
                        long.Parse(Preferences.Get("RepeatNumber", null)),
                        int.Parse(Preferences.Get("BirthYear", null)),
                        Preferences.Get("Bsn", null)
                   );
                sent = true;
            }
            catch (Exception e)
            {

            }
            IndicatorSL.IsVisible = false;
            Indicator.IsRunning = false;
           
            // A non-null answer with any status other than Succesvol is also treated as refused.
            if (response != null && response.Status == BsnLoginCmdResultStatus.Succesvol)
            {
                App.patientDossier = response;
                App.PatientNumberMemory = response.PatientNumber;

            }
            else if (sent && response == null)
            {
                // The request failed, which says nothing of the details: they are kept.
                await App.Current.MainPage.DisplayAlert("", AppLanguage.unexpected_error, AppLanguage.okay);
            }
            else
            {
                IsBusy = false;

                App.loginMode = LoginMode.Several;
                // The refused credentials are forgotten first, so the new form does not pass them
                // straight on again; BirthYear is kept.
                Preferences.Remove("RepeatNumber");
                Preferences.Remove("Bsn");
                // After the details are entered the form opens the chat, not the pharmacy selection.
                Preferences.Set("IsChatClicked", "true");
                // Swaps the whole navigation root, so this page is no longer shown behind the
                // form.
                App.Current.MainPage = new Xamarin.Forms.NavigationPage(new RepeatPrescription());

                Device.BeginInvokeOnMainThread(async () => {
                    // Posted to the main thread so the pop runs after the root change above.
                    await Navigation.PopAsync(false);
                });

                // popup kunnen niet naast elkaar getoond worden
                if (response != null && response.Status == BsnLoginCmdResultStatus.AisCombinatieNietJuist)
                {
                    await App.Current.MainPage.DisplayAlert(
                                                            AppLanguage.invalid_redial_number,
                                                            AppLanguage.invalid_redial_number_message,
                                                            AppLanguage.okay
                                                            );
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(
                                                            "",
                                                            AppLanguage.credentials_alert,
                                                            AppLanguage.okay
                                                            );
                }
            }

            // Runs on both paths and reads BirthYear after the clear above, so it still finds a
            // value; if BirthYear was never saved, it is 0.
            App.birthYear = int.Parse(Preferences.Get("BirthYear", "0"));
        }

 
    
        private async void ChatWithPharmacyClicked(object sender, EventArgs e)
        {
            // The string passed to the popup selects the pharmacy chat. The GP button below passes
            // "Gp" instead.
            await PopupNavigation.Instance.PushAsync(new ModalPopup("Apotheek"));
        }

        private async void ChatWithGPClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new ModalPopup("Gp"));
        }

    }
}
