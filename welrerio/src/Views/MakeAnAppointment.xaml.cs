/*
 * Runs a two-step appointment booking page. The first button checks the year of birth, repeat
 * number and name, fetches the patient's slots and swaps the entry panel for the selection panel.
 * The practitioner, day and time pickers then fill each other in turn: a doctor fills the day
 * list, a day fills the time list along with a matching list of slot ids, and a time stores its
 * id. The second button books that slot using the stored entries and the patient details from the
 * slots response, shows the result and leaves the page.
 */
using welrerio.Controls;
using welrerio.model;
using welrerio.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Picker = Xamarin.Forms.Picker;


namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MakeAnAppointment : ContentPage
    {

        /// <summary>
        /// These are copied from the entry fields only after the first button's input check passes.
        /// The second button will not send a request while the year, number or slot id is still
        /// null.
        /// </summary>
        public string yearOfBirth;
        public string redialNumber;
        public string name;
        public string practitioner;
        public string day;
        public string timeSlot;
        /// <summary>
        /// Reset to null whenever the doctor or day changes, so the second button cannot book a
        /// slot left over from an earlier choice.
        /// </summary>
        public string slotId;

        /// <summary>
        /// Holds the ids in the same order as the TimeSlot picker's items, so the picker's index
        /// selects the id. For example, choosing the second time yields slotIds[1].
        /// </summary>
        List<string> slotIds;

        /// <summary>
        /// Set only by the first button. The picker handlers read it without a null check, and they
        /// are reached only after the MoreInformation panel is shown, which happens after this is
        /// assigned.
        /// </summary>
        GetSlotsModel SlotsInformation;


        public MakeAnAppointment()
        {
            InitializeComponent();

            // There are three layouts: phones, iPad-style tablets on iOS, and other tablets.
            if(Xamarin.Forms.Device.Idiom != TargetIdiom.Tablet) //Mobile phone version
            {
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7.0, 0.0, 0.0, 0.0);

            } else if(Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == Device.iOS)
            {
                // Star widths are proportional, so the main and sidebar columns split the width 77
                // to 23.
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }
            else //Tablet version
            {

                
               
                // The entry stacks lay out horizontally so the entries sit side by side. The
                // fourth column stays visible but is disabled and fully transparent, so it keeps
                // its space in the row without being seen or used.
                EntryStackLayoutMain1.Orientation = StackOrientation.Horizontal;
                EntryStackLayoutMain1.VerticalOptions = LayoutOptions.FillAndExpand;

                EntryStackLayoutMain2.Orientation = StackOrientation.Horizontal;
                EntryStackLayoutMain2.VerticalOptions = LayoutOptions.FillAndExpand;

                ColumnMainEntry1.WidthRequest = 1000;
                ColumnMainEntry2.WidthRequest = 1000;
                ColumnMainEntry3.WidthRequest = 910;
                ColumnMainEntry4.WidthRequest = 1000;
                ColumnMainEntry4.IsVisible = true;
                ColumnMainEntry4.IsEnabled = false;
                ColumnMainEntry4.Opacity = 0;

                EntryStackLayoutMore1.Orientation = StackOrientation.Horizontal;
                EntryStackLayoutMore1.VerticalOptions = LayoutOptions.FillAndExpand;

                EntryStackLayoutMore2.Orientation = StackOrientation.Horizontal;
                EntryStackLayoutMore2.VerticalOptions = LayoutOptions.FillAndExpand;

                ColumnMoreEntry1.WidthRequest = 1000;
                ColumnMoreEntry2.WidthRequest = 1000;
                ColumnMoreEntry3.WidthRequest = 1085;
                ColumnMoreEntry4.WidthRequest = 1000;
                ColumnMoreEntry4.IsVisible = true;
                ColumnMoreEntry4.IsEnabled = false;
                ColumnMoreEntry4.Opacity = 0;
                
            }
            // The back button stays shown so the user can leave the page.
            this.NavBar.HideBackButton = false;
            this.NavBar.HideNotificationButton = true;
            this.NavBar.HideSignOutButton = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var safeInsets = On<iOS>().SafeAreaInsets();
            // Adds 5 to the top safe-area inset, so an inset of 44 gives a padding of 49.
            NavBar.SetTopPadding(safeInsets.Top + 5);
            // Refreshed on every appearance, including returns from other pages.
            SideBar.UpdateNotificationCount();
        }

        async void ToCheckButtonClicked(object sender, System.EventArgs e)
        {
            // Year and number must be numbers, so the parses below cannot throw.
            if (int.TryParse(YearOfBirth.Text, out _) && long.TryParse(RedialNumber.Text, out _) && ByName.Text != null)
            {
                yearOfBirth = YearOfBirth.Text;
                redialNumber = RedialNumber.Text;
                name = ByName.Text;

                // Connectivity is checked after the fields are stored, so a retry after going
                // offline keeps the stored values.
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected == false)
                {
                    await App.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.no_internet_alert, welrerio.Resources.AppLanguage.okay);
                    return;
                }

                GetSlotsModel data = await App.WelrerioService.Pharmacy.GetSlots(long.Parse(RedialNumber.Text), int.Parse(YearOfBirth.Text), long.Parse(App.PharmacyCode), ByName.Text);


                // A null response is reported with the same credentials alert as invalid input.
                if (data == null)
                {
                    await App.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.credentials_alert, welrerio.Resources.AppLanguage.okay);
                    return;
                }
                SlotsInformation = data;
                //Inserts all practitioners to the ItemsSource for Practitioner Picker
                Practitioner.ItemsSource = getDoctorsArray(data.DoctorsSlots);

                // Hiding the entry panel and showing the selection panel moves the user to the
                // second step.
                MainInformation.IsVisible = false;
                MoreInformation.IsVisible = true;
            } else
            {
                // Reached when the year is not an int, the number is not a long, or the name is
                // null.
                await App.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.credentials_alert, welrerio.Resources.AppLanguage.okay);
            }

            
        }

        void SelectPractitioner(System.Object sender, System.EventArgs e)
        {
            // The handler also runs when the selection is cleared. The null check stops that from
            // rebuilding the day list.
            var selectedDoctor = (sender as Picker).SelectedItem;

            if (selectedDoctor == null)
                return;

            practitioner = selectedDoctor.ToString();

            UpdateDayPicker();
        }

        void SelectDay(System.Object sender, System.EventArgs e)
        {
            var selectedDay = (sender as Picker).SelectedItem;

            if (selectedDay == null)
                return;

            day = selectedDay.ToString();

            UpdateTimePicker();
        }

        void SelectSlot(System.Object sender, System.EventArgs e)
        {
            // The index, not the item, is used because ids line up with times by position. The
            // guard ignores -1, a missing list and an index past the end.
            var selectedSlot = (sender as Picker).SelectedIndex;

            if (selectedSlot < 0 || slotIds == null || selectedSlot >= slotIds.Count)
                return;

            slotId = slotIds[selectedSlot];

        }

        /// <summary>
        /// Lists the days of the first doctor whose name equals the selection. If no name matches,
        /// the day picker is still enabled with an empty list. The previous doctor's times and
        /// chosen slot are cleared.
        /// </summary>
        void UpdateDayPicker()
        {
            List<String> list = new List<String>();
            TimeSlot.ItemsSource = null;
            slotId = null;
            foreach (DoctorsSlots doctor in SlotsInformation.DoctorsSlots)
            {
                if (doctor.Name == practitioner)
                {
                    foreach (Days d in doctor.days)
                    {
                        list.Add(d.day);
                    }
                    break;
                }

            }
            Day.ItemsSource = list;
            Day.IsEnabled = true;
        }

        /// <summary>
        /// Finds the first doctor with the chosen name, then that doctor's first day with the
        /// chosen label. It adds each slot's time and id in the same order. If nothing matches,
        /// both lists stay empty but the picker is still enabled.
        /// </summary>
        void UpdateTimePicker()
        {
            List<String> list = new List<String>();
            slotIds = new List<String>();
            slotId = null;

            foreach (DoctorsSlots doctor in SlotsInformation.DoctorsSlots)
            {
                if (doctor.Name == practitioner)
                {
                    foreach (Days d in doctor.days)
                    {
                        if (d.day == day)
                        {
                            foreach (Slots s in d.slots)
                            {
                                list.Add(s.time);
                                slotIds.Add(s.id);
                            }
                            // Only the first matching day is used, so duplicate day labels
                            // contribute nothing more.
                            break;
                        }
                    }
                    break;
                }
            }

            TimeSlot.ItemsSource = list;
            TimeSlot.IsEnabled = true;
        }

        /// <summary>
        /// Names keep the order of DoctorsSlots and duplicates are kept. UpdateDayPicker then
        /// always resolves a repeated name to the first doctor with it.
        /// </summary>
        List<String> getDoctorsArray(List<DoctorsSlots> list)
        {
            List<String> docsList = new List<String>();

            foreach (var item in list)
            {
                docsList.Add(item.Name);
            }
            return docsList;
        }

        async void ToCheckSecondButtonClicked(object sender, System.EventArgs e)
        {
            // The name is not checked, because the request takes the name from the slots response.
            if(yearOfBirth == null || redialNumber == null || slotId == null)
            {
                await App.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.please_select_your_slot, welrerio.Resources.AppLanguage.okay);
                return;
            }

            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected == false)
            {
                await App.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.no_internet_alert, welrerio.Resources.AppLanguage.okay);
                
                return;
            }
            // The patient name, number and email come from the slots response and not from the
            // entry fields. The year and repeat number are parsed again, as the first button did.
            bool success = await App.WelrerioService.Pharmacy.RequestAppointment(new AddAppointmentRequest()
            {
                birthYear = int.Parse(yearOfBirth),
                pharmacyNumber = int.Parse(App.PharmacyCode),
                name = SlotsInformation.PatientName,
                repeatNumber = long.Parse(redialNumber),
                patientId = SlotsInformation.PatientNumber,
                reason = "",
                email = SlotsInformation.PatientEmail,
                practiceAGB ="",
                slotId = slotId


            }); ;
            // The request reports only success or failure, so there is one generic failure alert.
            if(success)
            {
                await App.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.appointment_saved_alert, welrerio.Resources.AppLanguage.okay);
            } else
            {
                await App.Current.MainPage.DisplayAlert("", welrerio.Resources.AppLanguage.something_went_wrong, welrerio.Resources.AppLanguage.okay);
            }
            
            // The page pops without animation whether or not the booking succeeded.
            await Navigation.PopAsync(false);
        }
    }
}
