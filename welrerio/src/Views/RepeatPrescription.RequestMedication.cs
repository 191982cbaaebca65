/*
 * Sends a repeat-prescription request built from the stored pharmacy code, repeat number, birth
 * year and Bsn. Then, on the main thread, it hides the loading indicator and either opens a chat
 * page or shows an alert. A successful result is stored in the App-wide fields before navigating.
 */
using welrerio.model;
using System;
using Xamarin.Essentials;
using System.Linq;
using Xamarin.Forms;
using welrerio.Resources;
using System.Threading.Tasks;
namespace welrerio.Views
{
    public partial class RepeatPrescription : ContentPage
    {
        #region Functions
        public async Task RequestMedication()
        {
            PatientDossier response = null;
            // Set only after the await returns, so it stays true even when the call returned null;
            // the final alert depends on this.
            bool sent = false;
            // A missing or non-numeric stored value makes a parse throw, which is swallowed and
            // leaves response null, which falls through to the generic credentials alert; a
            // request that went out and failed gets the error alert instead.
            try
            {
                response = await App.WelrerioService.Pharmacy.RequestSeveralMedicine(long.Parse(App.PharmacyCode), long.Parse(Preferences.Get("RepeatNumber", null)), int.Parse(Preferences.Get("BirthYear", null)), Preferences.Get("Bsn", null));
                sent = true;

            }
            catch (Exception)
            {
            }

            // BeginInvokeOnMainThread returns at once, so RequestMedication's task completes
            // before navigation or any alert has finished.
            Device.BeginInvokeOnMainThread(async () =>
            {
                IndicatorSL.IsVisible = false;
                Indicator.IsRunning = false;
                if (response != null && response.Status == BsnLoginCmdResultStatus.Succesvol)
                {
                    Preferences.Remove("IsChatClicked");
                    App.patientDossier = response;
                    App.PatientNumberMemory = response.PatientNumber;
                    // With exactly one user, that user is selected and MainChatPage opens
                    // directly; otherwise Chat opens and SelectedUser is left unchanged.
                    if (App.AppData.Pharmacy.Users.Count() == 1)
                    {
                        App.SelectedUser = App.AppData.Pharmacy.Users[0];
                        App.CheckHubConnection();
                        await Navigation.PushAsync(new MainChatPage(), false);
                    }
                    else
                    {
                        App.CheckHubConnection();
                        await Navigation.PushAsync(new Chat(), false);
                    }
                    // Stops the success path from falling through to the alert below.
                    return;
                }
                if (response != null && response.Status == BsnLoginCmdResultStatus.AisCombinatieNietJuist)
                {
                    await Application.Current.MainPage.DisplayAlert(AppLanguage.invalid_redial_number, AppLanguage.invalid_redial_number_message, AppLanguage.okay);
                    return;
                }
                // Any other status, or a null response, ends here with an untitled alert.
                await Application.Current.MainPage.DisplayAlert("", sent && response == null ? AppLanguage.unexpected_error : AppLanguage.credentials_alert, AppLanguage.okay);
            });
        }
        #endregion
    }
}
