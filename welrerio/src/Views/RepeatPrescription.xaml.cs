/*
 * Runs the repeat prescription login page, which works in two modes: a single mode that checks a
 * birth year and repeat number with the pharmacy service, and a several mode that checks a birth
 * year, repeat number and BSN locally and saves them. Both modes share the "BirthYear" preference
 * and fill static fields on App, such as loginMode, birthYear and repeatNumber. A successful
 * single request replaces the app's root page with SelectPharmacy. The several path and the
 * constructor's saved-credentials shortcut both go through moveForward, which either starts
 * RequestMedication or opens SelectPharmacy.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Essentials;
using Plugin.Connectivity.Abstractions;
using System.Threading.Tasks;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RepeatPrescription : ContentPage
    {
        public IList<View> list;
        public bool Busy;
        /// <summary>
        /// Sets up the layout for the platform and device size, then may leave this page at once
        /// when earlier credentials were saved.
        /// </summary>
        public RepeatPrescription()
        {
            InitializeComponent();
            Busy = false;
            SideBar.updateSelected(2);
            // The int overload takes 0–255 channels, so alpha 100 gives black at about 39% opacity
            // (100/255) behind the busy indicator.
            Indicator.BackgroundColor = Color.FromRgba(0, 0, 0, 100);
            if (Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == Device.iOS)
            {
                // Star widths are relative, so the main and sidebar columns split the star space
                // they share in a 77:23 ratio on iPad.
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                Buttons.CornerRadius = 20f;
                SingleMedicationFrame.CornerRadius = 20f;
                SingleMedicationButton.CornerRadius = 20;
                SeveralMedicationFrame.CornerRadius = 20f;
                SeveralMedicationButton.CornerRadius = 20;
                SingleMedicationButton.WidthRequest = 180;
                SeveralMedicationButton.WidthRequest = 180;
            }
            // With the toggle buttons hidden the user cannot switch modes, and the header padding
            // makes up for the space the buttons took.
            if (!App.AppData.Setting.AllowMultipleSubscriptions)
            {
                Buttons.IsVisible = false;
                RepeatHeader.Padding = new Thickness(0, 20);
            }
            // On phones the entries are stacked: EntryColumn2Single moves under EntryColumn1Single
            // (row 1, column 0), and RNEntry and BSNEntry move to rows 1 and 2, each spanning both
            // columns.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
                Grid.SetColumnSpan(EntryColumn1Single, 2);
                Grid.SetColumnSpan(EntryColumn2Single, 2);
                Grid.SetColumn(EntryColumn2Single, 0);
                Grid.SetRow(EntryColumn2Single, 1);
                Grid.SetColumnSpan(birthYearEntrySeveral, 2);
                Grid.SetColumnSpan(RNEntry, 2);
                Grid.SetColumn(RNEntry, 0);
                Grid.SetRow(RNEntry, 1);
                Grid.SetColumnSpan(BSNEntry, 2);
                Grid.SetColumn(BSNEntry, 0);
                Grid.SetRow(BSNEntry, 2);
            }
            // Only RequestSeveralMedication writes "RepeatNumber" and "Bsn", so this shortcut
            // fires only after a successful several-mode entry. moveForward may replace the main
            // page, but the setup below still runs on this instance.
            if (Preferences.ContainsKey("RepeatNumber") && Preferences.ContainsKey("BirthYear") && Preferences.ContainsKey("Bsn"))
            {
                App.loginMode = Enums.LoginMode.Several;
                moveForward();
            }
            // When a birth year is saved it becomes both placeholder and text, so "1980" fills
            // both entries; with nothing saved the placeholder is the localized label and the text
            // is empty.
            birthYearEntrySingle.Placeholder = Preferences.Get("BirthYear", welrerio.Resources.AppLanguage.year_of_birth);
            birthYearEntrySeveral.Placeholder = Preferences.Get("BirthYear", welrerio.Resources.AppLanguage.year_of_birth);
            birthYearEntrySingle.Text = Preferences.Get("BirthYear", "");
            birthYearEntrySeveral.Text = Preferences.Get("BirthYear", "");
            NavBar.HideBackButton = false;
            NavBar.HideNotificationButton = true;
            NavBar.HideSignOutButton = true;
        }

        /// <summary>
        /// The slide-in animation runs only when switching modes. The button colours are reset on
        /// every tap, so tapping the active mode again just repaints the buttons.
        /// </summary>
        public void EnableSingleMedication(object sender, EventArgs e)
        {
            if (!SingleMedication.IsVisible)
            {
                SingleMedication.IsVisible = true;
                SeveralMedication.IsVisible = false;

                // The panel starts 20 units left and fully transparent, then the calls below slide
                // it to 0 and fade it in over 250 ms; neither call is awaited, so both run
                // together.
                SingleMedication.TranslationX = -20;
                SingleMedication.Opacity = 0;

                SingleMedication.TranslateTo(0, 0, 250, Easing.SpringIn);
                SingleMedication.FadeTo(1, 250, Easing.SpringIn);
            }
            // The colour changes are posted to the main thread: the chosen button is filled with
            // ThemeColor and gets white text, while the other becomes transparent with ThemeColor
            // text.
            Device.BeginInvokeOnMainThread(() =>
            {
                SeveralMedicationButton.BackgroundColor = Color.FromHex("00000000");
                SingleMedicationButton.BackgroundColor = (Color)Application.Current.Resources["ThemeColor"];
                SeveralMedicationButton.TextColor = (Color)Application.Current.Resources["ThemeColor"];
                SingleMedicationButton.TextColor = Color.White;
            });
        }

        /// <summary>
        /// Mirrors EnableSingleMedication, but the panel slides in from +20, the right side.
        /// </summary>
        public void EnableSeveralMedication(object sender, EventArgs e)
        {
            if (!SeveralMedication.IsVisible)
            {
                SeveralMedication.IsVisible = true;
                SingleMedication.IsVisible = false;

                SeveralMedication.TranslationX = 20;
                SeveralMedication.Opacity = 0;

                SeveralMedication.TranslateTo(0, 0, 250, Easing.SpringIn);
                SeveralMedication.FadeTo(1, 250, Easing.SpringIn);
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                SingleMedicationButton.BackgroundColor = Color.FromHex("#00000000");
                SeveralMedicationButton.BackgroundColor = (Color)Application.Current.Resources["ThemeColor"];
                SingleMedicationButton.TextColor = (Color)Application.Current.Resources["ThemeColor"];
                SeveralMedicationButton.TextColor = Color.White;
            });
        }

        private async void RequestSingleMedication(object sender, EventArgs e) // Request single medication
        {
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.no_internet_alert, welrerio.Resources.AppLanguage.okay);
            }
            else
            {
                if (string.IsNullOrEmpty(birthYearEntrySingle.Text)) // if birthyear is empty but preferences contains birthYear do nothing
                {
                    if (string.IsNullOrEmpty(Preferences.Get("BirthYear", null))) // if birthyear is empty but preferences doesn't contain birthYear show alert
                    {
                        await Application.Current.MainPage.DisplayAlert(welrerio.Resources.AppLanguage.AlertViewInvalidBirthYearTitle, welrerio.Resources.AppLanguage.AlertViewInvalidBirthYearMessage, welrerio.Resources.AppLanguage.AlertViewInvalidBirthYearButton);
                        return;
                    }
                }

                // The repeat number must parse as a long: "12345" passes, while "" or "12a" shows
                // the alert and stops.
                if (!long.TryParse(repeatNumberEntrySingle.Text, out _)) // birthyear has a value but repeatnumber is empty or not a number
                {
                    await Application.Current.MainPage.DisplayAlert(welrerio.Resources.AppLanguage.AlertViewInvalidPrescriptionNumberTitle, welrerio.Resources.AppLanguage.AlertViewInvalidPrescriptionNumberMessage, welrerio.Resources.AppLanguage.AlertViewInvalidPrescriptionNumberButton);
                    return;
                }
                else
                {
                    // Typed text wins over the saved value; for example, an empty entry and a
                    // saved "1980" give 1980. Any four-digit range is not checked, only that the
                    // text parses as an int.
                    string BirthYearText = !string.IsNullOrEmpty(birthYearEntrySingle.Text) ? birthYearEntrySingle.Text : Preferences.Get("BirthYear", null);//check if textbox birthyear is not null else from preferences
                    if (!int.TryParse(BirthYearText, out _))
                    {
                        await Application.Current.MainPage.DisplayAlert(welrerio.Resources.AppLanguage.AlertViewInvalidBirthYearTitle, welrerio.Resources.AppLanguage.AlertViewInvalidBirthYearMessage, welrerio.Resources.AppLanguage.AlertViewInvalidBirthYearButton);
                        return;
                    }

                    Indicator.IsRunning = true;
                    IndicatorSL.IsVisible = true;
                    // App.PharmacyCode must be numeric text, because long.Parse throws otherwise.
                    var response = await App.WelrerioService.Pharmacy.requestMedicineSingle(long.Parse(App.PharmacyCode), long.Parse(repeatNumberEntrySingle.Text), int.Parse(BirthYearText));
                    // A null response is handled like any non-success status.
                    if (response != null && response.Status == welrerio.model.BsnLoginCmdResultStatus.Succesvol)
                    {
                        App.loginMode = Enums.LoginMode.Single;
                        App.repeatNumber = long.Parse(repeatNumberEntrySingle.Text);
                        App.birthYear = int.Parse(BirthYearText);

                        App.patientDossier = response;
                        App.PatientNumberMemory = response.PatientNumber;

                        // Only the birth year and the "IsSingleLoggedIn" flag are saved here, not
                        // the repeat number, so the constructor shortcut does not apply to single
                        // mode.
                        Preferences.Set("BirthYear", BirthYearText);
                        Preferences.Set("IsSingleLoggedIn", "yes");
                        Indicator.IsRunning = false;
                        IndicatorSL.IsVisible = false;

                        // Setting a new root NavigationPage drops this page, so back navigation
                        // cannot return to it.
                        Application.Current.MainPage = new NavigationPage(new SelectPharmacy());
                    }
                    else
                    {
                        Busy = false;
                        Indicator.IsRunning = false;
                        IndicatorSL.IsVisible = false;
                        // Only the AisCombinatieNietJuist status gets the specific repeat-number
                        // message; every other status, or a null response, gets the generic
                        // credentials alert.
                        if (response != null && response.Status == welrerio.model.BsnLoginCmdResultStatus.AisCombinatieNietJuist)
                        {
                            await Application.Current.MainPage.DisplayAlert(welrerio.Resources.AppLanguage.invalid_redial_number, welrerio.Resources.AppLanguage.invalid_redial_number_message, welrerio.Resources.AppLanguage.okay);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.credentials_alert, welrerio.Resources.AppLanguage.okay);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks birth year, repeat number and BSN in that order and stops at the first failure.
        /// Each App field is set as its check passes, so a later failure leaves the earlier fields
        /// and loginMode already set.
        /// </summary>
        private async void RequestSeveralMedication(object sender, EventArgs e)
        {
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.no_internet_alert, welrerio.Resources.AppLanguage.okay);
            }
            else {
                

                App.loginMode = Enums.LoginMode.Several;
                var birthYear = birthYearEntrySeveral.Text;
                if (int.TryParse(birthYear, out int typedBirthYear)) // get birthyear from birthyear textbox
                {
                    App.birthYear = typedBirthYear;
                }
                else if (string.IsNullOrEmpty(birthYear) && !string.IsNullOrEmpty(Preferences.Get("BirthYear", birthYearEntrySeveral.Text))) // first check if birthyear is null and preferences has a birthyear saved
                {
                    birthYear = Preferences.Get("BirthYear", birthYearEntrySeveral.Text);
                    // Saved birth years were written only after a numeric check, so int.Parse here
                    // expects a number.
                    App.birthYear = int.Parse(birthYear);
                }
                else
                {
                    // Typed text that is not a number, such as "abc", lands here even when a saved
                    // birth year exists.
                    await Application.Current.MainPage.DisplayAlert(welrerio.Resources.AppLanguage.AlertViewInvalidBirthYearTitle, welrerio.Resources.AppLanguage.AlertViewInvalidBirthYearMessage, welrerio.Resources.AppLanguage.AlertViewInvalidBirthYearButton);
                    return;
                }

                if (long.TryParse(repeatNumberEntrySeveral.Text, out long typedRepeatNumber))
                {
                    App.repeatNumber = typedRepeatNumber;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(welrerio.Resources.AppLanguage.AlertViewInvalidPrescriptionNumberTitle, welrerio.Resources.AppLanguage.AlertViewInvalidPrescriptionNumberMessage, welrerio.Resources.AppLanguage.AlertViewInvalidPrescriptionNumberButton);
                    return;
                }
                // Any value that parses as a long is accepted; its length is not checked.
                if (long.TryParse(bsn.Text, out long typedBsn))
                {
                    App.bsn = typedBsn;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(welrerio.Resources.AppLanguage.AlertViewInvalidBSNTitle, welrerio.Resources.AppLanguage.AlertViewInvalidBSNMessage, welrerio.Resources.AppLanguage.AlertViewInvalidBSNButton);
                    return;
                }

                // These saved values are what let the constructor skip this page on the next
                // launch, so they are written only after all three inputs passed the number checks.
                Preferences.Set("RepeatNumber", repeatNumberEntrySeveral.Text);
                Preferences.Set("BirthYear", birthYear);
                Preferences.Set("Bsn", bsn.Text);
                moveForward();
            }
        }

        /// <summary>
        /// When "IsChatClicked" is "true", the page neither navigates nor falls through. It starts
        /// RequestMedication only if a repeat number and BSN are saved, and otherwise stays on this
        /// page.
        /// </summary>
        private void moveForward()
        {
            if (Preferences.Get("IsChatClicked", "false") == "true")
            {
                if (Preferences.ContainsKey("RepeatNumber") && Preferences.ContainsKey("Bsn"))
                {
                    // The task is discarded, so this method returns without waiting, and any
                    // exception from RequestMedication is not seen here.
                    _ = RequestMedication();
                }
                return;
            }
            Application.Current.MainPage = new NavigationPage(new SelectPharmacy());
        }

        public async void RepeatNumberAlert(object sender, EventArgs e)
        {
            await Application.Current.MainPage.DisplayAlert(welrerio.Resources.AppLanguage.VCRequestStartHerhaalnummerInfoMessageTitle, welrerio.Resources.AppLanguage.VCRequestStartHerhaalnummerInfoMessageMessage, welrerio.Resources.AppLanguage.VCRequestStartHerhaalnummerInfoMessageButton);
        }
        public async void BsnAlert(object sender, EventArgs e)
        {
            await Application.Current.MainPage.DisplayAlert(welrerio.Resources.AppLanguage.VCRequestStartBSNInfoMessageTitle, welrerio.Resources.AppLanguage.VCRequestStartBSNInfoMessageMessage, welrerio.Resources.AppLanguage.VCRequestStartBSNInfoMessageButton);
        }
        /// <summary>
        /// Moves focus on after exactly four characters: "198" stays put, "1985" jumps to the
        /// repeat number entry.
        /// </summary>
        public void ChangeFocusSingle(object sender, EventArgs e)
        {
            if (birthYearEntrySingle.Text.Length == 4)
            {
                repeatNumberEntrySingle.Focus();
            }
        }
        public void ChangeFocusSeveral(object sender, EventArgs e)
        {
            if (birthYearEntrySeveral.Text.Length == 4)
            {
                repeatNumberEntrySeveral.Focus();
            }
        }
        /// <summary>
        /// Runs on every appearance, so the placeholders reflect a birth year saved since the page
        /// was built.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            birthYearEntrySingle.Placeholder = Preferences.Get("BirthYear", welrerio.Resources.AppLanguage.year_of_birth);
            birthYearEntrySeveral.Placeholder = Preferences.Get("BirthYear", welrerio.Resources.AppLanguage.year_of_birth);
            bsn.Placeholder = welrerio.Resources.AppLanguage.VCRequestStartBSNPlaceholder;
            repeatNumberEntrySeveral.Placeholder = welrerio.Resources.AppLanguage.VCRequestStartHerhaalnummerPlaceholder;

            // The top padding is derived from the safe-area inset: on iOS a 44 inset gives 42, and
            // on other platforms the inset plus 8 is used.
            Thickness insets = On<iOS>().SafeAreaInsets();
            if (Device.RuntimePlatform == Device.iOS)
            {
                NavBar.SetTopPadding(insets.Top - 2);
            }
            else
            {
                NavBar.SetTopPadding(insets.Top + 8);
            }

            // Only the single-mode repeat number is cleared on each appearance; the birth year
            // entries keep their text.
            repeatNumberEntrySingle.Text = "";

            // Only the key's presence is checked, never its value, so the suggestion box shows on
            // the first appearance and is hidden on every later one.
            if (!Preferences.ContainsKey("SuggestionBox"))
            {
                Preferences.Set("SuggestionBox", true);
            }
            else
            {
                SuggestionBox.IsVisible = false;
            }
        }


    }
}
