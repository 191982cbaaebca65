/*
 * Provides a reusable header bar with a title and back, notification and sign-out buttons, whose
 * visibility follows bindable hide flags. Each flag's change callback toggles its button, and the
 * back and notification flags also re-run the title-centering check. The back handler chooses
 * where to go by comparing the shown title with localized strings. Depending on the match, it
 * either replaces the main page with a fresh navigation stack or pops the current page. Sign-out
 * clears three stored preference keys and the chat session state on App, then returns to the home
 * page.
 */
using welrerio.Resources;
using welrerio.Theme;
using welrerio.ViewModels;
using welrerio.Views;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationBar : ContentView
    {
        /// <summary>
        /// The default of false keeps the notification button visible. The callback runs only when
        /// the value actually changes, so it does nothing while the flag stays at the default.
        /// </summary>
        public static readonly BindableProperty HideNotificationButtonProperty = BindableProperty.Create("HideNotificationButton", typeof(bool), typeof(NavigationBar), false, BindingMode.OneWay, null, (Sender, OldValue, newValue) =>
        {
            var myControl = (NavigationBar)Sender;
            myControl.Notifications.IsVisible = !(bool)newValue;
            myControl.CenterTitleWhenButtonsHidden();
        });

        public bool HideNotificationButton
        {
            set { SetValue(HideNotificationButtonProperty, value); }
            get { return (bool)GetValue(HideNotificationButtonProperty); }
        }


        public static readonly BindableProperty HideBackButtonProperty = BindableProperty.Create("HideBackButton", typeof(bool), typeof(NavigationBar), false, BindingMode.OneWay, null, (Sender, OldValue, newValue) =>
        {
            var myControl = (NavigationBar)Sender;
            myControl.Back.IsVisible = !(bool)newValue;
            myControl.CenterTitleWhenButtonsHidden();
        });

        public bool HideBackButton
        {
            set { SetValue(HideBackButtonProperty, value); }
            get { return (bool)GetValue(HideBackButtonProperty); }
        }

        /// <summary>
        /// Unlike the other two flags, this one defaults to true, and its callback does not touch
        /// title centering.
        /// </summary>
        public static readonly BindableProperty HideSignOutButtonProperty = BindableProperty.Create("HideSignOutButton", typeof(bool), typeof(NavigationBar), true, BindingMode.OneWay, null, (Sender, OldValue, newValue) =>
        {
            var myControl = (NavigationBar)Sender;
            myControl.SignOutButton.IsVisible = !(bool)newValue;
        });
        public bool HideSignOutButton
        {
            set { SetValue(HideSignOutButtonProperty, value); }
            get { return (bool)GetValue(HideSignOutButtonProperty); }
        }


        /// <summary>
        /// The callback copies each new value straight into the label. MoveBack later reads that
        /// label text to pick a destination.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(NavigationBar), "", BindingMode.OneWay, null, 
            (Sender, OldValue, newValue) =>
        {
            var myControl = (NavigationBar)Sender;
            myControl.TitleText.Text = (string)newValue;
        });

        public string Title
        {
            set { SetValue(TitleProperty, value); }
            get { return (string)GetValue(TitleProperty); }
        }

        public NavigationBar()
        {
            InitializeComponent();
            // The same check runs again when a page sets either hide property.
            CenterTitleWhenButtonsHidden();
        }

        /// <summary>
        /// The title is centered only when both buttons are hidden. No other alignment is ever set,
        /// so the title stays centered if a button is shown again later.
        /// </summary>
        void CenterTitleWhenButtonsHidden()
        {
            if (HideBackButton && HideNotificationButton)
                TitleText.HorizontalOptions = LayoutOptions.Center;
        }

        /// <summary>
        /// For example, if the title equals AppLanguage.Chat, the user goes to HomePage when all
        /// three preference keys exist, and to RepeatPrescription otherwise. Any title that matches
        /// none of the branches pops the page without animation.
        /// </summary>
        void MoveBack(object sender,EventArgs e)
        {

            if (TitleText.Text == AppLanguage.Notifications)
            {

                Application.Current.MainPage = new NavigationPage(new HomePage());

                return;
            }

            else if (TitleText.Text == AppLanguage.overview)
            {
                // All three keys must be present. If any one is missing, RepeatPrescription opens
                // instead.
                if(Preferences.ContainsKey("RepeatNumber") && Preferences.ContainsKey("BirthYear") && Preferences.ContainsKey("Bsn"))
                    Application.Current.MainPage = new NavigationPage(new HomePage());
                else
                    Application.Current.MainPage = new NavigationPage(new RepeatPrescription());
                

                return;
            }
            else if (TitleText.Text == AppLanguage.Chat)
            {
                if (Preferences.ContainsKey("RepeatNumber") && Preferences.ContainsKey("BirthYear") && Preferences.ContainsKey("Bsn"))
                    Application.Current.MainPage = new NavigationPage(new HomePage());
                else
                    Application.Current.MainPage = new NavigationPage(new RepeatPrescription());


                return;
            }

            else if(TitleText.Text == AppLanguage.VCMenuMenuRepeatPrescription)
            {
                Application.Current.MainPage = new NavigationPage(new HomePage());
            }

            else
                Navigation.PopAsync(false);
        }

        /// <summary>
        /// Sets fixed padding with a top of 50. SetTopPadding instead uses sides of 10 and 15 and a
        /// bottom of 12.
        /// </summary>
        public void SignOutButtonEnable()
        {

            MainStackNavBar.Padding = new Thickness(15, 50, 15, 10);
        }

        async void SignOut(object sender,EventArgs e)
        {


            // Local state is cleared only when Logout returns true. A false result leaves the
            // preferences and the session untouched.
            if (await App.WelrerioService.Pharmacy.Logout())
            {
                Preferences.Remove("RepeatNumber");
                Preferences.Remove("Bsn");
                Preferences.Remove("BirthYear");
                App.HubSessionId = null;
                // Wait blocks until the hub connection has stopped, and only then is the reference
                // cleared.
                App.hubConnection?.StopAsync().Wait();
                App.hubConnection = null;
                App.chatLogic.Token = null;
                App.SelectedUser = null;
                // The page swap is posted to the main thread because it runs after an await.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage = new NavigationPage(new HomePage());
                });
            }
        }


        /// <summary>
        /// Only the top inset comes from the caller. The other three insets are fixed.
        /// </summary>
        public void SetTopPadding(double top)
        {
            MainStackNavBar.Padding = new Thickness(10, top, 15, 12);
        }
    }
}
