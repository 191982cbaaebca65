/*
 * Turns a typed pharmacy code into a loaded session. The code is checked, the pharmacy's app data
 * is fetched off the UI thread, and on success it is stored in App state and the "PharmacyCode"
 * preference before the main page is replaced by a navigation page on HomePage. RegisterDevice
 * then registers or re-registers the device token, keeping the last registered one in the "Token"
 * preference. It also preloads messages from the service and the local database into
 * App.MessageList. App.AppData has to be set before RegisterDevice runs, since every branch reads
 * its Pharmacy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using welrerio.APIServices.Models;
using welrerio.Data;
using welrerio.Model;
using welrerio.model;
using welrerio.Resources;
using welrerio.Theme;
using welrerio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using Application = Xamarin.Forms.Application;
using Plugin.Connectivity;

namespace welrerio.ViewModels
{
    class PharmacyCodeViewModel : BaseViewModel
    {
        public bool _isCodeInvalid;

        public string pharmacyCode
        {
            get;set;
        }

        public bool isRunning
        {
            get;set;
        }

        public bool IsCodeInvalid
        {
            get { return _isCodeInvalid; }
            set { SetProperty(ref _isCodeInvalid, value); }
        }

        public Command GetPharmacyCommand { get; }
        public PharmacyCodeViewModel()
        {
            // Runs the lookup. The can-execute check reads IsBusy, which getPharmacyFromCode
            // raises before the service call and lowers on each failure path.
            GetPharmacyCommand = new Command(async () => await getPharmacyFromCode(), () => !IsBusy);
            // The button follows IsBusy, so a second tap cannot start a lookup while one runs.
            PropertyChanged += (sender, e) => { if (e.PropertyName == nameof(IsBusy)) GetPharmacyCommand.ChangeCanExecute(); };
            _isCodeInvalid = false;
        }
        /// <summary>
        /// The code must be non-blank and parse as Int64. "12a" gets the code alert without a
        /// service call, while "0012" is looked up as 12 but stored in App.PharmacyCode and the
        /// preference as the typed text "0012".
        /// </summary>
        public async Task getPharmacyFromCode()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                if (string.IsNullOrWhiteSpace(pharmacyCode) || !Int64.TryParse(pharmacyCode, out _))
                {
                    IsBusy = false;

                    await Application.Current.MainPage.DisplayAlert("", AppLanguage.pharmacy_code_alert, AppLanguage.okay);
                    return;
                }
                IsBusy = true;
                try
                {

                    // Make a call to the Web API here using the Pharmacy code; Task.Run waits for the
                    // inner task, so its failure reaches the catch below.
                    await Task.Run(async () =>
                    {
                        AppData response = await App.WelrerioService.Pharmacy.GetAppDataAsync(Int64.Parse(this.pharmacyCode), 0);
                        // The result is handled on the main thread because it changes pages and
                        // shows alerts. This block is queued, so the outer await can finish before
                        // it runs, and an exception thrown inside it does not reach the catch
                        // below.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // A null response or one without a pharmacy is treated like a badly
                            // formed code and gets the same alert.
                            if (response != null && response.Pharmacy != null)
                            {
                                // An inactive pharmacy stops here, before anything is stored, so
                                // the previous App.AppData and saved code stay as they were.
                                if (!response.Setting.Active)
                                {
                                    IsBusy = false;
                                    await Application.Current.MainPage.DisplayAlert("", AppLanguage.pharmacy_inactive_alert, AppLanguage.okay);
                                    return;
                                }

                                // Must be assigned before RegisterDevice, which reads
                                // App.AppData.Pharmacy.RelationNumber.
                                App.AppData = response;

                                App.PharmacyCode = this.pharmacyCode;

                                // Save these values in persistent storage
                                Preferences.Set("PharmacyCode", this.pharmacyCode);
                                //Token updation and registration
                                RegisterDevice();

                                // RegisterDevice only queued its work, so it runs after this block
                                // and can find the HomePage it refreshes at the end. IsBusy is not
                                // lowered on this path.
                                Application.Current.MainPage = new NavigationPage(new HomePage());
                            }
                            else
                            {
                                IsBusy = false;

                                await Application.Current.MainPage.DisplayAlert("", AppLanguage.pharmacy_code_alert, AppLanguage.okay);
                            }
                        });
                    });
                }
                catch (Exception)
                {
                    // Reached when GetAppDataAsync fails inside Task.Run; IsBusy is lowered so the
                    // command can run again.
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert("", AppLanguage.unexpected_error, AppLanguage.okay);
                }
            }
            else
            {
                // Without a connection neither the code check nor IsBusy is touched.
                await Application.Current.MainPage.DisplayAlert("", AppLanguage.no_internet_alert, AppLanguage.okay);
            }
        }
        /// <summary>
        /// async void with all its work queued on the main thread, so callers cannot await it and
        /// it returns before registration or message loading happens. The "Token" preference is
        /// written only after a successful RegisterAsync, so a failed or skipped registration is
        /// tried again on the next call.
        /// </summary>
        public async void RegisterDevice()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {

                String OldToken = Preferences.Get("Token", default(string));
                if (OldToken == null && !String.IsNullOrEmpty(App.Token))
                {
                    // Register new record as current account doesn't knwo about this device
                    long? pharmacyRelationNumber = App.AppData.Pharmacy.RelationNumber <= 0 ? null : (long?)App.AppData.Pharmacy.RelationNumber;
                    var registration = new DeviceRegistration { PatientNumber= App.PatientNumberMemory,
                        PharmacyRelation = pharmacyRelationNumber,
                        Token = App.Token,
                        OldToken = OldToken
                    };

                    // After the alert the method still goes on to the message preload below.
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("", AppLanguage.no_internet_alert, AppLanguage.okay);
                    }
                    else
                    {
                        // Call the Web API 
                        RegistrationResponse response = await App.WelrerioService.Pharmacy.RegisterAsync(registration);
                        //Save the response
                        if (response != null && response.IsSuccess)
                        {
                            Preferences.Set("Token", App.Token);
                        }
                    }
                }
                else if (!String.IsNullOrEmpty(App.Token))
                {
                    // Reached when a token is already stored; nothing is sent unless App.Token
                    // differs from it.
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("", AppLanguage.no_internet_alert, AppLanguage.okay);
                    }
                    else
                    {
                        // Token has been updated in Device
                        if (OldToken != App.Token)
                        {
                            Int64 relationNumber = App.AppData.Pharmacy.RelationNumber;
                            // Call Unregister operation first
                            await App.WelrerioService.Pharmacy.UnregisterAsync(OldToken);

                            long? pharmacyRelationNumber = relationNumber <= 0 ? null : (long?)relationNumber;
                            var registration = new DeviceRegistration
                            {
                                PatientNumber= App.PatientNumberMemory,
                                PharmacyRelation = pharmacyRelationNumber,
                                Token = App.Token,
                                OldToken = OldToken
                            };

                            // OldToken carries the replaced token alongside the new one. The
                            // result of UnregisterAsync is not checked before this call.
                            RegistrationResponse response = await App.WelrerioService.Pharmacy.RegisterAsync(registration);
                            //Save the response
                            if (response != null && response.IsSuccess)
                            {
                                Preferences.Set("Token", App.Token);
                            }
                        }
                    }
                }
                // Preload messages 
                MessageBatch loadedMessageBatch = await App.WelrerioService.Pharmacy.GetAllMessages(App.AppData.Pharmacy.RelationNumber, 0);
                

                // The list is rebuilt on each call. Messages from the service come first, then
                // local database messages are appended after them without comparing the two sets.
                App.MessageList = new List<Message>();
                foreach (Message message in loadedMessageBatch.Messages)
                {
                    App.MessageList.Add(message);
                }
                App.database = await MessageDatabase.Instance;
                var localMessages = await App.database.GetItemsAsync();
                foreach (Message message in localMessages)
                {
                    App.MessageList.Add(message);
                }
                App.LoadingCompleted = true;
                // The home page is shown before the messages are in.
                ((Application.Current.MainPage as NavigationPage)?.CurrentPage as HomePage)?.UpdateNotificationCount();
            });

        }
    }
}
