/*
 * Looks up a saved pharmacy code through the view model taken from the page's binding context,
 * first at construction and again whenever the device reconnects to the internet. Connectivity
 * events are handled only while the page is visible, and losing the connection shows an alert
 * instead. The stored code is copied into the view model before its lookup is awaited.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using welrerio.ViewModels;
using Plugin.Connectivity;
using System;

namespace welrerio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PharmacyCodePage : ContentPage
    {
        bool InternetConnection;
        PharmacyCodeViewModel viewModel;

        public PharmacyCodePage()
        {
            
            InitializeComponent();
            MainImage.Source = ImageSource.FromFile("Icon.png");
            Indicator.BackgroundColor = Color.FromRgba(0, 0, 0, 100);
            InternetConnection = CrossConnectivity.Current.IsConnected;

            // The cast expects InitializeComponent to have set a PharmacyCodeViewModel as binding
            // context, because CheckIfLoggedIn uses viewModel right after.
            viewModel = (PharmacyCodeViewModel)BindingContext;
            CheckIfLoggedIn();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the removal in OnDisappearing so repeated visits don't stack handlers.
            CrossConnectivity.Current.ConnectivityChanged += ConnectivityChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CrossConnectivity.Current.ConnectivityChanged -= ConnectivityChanged;
        }

        void ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // The event may be raised off the UI thread, so the alert and lookup run on the main
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                InternetConnection = e.IsConnected;
                if (InternetConnection)
                {
                    CheckIfLoggedIn();

                }
                else
                {
                    DisplayAlert("", welrerio.Resources.AppLanguage.no_internet_alert, welrerio.Resources.AppLanguage.okay);
                }
            });
        }

        public async void CheckIfLoggedIn()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Without a saved code, no lookup runs.
                if (Xamarin.Essentials.Preferences.ContainsKey("PharmacyCode"))
                {
                    viewModel.pharmacyCode = Xamarin.Essentials.Preferences.Get("PharmacyCode", "");
                    await viewModel.getPharmacyFromCode();
                }
            });
        }

        protected async void PharmacyCodeInformation(object sender, EventArgs e)
        {
            await DisplayAlert(welrerio.Resources.AppLanguage.VCPharmacyCodeInfoMessageTitle, welrerio.Resources.AppLanguage.VCPharmacyCodeInfoMessageMessage, welrerio.Resources.AppLanguage.VCPharmacyCodeInfoMessageButton);
        }
    }
}
