/*
 * Lets the user switch to another pharmacy by entering a new code. The constructor sizes the grid
 * columns for phone or tablet and sets up the shared nav bar. The button handler shows a busy
 * overlay, checks connectivity and requests app data for the entered code. On success it stores
 * the data app-wide, clears several saved preferences and replaces the main page with a new home
 * navigation stack; otherwise it shows an alert.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using welrerio.model;
using welrerio.Resources;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePharmacyCode : ContentPage
    {
        public ChangePharmacyCode()
        {
            InitializeComponent();
            // Alpha 100 of 255 makes the overlay a partly transparent black.
            Indicator.BackgroundColor = Color.FromRgba(0, 0, 0, 100);
            SideBar.updateSelected(5);
            
            // Phones give the main column 120 star parts; iOS tablets split 77:23; other tablets
            // keep the 1.5:8.5 star split from the XAML.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if ((Device.Idiom == TargetIdiom.Tablet) && (Device.RuntimePlatform == Device.iOS))
            {
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }
            // Only the back button stays visible; notification and sign-out buttons are hidden.
            NavBar.HideNotificationButton = true;
            NavBar.HideBackButton = false;
            NavBar.HideSignOutButton = true;
        }
        
        
        private async void MoveBack(object sender, EventArgs e)
        {
            // Pops without animation.
            await Navigation.PopAsync(false);
        }

        private async void ChangePharmacyCodeClicked(object sender, EventArgs e)
        {
            
            Indicator.IsRunning = true;
            IndicatorSL.IsVisible = true;
            // The overlay is hidden again on both branches, so the user can retry after the alert.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("", AppLanguage.no_internet_alert, AppLanguage.okay);
                Indicator.IsRunning = false;
                IndicatorSL.IsVisible = false;
            }
            else
            {
                try
                {
                    // long.Parse throws on empty, non-numeric or too-large text; the catch below
                    // turns that into the same alert as an unknown code.
                    AppData response = await App.WelrerioService.Pharmacy.GetAppDataAsync(long.Parse(NewCode.Text), 0);
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // A response without a Pharmacy counts as an invalid code.
                        if (response != null && response.Pharmacy != null)
                        {
                                App.AppData = response;
                                App.PharmacyCode = NewCode.Text;
                                Preferences.Remove("RepeatNumber");
                        Preferences.Remove("BirthYear");
                        Preferences.Remove("Bsn");
                        // Setting MainPage discards this page and its back stack, so the user
                        // cannot return here; the remaining preference updates still run
                        // afterwards in this callback.
                        Application.Current.MainPage = new NavigationPage(new HomePage());
                            // Stores the relation number from the response, which can differ from
                            // the typed text kept in App.PharmacyCode.
                            Preferences.Set("PharmacyCode", response.Pharmacy.RelationNumber.ToString());
                            if (Preferences.ContainsKey("SelectedPickupLocation"))
                            {
                                Preferences.Remove("SelectedPickupLocation");
                            }
                            if (Preferences.ContainsKey("SelectedMedicineRows"))
                            {
                                Preferences.Remove("SelectedMedicineRows");
                            }
                            if (Preferences.ContainsKey("SingleOrderRemark"))
                            {
                                Preferences.Remove("SingleOrderRemark");
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("", AppLanguage.pharmacy_code_alert, AppLanguage.okay);
                        }
                    });
                }
                catch(Exception ex)
                {
                    // Network or service failures show the same message as a wrong code.
                    await Application.Current.MainPage.DisplayAlert("", AppLanguage.pharmacy_code_alert, AppLanguage.okay);
                }
                Indicator.IsRunning = false;
                IndicatorSL.IsVisible = false;
            }
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var safeAreaInsets = this.On<iOS>().SafeAreaInsets();
            // Keeps the nav bar 5 units below the top safe-area inset; an inset of 44 gives 49.
            NavBar.SetTopPadding(safeAreaInsets.Top + 5);
            // Refreshed on every appearance, so counts stay current after returning from other
            // pages.
            SideBar.UpdateNotificationCount();
        }
    }
}
