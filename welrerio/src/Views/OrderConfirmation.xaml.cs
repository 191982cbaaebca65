/*
 * Shows the confirmation page after a prescription request. The constructor fills in the
 * pharmacy's address and weekly opening hours, and hides pickup details for deliveries. It then
 * builds a thank-you message, either from a configured resource string with placeholders or from
 * built-in phrases plus medicine names held on App. Handlers toggle an opening-hours popup, open a
 * map route to the pharmacy and start a new order. The constructor stores SelectedLocation so that
 * ShowRoute can read it later.
 */
using System;
using System.Linq;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderConfirmation : ContentPage
    {
        APIServices.Models.LocationModel SelectedLocation;
        welrerio.model.AddRequestResult Result;
        public OrderConfirmation(APIServices.Models.LocationModel PharmacyLocation, model.AddRequestResult result, bool isDelivery)
        {
            InitializeComponent();
            SideBar.updateSelected(2);
            // Phones and other non-tablets widen the main column and shift the stack 7 units left.
            // iOS tablets split the columns 77:23 by star ratio, so the main column gets 77% of
            // the width. Other tablets keep the widths set in XAML.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if (Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == Device.iOS)
            {
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }

            
            MondayTimings.Text = PharmacyLocation.OpeningMonday;
            TuesdayTimings.Text = PharmacyLocation.OpeningTuesday;
            WednesdayTimings.Text = PharmacyLocation.OpeningWednesday;
            ThursdayTimings.Text = PharmacyLocation.OpeningThursday;
            FridayTimings.Text = PharmacyLocation.OpeningFriday;
            SaturdayTimings.Text = PharmacyLocation.OpeningSaturday;
            SundayTimings.Text = PharmacyLocation.OpeningSunday;
            NavBar.HideBackButton = true;
            NavBar.HideNotificationButton = true;
            NavBar.SignOutButtonEnable();
            SelectedLocation = PharmacyLocation;
            Result = result;

            AddressLabel1.Text = PharmacyLocation.Street + " " + PharmacyLocation.HouseNumber;
            AddressLabel2.Text = PharmacyLocation.ZipCode + ", " + PharmacyLocation.City;
            // Pickup details are hidden only when the caller asked for delivery and the pharmacy
            // also allows delivery. A delivery request to a pharmacy that doesn't deliver still
            // shows pickup information.
            if (isDelivery && App.AppData.Pharmacy.DeliveryPossible)
            {
                PickupDetails.IsVisible = false;

            }

            // nl-AanvraagBedankt
            string key = "nl-AanvraagBedankt";
            string thankYouMessage = "";
            // Yields null when the dictionary is missing or lacks the key, and null selects the
            // built-in text path below.
            string configuredMessage = App.AppData.Setting.ResourceStrings != null && App.AppData.Setting.ResourceStrings.ContainsKey(key) ? App.AppData.Setting.ResourceStrings[key] : null;

            if (configuredMessage == null)
            {
                SuccessMessage.Text = welrerio.Resources.AppLanguage.your_prescription + " ";

                // In Several mode each result's name is followed by ", ", whatever its request
                // status. If loginMode is neither Several nor Single, only the prefix and suffix
                // phrases appear.
                if (App.loginMode == Enums.LoginMode.Several)
                {
                    foreach (var item in App.ResultSeveral)
                    {
                        SuccessMessage.Text = SuccessMessage.Text + item.medicineName + ", ";
                    }
                }

                if (App.loginMode == Enums.LoginMode.Single)
                {
                    SuccessMessage.Text = SuccessMessage.Text + App.ResultSingle.medicineName;
                }

                SuccessMessage.Text = SuccessMessage.Text + welrerio.Resources.AppLanguage.has_been_requested;
            }
            else
            {
                string medicineName = "";
                string medicineDate = "";
                string repeatnumber = "";

                // If both ResultSeveral and ResultSingle are null, no substitution happens,
                // thankYouMessage stays empty and SuccessMessage ends up blank.
                if ((App.ResultSeveral != null) || (App.ResultSingle != null))
                {
                    if (App.loginMode == Enums.LoginMode.Several)
                    {
                        foreach (var item in App.ResultSeveral)
                        {
                            // Only requests with status AanvraagGelukt contribute. Names, dates
                            // and repeat numbers are joined with ", " in the same order, so two
                            // successes give "A, B", "d1, d2" and "1, 3".
                            if (item.requestStatus == model.AddAanvraagCmdResultStatus.AanvraagGelukt)
                            {
                                if (medicineName.Length == 0)
                                {
                                    medicineName += item.medicineName;
                                }
                                else
                                {
                                    medicineName = medicineName + ", " + item.medicineName;
                                }

                                if (medicineDate.Length == 0)
                                {

                                    medicineDate += item.medicineDate;
                                }
                                else
                                {
                                    medicineDate = medicineDate + ", " + item.medicineDate;
                                }

                                if (repeatnumber.Length == 0)
                                {
                                    repeatnumber += item.repeatNumber.ToString();

                                }
                                else
                                {
                                    repeatnumber = repeatnumber + ", " + item.repeatNumber.ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any mode other than Several reads the single result here.
                        medicineName = App.ResultSingle.medicineName;
                        repeatnumber = App.ResultSingle.repeatNumber.ToString() ?? "";
                        medicineDate = App.ResultSingle.medicineDate;
                    }

                    // The three placeholders are replaced with the joined values and two newlines
                    // are appended.
                    thankYouMessage = thankYouMessage + configuredMessage.Replace("{medicijnnaam}", medicineName)
                                                                                    .Replace("{aanvraagdatum}", medicineDate)
                                                                                    .Replace("{herhaalnummer}", repeatnumber) + "\n\n";
                }

                // Both spellings of the HTML line-break tag are removed from the final text; the
                // appended newlines remain.
                thankYouMessage = thankYouMessage.Replace("<br/>", "").Replace("<br>", "");
                SuccessMessage.Text = thankYouMessage;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The nav bar's top padding is the iOS safe-area top inset plus 5, so an inset of 44
            // gives 49.
            var safeAreaInSets = this.On<iOS>().SafeAreaInsets();
            NavBar.SetTopPadding(safeAreaInSets.Top + 5);
            SideBar.UpdateNotificationCount();
        }

        void ClosePopup(object sender, System.EventArgs e)
        {
            TimingPopup.IsVisible = false;
        }

        void ShowRoute(object sender, EventArgs e)
        {
            // Builds a Google Maps URL with house number, street and city as the start address and
            // transit directions mode. The launch is not awaited.
            Xamarin.Essentials.Launcher.OpenAsync(new Uri(@"http://maps.google.com/maps?saddr= " + SelectedLocation.HouseNumber + " " + SelectedLocation.Street + " " + SelectedLocation.City + " &directionsmode=transit"));
        }

        void  ShowTimings(Object sender, System.EventArgs e)
        {
            TimingPopup.IsVisible = true;
        }

        /// <summary>
        /// Single mode replaces the whole main page with a new navigation stack rooted at
        /// RepeatPrescription. Other modes pop this page without animation, returning to the
        /// previous page in the stack.
        /// </summary>
        async void PlaceNewOrder(object sender, EventArgs e)
        {
            if (App.loginMode == Enums.LoginMode.Single)
            {
                Application.Current.MainPage = new NavigationPage(new RepeatPrescription());
            }
            else
            {
                await Navigation.PopAsync(false);
            }
        }
    }
}
