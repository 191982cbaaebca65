using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;

using welrerio.ViewModels;

using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using welrerio.Resources;

namespace welrerio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PharmacyCodePage : ContentPage
    {
        bool InternetConnection;
        PharmacyCodeViewModel viewModel;

        /// <summary>
        /// Same behaviour as the Android page; keep both in step when changing either.
        /// </summary>
        public PharmacyCodePage()
        {
            
            InitializeComponent();
            MainImage.Source = ImageSource.FromFile("Icon.png");
            Indicator.BackgroundColor = Color.FromRgba(0, 0, 0, 100);
            InternetConnection = CrossConnectivity.Current.IsConnected;
            // BindingContext is set by the XAML, so this must follow InitializeComponent or the
            // cast yields null.
            viewModel = (PharmacyCodeViewModel)BindingContext;
            CheckIfLoggedIn();

        }

        protected override void OnAppearing()
        {

            base.OnAppearing();
            // Paired with the removal in OnDisappearing so the handler never stacks up across
            // repeated appearances.
            CrossConnectivity.Current.ConnectivityChanged += ConnectivityChanged;
             
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CrossConnectivity.Current.ConnectivityChanged -= ConnectivityChanged;
        }

        void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Connectivity events may arrive on a background thread, and UI calls here need the
            // main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                InternetConnection = e.IsConnected;
                if (InternetConnection)
                {
                    // Coming back online reuses the saved code without asking the user again.
                    CheckIfLoggedIn();

                }
                else
                {
                    DisplayAlert("", AppLanguage.no_internet_alert, AppLanguage.okay);
                }
            });
        }


        public async void CheckIfLoggedIn()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Only a previously saved code triggers the automatic lookup; a missing key leaves
                // the entry for manual input.
                if (Preferences.ContainsKey("PharmacyCode"))
                {
                    viewModel.pharmacyCode = Preferences.Get("PharmacyCode", "");
                    await viewModel.getPharmacyFromCode();
                }
             });
        }

        protected async void PharmacyCodeInformation(object sender, EventArgs e)
        {
            await DisplayAlert(Resources.AppLanguage.VCPharmacyCodeInfoMessageTitle, Resources.AppLanguage.VCPharmacyCodeInfoMessageMessage, Resources.AppLanguage.VCPharmacyCodeInfoMessageButton);
        }
    }
}
