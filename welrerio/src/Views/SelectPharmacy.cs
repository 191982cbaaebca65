/*
 * Drives the order screen where a patient picks a pickup location or delivery and confirms a
 * medicine request, in one of two login modes. The constructor sets column widths and header
 * visibility from App.loginMode and the pharmacy settings. In Several mode, OnAppearing then
 * fetches the patient dossier using the repeat number, birth year and Bsn kept in Preferences, and
 * reopens the headers to match the number of pickup locations. ConfirmOrder asks the view model to
 * place the order, turns any refused status into a localized message, and then either pops back or
 * pushes the confirmation page. Preferences carry state across pages: the chosen location index,
 * the order remark and the fetch credentials.
 */
using welrerio.APIServices.Models;
using welrerio.Enums;
using welrerio.model;
using welrerio.Resources;
using welrerio.Theme;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;


namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPharmacy : ContentPage
    {
        /// <summary>
        /// Serves as the page's BindingContext, and all list, selection and order-placing work goes
        /// through it.
        /// </summary>
        private ViewModels.SelectPharmacyViewModel viewModel;
        /// <summary>
        /// Index of the last chosen pickup location, read from Preferences with "0" as the default;
        /// int.Parse throws if the stored text is not a number. It is read again on every
        /// OnAppearing, so a choice made on another page is picked up.
        /// </summary>
        public int SelectedIndex = int.Parse(Preferences.Get("SelectedPickupLocation", "0"));
        public SelectPharmacy()
        {
            // Hides the platform navigation bar; the page's own NavBar view takes its place.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            // Alpha 100 of 255 gives a semi-transparent black backdrop behind the busy indicator.
            Indicator.BackgroundColor = Color.FromRgba(0, 0, 0, 100);

            SideBar.updateSelected(2);

            // Tablets and desktops widen the main column; iPhones get a 77/23 star split between
            // the main column and the sidebar.
            if (Device.Idiom != TargetIdiom.Phone)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if(Device.Idiom == TargetIdiom.Phone && Device.RuntimePlatform == Device.iOS)
            {
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }

            viewModel = new ViewModels.SelectPharmacyViewModel();
            BindingContext = viewModel;
            PickupHeader.IsVisible = false;
            Locations.IsVisible = false;

            // Only Single mode fills the list here; Several mode fills it after the dossier
            // arrives in getMedications.
            if (App.loginMode == LoginMode.Single)
            {
                viewModel.updateList();
                // With exactly one location there is nothing to choose, so it is marked selected
                // and its chooser stays hidden.
                if (viewModel.PickupLocationsList.Count == 1)
                {
                    viewModel.PickupLocationsList[0].IsSelected = true;
                    PickupHeader.IsVisible = false;
                    DeliveryHeader.IsVisible = false;
                    Locations.IsVisible = false;
                }
            }

            PlaceOrderButton.IsVisible = true;
            NavBar.HideNotificationButton = true;

            Locations.IsVisible = App.loginMode == LoginMode.Single;
            NavBar.HideSignOutButton = App.loginMode == LoginMode.Single;

                SelectAllMedicineHeader.IsVisible = (App.loginMode == LoginMode.Several);
                if (App.loginMode == LoginMode.Several)
                {
                    DeliveryHeader.IsVisible = true;
                    PickupHeader.IsVisible = false;
                    NavBar.SignOutButtonEnable();
                }

                // Whatever the branches above set, DeliveryHeader and PickupHeader leave the
                // constructor with these values: with delivery possible, the pickup header shows;
                // otherwise only the delivery header shows.
                DeliveryHeader.IsVisible = !App.AppData.Pharmacy.DeliveryPossible;
                Locations.IsVisible = App.AppData.Pharmacy.DeliveryPossible;
                PickupHeader.IsVisible = App.AppData.Pharmacy.DeliveryPossible;

            // LocationsToggleIcon glyphs are paired with list state: F106 is used for open and F107 for
            // closed, as elsewhere in this page.
            if (!App.AppData.Setting.DirectDeliveryVisible)
                {
                    // DirectDeliveryVisible has the last word on whether the location list starts
                    // open, overriding the assignments above.
                    Locations.IsVisible = false;
                    LocationsToggleIcon.Text = FontIcons.DropDown;
                }
                else
                {
                    Locations.IsVisible = true;
                    LocationsToggleIcon.Text = FontIcons.DropUp;
                }

            // Restores the remark that IncreaseCount saves as the user types, so it survives
            // leaving and returning to the page; Several mode instead drops any remark left from a
            // Single-mode session.
            if (App.loginMode == LoginMode.Single && App.AppData.Setting.AllowPatientRemarks)
                {
                    CommentSection.IsVisible = true;
                    Comment.Text = Preferences.Get("SingleOrderRemark", "");
                }
                else if (App.loginMode == LoginMode.Several && Preferences.ContainsKey("SingleOrderRemark"))
                {
                    Preferences.Remove("SingleOrderRemark");
                }
           
        }

        private async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Any access level other than full Internet, such as constrained or local-only,
            // triggers the alert.
            if (e.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("No Internet", "Please check your internet connection.", "OK");
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed only while shown, so a page left behind neither alerts nor stays alive.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            // The top inset plus 5 becomes the NavBar's top padding, e.g. an inset of 44 gives 49.
            Thickness safeInsets = this.On<iOS>().SafeAreaInsets();
            SideBar.UpdateNotificationCount();
            NavBar.SetTopPadding(safeInsets.Top + 5);
            // Reset on every appearance, before any fetch refills the lists.
            viewModel.SelectedIndexCount = 0;
            if (App.loginMode == LoginMode.Several)
            {
                // getMedications is async void and runs until its first await, which normally
                // yields at the request, so SelectedIndex below is refreshed before the response
                // branches read it.
                getMedications();
            }

            SelectedIndex = int.Parse(Preferences.Get("SelectedPickupLocation", "0"));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }

        private async void getMedications()
        {
            // Without internet, the user is told so and the page stays as built by the
            // constructor.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("", AppLanguage.no_internet_alert, AppLanguage.okay);
                return;
            }
            PatientDossier response = null;
            // Set once the request has gone out, so a null answer then means it failed.
            bool sent = false;
            IndicatorSL.IsVisible = true;
            Indicator.IsRunning = true;
            try
            {
                // A parse failure of any stored value, or a request that throws, lands in the
                // catch. That leaves sent false and response null, which leads to the last branch
                // below.
                response = await App.WelrerioService.Pharmacy.RequestSeveralMedicine(long.Parse(App.PharmacyCode), long.Parse(Preferences.Get("RepeatNumber", null)), int.Parse(Preferences.Get("BirthYear", null)), Preferences.Get("Bsn", null));
                sent = true;
            }
            catch (Exception e)
            {   
            }
            IndicatorSL.IsVisible = false;
            Indicator.IsRunning = false;
            // Only the Succesvol status stores the dossier and rebuilds the list; any other status
            // reaches the last branch.
            if (response != null && response.Status == BsnLoginCmdResultStatus.Succesvol)
            {
                App.patientDossier = response;
                App.PatientNumberMemory = response.PatientNumber;
                viewModel.updateList();
                if (viewModel.PickupLocationsList.Count == 1)
                {
                    // The stored index is clamped to the list, e.g. a stored 3 with 2 locations
                    // selects index 0.
                    viewModel.PickupLocationsList[viewModel.PickupLocationsList.Count > SelectedIndex ? SelectedIndex : 0].IsSelected = true;
                    PickupHeader.IsVisible = true;
                    // Only the exact value "en-US" gets English; any other language setting,
                    // including the default, gets the Dutch heading.
                    PickupHeading.Text = Preferences.Get("AppLanguage", "nl-NL") == "en-US" ? "Pickup location" : "Afhaallocatie";
                    DeliveryHeader.IsVisible = false;
                    Locations.IsVisible = false;
                    // With a single location the toggle icon is hidden as well, since the list
                    // cannot be opened.
                    LocationsToggleIcon.IsVisible = false;
                }
                else if (viewModel.PickupLocationsList.Count > 1)
                {
                    // Several locations: the pickup header is shown with the list left as it was,
                    // so the user can open it to choose.
                    viewModel.PickupLocationsList[viewModel.PickupLocationsList.Count > SelectedIndex ? SelectedIndex : 0].IsSelected = true;
                    PickupHeader.IsVisible = true;
                    PickupHeading.Text = Preferences.Get("AppLanguage", "nl-NL") == "en-US" ? "Choose a pickup location" : "Kies een afhaallocatie";
                    DeliveryHeader.IsVisible = false;
                }
                else if (App.AppData.Pharmacy.DeliveryPossible)
                {
                    viewModel.PickupLocationsList[viewModel.PickupLocationsList.Count > SelectedIndex ? SelectedIndex : 0].IsSelected = true;
                    PickupHeader.IsVisible = true;
                    // This heading offers delivery as the alternative, and the delivery header
                    // stays visible alongside the pickup header.
                    PickupHeading.Text = Preferences.Get("AppLanguage", "nl-NL") == "en-US" ? "Choose a pickup location or for deliver" : "Kies voor een afhaallocatie of voor bezorgen";
                    DeliveryHeader.IsVisible = true;
                }
            }
            else if (sent && response == null)
            {
                // The request failed, which says nothing of the details: they are kept, and the
                // user goes home rather than stay on an empty order form.
                Application.Current.MainPage = new NavigationPage(new HomePage());
                await Application.Current.MainPage.DisplayAlert("", AppLanguage.unexpected_error, AppLanguage.okay);
            }
            else
            {
                // Falls back to Single mode, so the RepeatPrescription page starts from the
                // single-order flow.
                IsBusy = false;
                App.loginMode = LoginMode.Single;
                // The repeat number and Bsn are cleared only on failure, so the same pair is not
                // reused for the next attempt; first, so the fresh page shows its form.
                Preferences.Remove("RepeatNumber");
                Preferences.Remove("Bsn");
                Application.Current.MainPage = new NavigationPage(new RepeatPrescription());
                // The pop is queued on the main thread and uses this page's own Navigation, not
                // the new root set just above.
                Device.BeginInvokeOnMainThread(async () => await Navigation.PopAsync(false));

                // A refused repeat-number/birth-year combination gets its own title and message; a
                // thrown request, a parse failure or any other status shows the general
                // credentials alert.
                if (response != null && response.Status == BsnLoginCmdResultStatus.AisCombinatieNietJuist)
                {
                    await Application.Current.MainPage.DisplayAlert(AppLanguage.invalid_redial_number, AppLanguage.invalid_redial_number_message, AppLanguage.okay);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", AppLanguage.credentials_alert, AppLanguage.okay);
                }
            }
            // Runs after both branches; a birth year removed by a refused order reads as 0.
            App.birthYear = int.Parse(Preferences.Get("BirthYear", "0"));
        }

        void PharmacyTapped(object sender, EventArgs e)
        {
            // The sender is the tapped ViewCell, whose BindingContext is the location it shows.
            var pharmacy = (LocationModel)((ViewCell)sender).BindingContext;
            // The index is taken from the list's ItemsSource, so it matches the order the user
            // sees; IndexOf gives -1 for an item not in the collection.
            var LocationIndex = ((ObservableCollection<LocationModel>)Locations.ItemsSource).IndexOf(pharmacy);

            viewModel.updateSelectedPharmacy(LocationIndex);

            // Both header labels get the name, so whichever header is visible shows the current
            // choice.
            DeliveryPharmacyName.Text = pharmacy.Name;
            PickupPharmacyName.Text = pharmacy.Name;
        }

        void HandleSelectionTap(object sender, EventArgs e)
        {
        }

        async void GetMedicineInformation(object sender, EventArgs e)
        {
            // The tapped StackLayout's first gesture recognizer carries the medicine line as its
            // CommandParameter; the as-cast yields null if it holds anything else.
            MedicineInformation medicineInformation = new MedicineInformation(((TapGestureRecognizer)((StackLayout)sender).GestureRecognizers[0]).CommandParameter as MedicineLineModel);
            // When the detail page raises Update, the medicine list here is refreshed, so changes
            // made there show on return.
            medicineInformation.Update += delegate ()
            {
                viewModel.UpdateMedicineList();
            };
            await Navigation.PushAsync(medicineInformation, false);
        }
        async void ConfirmOrder(object sender, EventArgs e)
        {
            // Single mode sends one request and reads its outcome from App.ResultSingle after
            // PlaceOrderSingle completes.
            if (App.loginMode == LoginMode.Single)
            {
                IndicatorSL.IsVisible = true;
                Indicator.IsRunning = true;
                await viewModel.PlaceOrderSingle();
                IndicatorSL.IsVisible = false;
                Indicator.IsRunning = false;
                // A missing result or any status other than AanvraagGelukt counts as a refusal and
                // is shown to the user.
                if (App.ResultSingle == null || App.ResultSingle.requestStatus != AddAanvraagCmdResultStatus.AanvraagGelukt)
                {
                    string medicine = "";
                    string date = "";
                    string repeat = "";
                    string msg = "";

                    // A request that got no answer reads as an unexpected failure.
                    AddRequestResult result = App.ResultSingle ?? new AddRequestResult();
                    // The three strings start empty, so each ends up holding just this result's
                    // value; a null value is appended as nothing.
                    if (medicine.Length == 0)
                    {
                        medicine += result.medicineName;
                    }
                    else
                    {
                        medicine += ", " + result.medicineName;
                    }
                    if (date.Length == 0)
                    {
                        date += result.medicineDate;
                    }
                    else
                    {
                        date += ", " + result.medicineDate;
                    }
                    if (repeat.Length == 0)
                    {
                        repeat += result.repeatNumber;
                    }
                    else
                    {
                        repeat += ", " + result.repeatNumber;
                    }

                    string errorMessage = "";
                    // Each status maps to its own server key, prefixed with the app's language, with
                    // the bundled string as the fallback.
                    if (result.requestStatus == AddAanvraagCmdResultStatus.AlAangevraagd)
                    {
                        var language = Preferences.Get("AppLanguage", "nl-NL");
                        // The first three characters of the language form the key prefix, e.g.
                        // "en-US" gives "en-AanvraagErrorAlAangevraagd".
                        string resourceKey = language.Substring(0, 3) + "AanvraagErrorAlAangevraagd";
                        errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.already_requested;
                    }
                    else if (result.requestStatus == AddAanvraagCmdResultStatus.AisCombinatieNietJuist)
                    {
                        var language = Preferences.Get("AppLanguage", "nl-NL");
                        string resourceKey = language.Substring(0, 3) + "AanvraagErrorCombinatieNietJuist";
                        errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.AanvraagErrorCombinatieNietJuist;
                    }
                    else if (result.requestStatus == AddAanvraagCmdResultStatus.MedicijnUitsluiting)
                    {
                        var language = Preferences.Get("AppLanguage", "nl-NL");
                        string resourceKey = language.Substring(0, 3) + "AanvraagErrorMedicijnUitsluting";
                        errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.AanvraagErrorMedicijnUitsluiting;
                    }
                    else if (result.requestStatus == AddAanvraagCmdResultStatus.HerhaalregelBestaatNiet)
                    {
                        var language = Preferences.Get("AppLanguage", "nl-NL");
                        string resourceKey = language.Substring(0, 3) + "HerhaalregelBestaatNiet";
                        errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.HerhaalregelBestaatNiet;
                    }
                    else if (result.requestStatus == AddAanvraagCmdResultStatus.GestopteMedicatie)
                    {
                        var language = Preferences.Get("AppLanguage", "nl-NL");
                        string resourceKey = language.Substring(0, 3) + "AnvraagErrorGestopteMedicatie";
                        errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.GestopteMedicatie;
                    }
                    else if (result.requestStatus == AddAanvraagCmdResultStatus.OnverwachteFout)
                    {
                        var language = Preferences.Get("AppLanguage", "nl-NL");
                        string resourceKey = language.Substring(0, 3) + "AanvraagErrorOnverwachteFout";
                        errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.unexpected_error;
                    }
                    else
                    {
                        var language = Preferences.Get("AppLanguage", "nl-NL");
                        string resourceKey = language.Substring(0, 3) + "AanvraagErrorPatiëntNiettoegestaan";
                        errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.patient_not_allowed_error;
                    }
                    // The placeholders in the server or bundled text are filled with this result's
                    // values, e.g. "{medicijnaam}" becomes the medicine name.
                    msg = errorMessage;
                    msg = msg.Replace("{medicijnaam}", medicine);
                    msg = msg.Replace("{aanvraagdatum}", date);
                    msg = msg.Replace("{herhaalnummer}", repeat);
                    msg += "\n\n";
                    // The two line-break tags are stripped, because DisplayAlert shows plain text;
                    // "<br/>" is removed first, then "<br>".
                    msg = msg.Replace("<br/>", "").Replace("<br>", "");

                    await Application.Current.MainPage.DisplayAlert("", msg, AppLanguage.okay);
                    // After the user dismisses the alert, the page is popped without animation.
                    await Navigation.PopAsync(false);
                }
                else
                {
                    // The remark is cleared only on success, so a refused order keeps it for the
                    // next attempt.
                    if (Preferences.ContainsKey("SingleOrderRemark"))
                    {
                        Preferences.Remove("SingleOrderRemark");
                    }
                    // The confirmation page receives the chosen pharmacy, the single result and
                    // the order mode from the view model.
                    await Navigation.PushAsync(new OrderConfirmation(viewModel.getSelectedPharmacy(), App.ResultSingle, viewModel.getOrderMode()), false);
                }
            }
            if (App.loginMode == LoginMode.Several)
            {
                // Several mode places one request per selected medicine and reads the outcomes
                // from App.ResultSeveral.
                IndicatorSL.IsVisible = true;
                Indicator.IsRunning = true;
                
                await viewModel.PlaceOrderSeveral();
                IndicatorSL.IsVisible = false;
                Indicator.IsRunning = false;
                // A null ResultSeveral shows nothing and leaves the user on this page.
                if (App.ResultSeveral != null)
                {
                    // The first result that is null or not OK ends the whole order flow. It shows
                    // one alert, pops the page, clears BirthYear and returns without reaching
                    // OrderConfirmation; a null result reads as an unexpected failure.
                    foreach (AddRequestResult result in App.ResultSeveral.Select(r => r ?? new AddRequestResult()))
                    {
                        if (result == null || result.requestStatus != AddAanvraagCmdResultStatus.AanvraagGelukt)
                        {
                            string medicine = "";
                            string date = "";
                            string repeat = "";
                            string msg = "";

                            if (medicine.Length == 0)
                            {
                                medicine += result.medicineName;
                            }
                            else
                            {
                                medicine += ", " + result.medicineName;
                            }
                            if (date.Length == 0)
                            {
                                date += result.medicineDate;
                            }
                            else
                            {
                                date += ", " + result.medicineDate;
                            }
                            if (repeat.Length == 0)
                            {
                                repeat += result.repeatNumber;
                            }
                            else
                            {
                                repeat += ", " + result.repeatNumber;
                            }

                            string errorMessage = "";
                            // The lookup keys carry the app's language as prefix, e.g. "nl-". A
                            // server-supplied text under that key overrides the bundled
                            // AppLanguage fallback, and a null dictionary means the fallback is
                            // always used.
                            var language = Preferences.Get("AppLanguage", "nl-NL");
                            // Same status-to-key mapping as the Single branch, with the language
                            // read once for all cases.
                            if (result.requestStatus == AddAanvraagCmdResultStatus.AlAangevraagd)
                            {
                                string resourceKey = language.Substring(0, 3) + "AanvraagErrorAlAangevraagd";
                                errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.already_requested;
                            }
                            else if (result.requestStatus == AddAanvraagCmdResultStatus.AisCombinatieNietJuist)
                            {
                                string resourceKey = language.Substring(0, 3) + "AanvraagErrorCombinatieNietJuist";
                                errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.AanvraagErrorCombinatieNietJuist;
                            }
                            else if (result.requestStatus == AddAanvraagCmdResultStatus.MedicijnUitsluiting)
                            {
                                string resourceKey = language.Substring(0, 3) + "AanvraagErrorMedicijnUitsluting";
                                errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.AanvraagErrorMedicijnUitsluiting;
                            }
                            else if (result.requestStatus == AddAanvraagCmdResultStatus.HerhaalregelBestaatNiet)
                            {
                                string resourceKey = language.Substring(0, 3) + "HerhaalregelBestaatNiet";
                                errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.HerhaalregelBestaatNiet;
                            }
                            else if (result.requestStatus == AddAanvraagCmdResultStatus.GestopteMedicatie)
                            {
                                string resourceKey = language.Substring(0, 3) + "AnvraagErrorGestopteMedicatie";
                                errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.GestopteMedicatie;
                            }
                            else if (result.requestStatus == AddAanvraagCmdResultStatus.OnverwachteFout)
                            {
                                string resourceKey = language.Substring(0, 3) + "AanvraagErrorOnverwachteFout";
                                errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.unexpected_error;
                            }
                            else
                            {
                                string resourceKey = language.Substring(0, 3) + "AanvraagErrorPatiëntNiettoegestaan";
                                errorMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(resourceKey) ? App.AppData.Setting.ResourceStrings[resourceKey] : AppLanguage.patient_not_allowed_error;
                            }
                            msg = errorMessage;
                            msg = msg.Replace("{medicijnaam}", medicine);
                            msg = msg.Replace("{aanvraagdatum}", date);
                            msg = msg.Replace("{herhaalnummer}", repeat);
                            msg += "\n\n";
                            msg = msg.Replace("<br/>", "").Replace("<br>", "");

                            await Application.Current.MainPage.DisplayAlert("", msg, AppLanguage.okay);
                            await Navigation.PopAsync(false);

                            Preferences.Remove("BirthYear");
                            return;
                        }
                    }
                    // Once every result succeeds, the stored medicine selection is cleared so the
                    // next order starts fresh.
                    if (Preferences.ContainsKey("SelectedMedicineRows"))
                    {
                        Preferences.Remove("SelectedMedicineRows");
                    }
                    // Several mode passes null in place of a single result.
                    await Navigation.PushAsync(new OrderConfirmation(viewModel.getSelectedPharmacy(), null, viewModel.getOrderMode()), false);
                }
            }            
        }

        private void SelectAllDrugsTapped(object sender, EventArgs e)
        {
            // Select-all logic lives in the view model; the page only forwards the tap.
            viewModel.HandleSelectAllDrugsTap();
        }

        private void DeliveryHeaderTapped(object sender, EventArgs e)
        {
            // Switching from delivery to pickup shows the pickup header with the location list
            // already open.
            PickupHeader.IsVisible = true;
            DeliveryHeader.IsVisible = false;
            Locations.IsVisible = true;
        }

        private void PickupHeaderTapped(object sender, EventArgs e)
        {
            // Toggles the location list open or closed and keeps the arrow glyph matching that
            // state.
            if (Locations.IsVisible)
            {
                Locations.IsVisible = false;
                LocationsToggleIcon.Text = FontIcons.DropDown;
                return;
            }
            Locations.IsVisible = true;
            LocationsToggleIcon.Text = FontIcons.DropUp;
        }

        private void SelectDrugsTapped(object sender, EventArgs e)
        {
            // An empty medicine list never opens, so the toggle does nothing until medicines are
            // loaded.
            if (((ObservableCollection<MedicineLineModel>)Medicines.ItemsSource).Count > 0)
            {
                if (Medicines.IsVisible)
                {
                    Medicines.IsVisible = false;
                    MedicinesToggleIcon.Text = FontIcons.DropDown;
                    return;
                }
                Medicines.IsVisible = true;
                MedicinesToggleIcon.Text = FontIcons.DropUp;
            }
        }

        private void Medicines_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null at the end raises this event again with a null item;
            // this guard stops that second call.
            if (e.SelectedItem == null)
            {
                return;
            }            
            var index = e.SelectedItemIndex;
            // The selected index is used on the view model's MedicinesList, so both must hold the
            // same items in the same order; only available medicines can be toggled this way.
            if (viewModel.MedicinesList[index].IsAvailable)
            {
                viewModel.UnselectMedicine(viewModel.MedicinesList[index]);
            }
            Medicines.SelectedItem = null;
        }

        private async void IncreaseCount(object sender, EventArgs e)
        {
            // Runs on each text change of the remark field, keeping the counter and the stored
            // remark in step with the text.
            if (!string.IsNullOrEmpty(Comment.Text))
            {
                // The counter shows length against 255, e.g. 12 characters gives "12/255".
                WordCount.Text = Comment.Text.Length + "/255";

                // Saved on every change, so the constructor can restore the remark if the page is
                // rebuilt before ordering.
                Preferences.Set("SingleOrderRemark", Comment.Text);
            }
            else
            {
                // An emptied remark is forgotten and the counter is cleared, as before typing.
                WordCount.Text = "";
                Preferences.Remove("SingleOrderRemark");
            }
        }
    }
}
