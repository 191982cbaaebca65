/*
 * Holds the ordering screen's state: medicine lines from App.patientDossier, built only in the
 * several-medicines login mode, and the pharmacy's pickup locations from App.AppData, with an
 * optional delivery entry appended after them. The selected location and medicine rows are
 * mirrored into preferences, "SelectedPickupLocation" as an index and "SelectedMedicineRows" as
 * pipe-separated row indices, so a rebuilt screen restores them. updateList has to run first,
 * because the other methods index into the lists it builds. The place-order methods leave their
 * service result in App.ResultSingle or App.ResultSeveral, or null when nothing was sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using welrerio.APIServices.Models;
using welrerio.Data;
using welrerio.model;
using welrerio.Model;
using welrerio.Resources;
using welrerio.Theme;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Connectivity;
using Device = Xamarin.Forms.Device;
using Application = Xamarin.Forms.Application;
using Location = welrerio.model.Location;

namespace welrerio.ViewModels
{
    class SelectPharmacyViewModel: BaseViewModel
    {
        private ObservableCollection<LocationModel> _pickupLocations;
        private ObservableCollection<MedicineLineModel> _medicinesList;
        /// <summary>
        /// Layout heights derived from row counts: 60 per medicine row and 55 per location row.
        /// </summary>
        private double _locationStackHeight;
        private double _medicineStackHeight;
        /// <summary>
        /// Restored from the preference that updateSelectedPharmacy writes as a plain integer. A
        /// missing key gives 0, and a stored value that is not an integer makes int.Parse throw
        /// during construction.
        /// </summary>
        public int SelectedIndex = int.Parse(Xamarin.Essentials.Preferences.Get("SelectedPickupLocation", "0"));
        /// <summary>
        /// Counts rows toward AllSelected while a selection is restored. Rows that are not
        /// available are counted too, so the total can be compared with MedicinesList.Count.
        /// </summary>
        public int SelectedIndexCount;
        public bool _allSelected;
        private bool isAnyUnAvailable;
        public string _selectedPharmacyName;
        public bool _placeOrderFlag;

        public ObservableCollection<LocationModel> PickupLocationsList
        {
            get => _pickupLocations;
            set => SetProperty(ref _pickupLocations, value);
        }

        public ObservableCollection<MedicineLineModel> MedicinesList
        {
            get => _medicinesList;
            set => SetProperty(ref _medicinesList, value);
        }

        public bool AllSelected
        {
            get => _allSelected;
            set => SetProperty(ref _allSelected, value);
        }

        public double MedicineStackHeight
        {
            get => _medicineStackHeight;
            set => SetProperty(ref _medicineStackHeight, value);
        }

        public double LocationStackHeight
        {
            get => _locationStackHeight;
            set => SetProperty(ref _locationStackHeight, value);
        }
        public string SelectedPharmacyName
        {
            get => _selectedPharmacyName;
            set => SetProperty(ref _selectedPharmacyName, value);
        }

        public bool PlaceOrderFlag
        {
            get => _placeOrderFlag;
            set => SetProperty(ref _placeOrderFlag, value);
        }

        public SelectPharmacyViewModel()
        {
        }

        /// <summary>
        /// Rebuilds both lists and restores the selection. Medicine rows are rebuilt only in
        /// LoginMode.Several; in other modes MedicinesList keeps its earlier value, which may be
        /// null.
        /// </summary>
        public void updateList()
        {
            // Update Medicine List
            if (App.loginMode == Enums.LoginMode.Several)
            {
                MedicinesList = new ObservableCollection<MedicineLineModel>();
                bool anyAvailable = false;
                foreach (MedicineRequestLine medicine in App.patientDossier.MedicineLines)
                {
                    bool isAvailable;
                    // Only Stopped makes a line unavailable; every other status, including Expired
                    // and RequestFailed, counts as available for PlaceOrderFlag.
                    isAvailable = medicine.Status == MedicineRequestLineStatus.Stopped ? false : true;
                    if (isAvailable)
                    {
                        anyAvailable = true;
                    }
                    // Statuses fall into three coloured groups. Available gets transparent colours
                    // here, and a status in none of the branches keeps whatever colours the line
                    // already had.
                    if (medicine.Status == MedicineRequestLineStatus.AvailableProActive || 
                        medicine.Status == MedicineRequestLineStatus.RequestedProActive || medicine.Status == MedicineRequestLineStatus.Requested)
                    {
                        medicine.StatusColor = Color.FromHex("#61A735");
                        medicine.StatusBg = Color.FromHex("#E1EDD9");
                    }
                    else if (medicine.Status == MedicineRequestLineStatus.RuledOut || medicine.Status == MedicineRequestLineStatus.Stopped)
                    {
                        medicine.StatusBg = Color.FromHex("#EBC596");
                        medicine.StatusColor = Color.FromHex("#EB6E2A");
                    }
                    else if (medicine.Status == MedicineRequestLineStatus.Expired || medicine.Status == MedicineRequestLineStatus.RequestFailed)
                    {
                        medicine.StatusBg = Color.FromHex("#EBA1A8");
                        medicine.StatusColor = Color.FromHex("#FF0000");
                    }
                    else if (medicine.Status == MedicineRequestLineStatus.Available)
                    {
                        medicine.StatusBg = Color.Transparent;
                        medicine.StatusColor = Color.Transparent;
                    }
                    // A line starts unchecked; the default or saved selection below checks it.
                    MedicinesList.Add(new MedicineLineModel(medicine, false));
                }
                // Ordering is offered when at least one line is not Stopped; an empty dossier
                // gives false.
                if (anyAvailable)
                {
                    PlaceOrderFlag = true;
                }
                else
                {
                    PlaceOrderFlag = false;
                }
                // For example, 4 lines give a height of 240.
                MedicineStackHeight = MedicinesList.Count * 60;
            }

            // Update PickupList
            PickupLocationsList = new ObservableCollection<LocationModel>();
            foreach (Location location in App.AppData.Pharmacy.Locations)
            {
                PickupLocationsList.Add(new LocationModel(location, false, true));
            }


            // The delivery entry is appended after every location, and getOrderMode and the
            // place-order methods recognise it by that position. Its name is "Deliver" only when
            // the "AppLanguage" preference is "en-US", otherwise "Bezorgen".
            if (App.AppData.Pharmacy.DeliveryPossible)
            {
                Location location = new Location();
                location.Name = Preferences.Get("AppLanguage", "nl-NL") == "en-US" ? "Deliver" : "Bezorgen";
                location.Address = "";
                PickupLocationsList.Add(new LocationModel(location, false, false));
                LocationStackHeight += 60;
            }

            // A saved index past the end, for example 3 with only two entries, falls back to the
            // first entry's name.
            if(App.AppData.Pharmacy.Locations != null)
            {
                if(PickupLocationsList.Count > SelectedIndex)
                    SelectedPharmacyName = PickupLocationsList[SelectedIndex].Name;
                else
                    SelectedPharmacyName = PickupLocationsList[0].Name;
            }

            // For example, two locations plus the delivery entry give 3 × 55 = 165.
            LocationStackHeight = PickupLocationsList.Count * 55;
            // Marks the saved location; an out-of-range index marks no entry.
            updateSelectedPharmacy(SelectedIndex);
            // Default checking applies only when no "SelectedMedicineRows" key exists. After
            // HandleSelectAllDrugsTap deselects everything, the key holds an empty string, so the
            // next branch is taken and, as the value is empty, nothing is checked.
            if(App.loginMode == Enums.LoginMode.Several && App.AppData.Setting.MedicinesCheckedByDefault && !Xamarin.Essentials.Preferences.ContainsKey("SelectedMedicineRows"))
            {
                foreach (MedicineLineModel item in MedicinesList)
                {
                    if (item.IsAvailable)
                    {
                        item.IsSelected = true;
                        SelectedIndexCount++;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
                // Set to true even when some rows are unavailable, as those are never checked
                // here.
                AllSelected = true;
            }
            else if(App.loginMode == Enums.LoginMode.Several && Preferences.ContainsKey("SelectedMedicineRows"))
            {
                // get all the selected rows from main page
                string savedRows = Preferences.Get("SelectedMedicineRows", default(string));
                if (!String.IsNullOrEmpty(savedRows))
                {
                    // For example, "0|2" gives the pieces "0" and "2"; Int32.Parse throws on any
                    // piece that is not an integer.
                    String[] rowIndices = savedRows.Split('|');
                    for (int i = 0; i < MedicinesList.Count; i++)
                    {
                        // Counting unavailable rows here lets them count as selected for the
                        // AllSelected test at the end.
                        if (!MedicinesList[i].IsAvailable)
                        {
                            SelectedIndexCount++;
                        }
                        for (int j = 0; j < rowIndices.Length; j++)
                        {
                            // A row whose index is listed is checked and the inner loop stops; a
                            // listed index beyond the list never matches. Example: three rows,
                            // with row 1 Stopped and "0|2" saved, give a count of 1 + 2 = 3, equal
                            // to MedicinesList.Count.
                            if (i == Int32.Parse(rowIndices[j]))
                            {
                                MedicinesList[i].IsSelected = true;
                                SelectedIndexCount++;
                                break;
                            }
                            else
                            {
                                MedicinesList[i].IsSelected = false;
                            }
                        }
                    }
                    // This branch only raises AllSelected and never clears it, so otherwise it
                    // keeps its earlier value.
                    if (MedicinesList.Count == (SelectedIndexCount))
                    {
                        AllSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles one row, then recomputes AllSelected over available rows only and rewrites the
        /// saved row indices from every checked row. The medicine must be an item of MedicinesList,
        /// because IndexOf returns -1 otherwise and the indexer throws.
        /// </summary>
        public void UnselectMedicine(MedicineLineModel medicine)
        {
            // update isSelected
            int index = MedicinesList.IndexOf(medicine);
            MedicinesList[index].IsSelected = !MedicinesList[index].IsSelected;

            // Check allSelected
            bool allSelected = true;
            String ids = String.Empty;
            int i = 0;

            foreach (MedicineLineModel item in MedicinesList)
            {
                if (item.IsAvailable && !item.IsSelected)
                {
                    allSelected = false;
                }
                
                // Builds the pipe-separated list; for example, rows 1 and 3 checked give "1|3".
                if(item.IsSelected)
                {
                    if(ids == String.Empty)
                    {
                        ids += i;
                    }
                    else
                    {
                        ids += $"|{i}";
                    }
                    
                }
                i++;
            }
            AllSelected = allSelected;

            // With nothing checked the key is removed rather than set empty, so the next
            // updateList may apply default checking again.
            if (ids.Length > 0)
            {
                Preferences.Set("SelectedMedicineRows", ids);
            }
            else
            {
                Preferences.Remove("SelectedMedicineRows");
            }
        }

        /// <summary>
        /// Marks only the entry at index and saves it as the selected location. An index outside
        /// the list leaves every entry unmarked, and SelectedIndex and the preference unchanged.
        /// </summary>
        public void updateSelectedPharmacy(int index)
        {
            for (int i = 0; i < PickupLocationsList.Count; i++)
            {
                if (i == index)
                {
                    SelectedIndex = i;
                    Xamarin.Essentials.Preferences.Set("SelectedPickupLocation", $"{i}");
                    PickupLocationsList[i].IsSelected = true;
                }
                else
                {
                    PickupLocationsList[i].IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Acts as a toggle on AllSelected. Deselecting keeps the key with an empty value, which
        /// blocks default checking in updateList. Selecting checks only available rows; for
        /// example, with row 1 of three unavailable the saved value is "0|2".
        /// </summary>
        public void HandleSelectAllDrugsTap()
        {
            if (MedicinesList != null && MedicinesList.Count > 0)
            {
                if (AllSelected)
                {
                    // Deselect everything
                    foreach (MedicineLineModel medicine in MedicinesList)
                    {
                        medicine.IsSelected = false;
                    }
                    AllSelected = false;
                    SelectedIndexCount = 0;
                    Preferences.Set("SelectedMedicineRows", "");
                }
                else
                {
                    // Select All
                    string selectedRows = "";
                    for (int i = 0; i < MedicinesList.Count; i++)
                    {
                        if (MedicinesList[i].IsAvailable)
                        {
                            if (!String.IsNullOrEmpty(selectedRows))
                            {
                                selectedRows += "|" + i;
                            }
                            else
                            {
                                selectedRows = i+"";
                            }
                            MedicinesList[i].IsSelected = true;
                        }
                        else
                        {
                            MedicinesList[i].IsSelected = false;
                        }
                    }
                    // Set to the full row count, matching updateList's rule that unavailable rows
                    // count toward the total.
                    SelectedIndexCount = MedicinesList.Count;
                    AllSelected = true;
                    Preferences.Set("SelectedMedicineRows", selectedRows);
                }

            }
        }

        /// <summary>
        /// Toggles one row only; unlike UnselectMedicine it updates neither AllSelected nor the
        /// saved rows.
        /// </summary>
        public void updateMedicine(int index)
        {
            MedicinesList[index].IsSelected = !MedicinesList[index].IsSelected;
        }

        /// <summary>
        /// True when the last list entry is selected. It checks only the position, so without
        /// delivery the last pickup location also returns true.
        /// </summary>
        public bool getOrderMode()
        {
            if (SelectedIndex == (PickupLocationsList.Count - 1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Falls back to the first entry when the saved index is past the end, matching the name
        /// chosen in updateList; an empty list throws.
        /// </summary>
        public LocationModel getSelectedPharmacy()
        {
            return PickupLocationsList[PickupLocationsList.Count>SelectedIndex?SelectedIndex:0];
        }
        /// <summary>
        /// Rebuilds only the medicine rows, whatever the login mode, and leaves selection state and
        /// preferences alone. It differs from updateList by giving Available lines an opaque colour
        /// pair and by passing each line's availability into MedicineLineModel.
        /// </summary>
        public void UpdateMedicineList()
        {
            MedicinesList = new ObservableCollection<MedicineLineModel>();
            bool anyAvailable = false;
            foreach (MedicineRequestLine medicine in App.patientDossier.MedicineLines)
            {
                bool isAvailable;
                isAvailable = medicine.Status == MedicineRequestLineStatus.Stopped ? false : true;
                if (isAvailable)
                {
                    anyAvailable = true;
                }
                if (medicine.Status == MedicineRequestLineStatus.AvailableProActive ||
                    medicine.Status == MedicineRequestLineStatus.RequestedProActive || medicine.Status == MedicineRequestLineStatus.Requested)
                {
                    medicine.StatusColor = Color.FromHex("#61A735");
                    medicine.StatusBg = Color.FromHex("#E1EDD9");
                }
                else if (medicine.Status == MedicineRequestLineStatus.RuledOut || medicine.Status == MedicineRequestLineStatus.Stopped)
                {
                    medicine.StatusBg = Color.FromHex("#EBC596");
                    medicine.StatusColor = Color.FromHex("#EB6E2A");
                }
                else if (medicine.Status == MedicineRequestLineStatus.Expired || medicine.Status == MedicineRequestLineStatus.RequestFailed)
                {
                    medicine.StatusBg = Color.FromHex("#EBA1A8");
                    medicine.StatusColor = Color.FromHex("#FF0000");
                }
                else if (medicine.Status == MedicineRequestLineStatus.Available)
                {
                    medicine.StatusBg = Color.FromHex("#ffffff");
                    medicine.StatusColor = Color.FromHex("#ffffff");
                }
                MedicinesList.Add(new MedicineLineModel(medicine, isAvailable));
            }
            if (anyAvailable)
            {
                PlaceOrderFlag = true;
            }
            else
            {
                PlaceOrderFlag = false;
            }
            MedicineStackHeight = MedicinesList.Count * 60;
        }

        /// <summary>
        /// Sends one request for App.repeatNumber to the chosen location; IsBusy is raised only
        /// around the service call.
        /// </summary>
        public async Task PlaceOrderSingle()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // No result, so an earlier order is not confirmed again.
                App.ResultSingle = null;
                await Application.Current.MainPage.DisplayAlert("", AppLanguage.no_internet_alert, AppLanguage.okay);
            }
            else
            {
                bool isDelivery = false;
                // Delivery needs both that the pharmacy offers it and that the last entry, the
                // appended delivery entry, is selected.
                if (App.AppData.Pharmacy.DeliveryPossible && SelectedIndex == _pickupLocations.Count - 1)
                {
                    isDelivery = true;
                }

                // The remark comes from the "SingleOrderRemark" preference, empty when unset.
                AddRequest addRequest = new AddRequest
                {
                    pharmacyNumber = App.AppData.Pharmacy.RelationNumber,
                    repeatNumber = App.repeatNumber,
                    birthYear = App.birthYear,
                    locationNumber = getSelectedPharmacy().LocationNumber,
                    deliver = isDelivery,
                    remarks = Xamarin.Essentials.Preferences.Get("SingleOrderRemark", "")
                };
                IsBusy = true;
                App.ResultSingle = await App.WelrerioService.Pharmacy.RequestMedicine(addRequest);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Sends one request per checked row, all in one call, without setting IsBusy.
        /// </summary>
        public async Task PlaceOrderSeveral()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // No result, so an earlier order is not confirmed again.
                App.ResultSeveral = null;
                await Application.Current.MainPage.DisplayAlert("", AppLanguage.no_internet_alert, AppLanguage.okay);
            }
            else
            {
                bool isDelivery = false;
                if (App.AppData.Pharmacy.DeliveryPossible && SelectedIndex == _pickupLocations.Count - 1)
                {
                    isDelivery = true;
                }
                var requests = new List<AddRequest>();
                foreach (MedicineLineModel item in MedicinesList)
                {
                    if (item.IsSelected)
                    {
                        // A row's own remark wins; otherwise the remark saved under the medicine's
                        // name is used.
                        requests.Add(
                            new AddRequest
                            {
                                pharmacyNumber = App.AppData.Pharmacy.RelationNumber,
                                repeatNumber = item.RepeatNumber,
                                birthYear = App.birthYear,
                                locationNumber = getSelectedPharmacy().LocationNumber,
                                deliver = isDelivery,
                                remarks = !String.IsNullOrEmpty(item.Remarks) ? item.Remarks : Xamarin.Essentials.Preferences.Get(item.MedicineName, "")
                            });
                            // The saved remark is cleared once it has been put into a request, so
                            // it goes out only with this order.
                            Xamarin.Essentials.Preferences.Set(item.MedicineName, "");
                    }
                }

                // With no checked rows nothing is sent, and the result is set to null.
                if(requests.Count == 0){
                    await Application.Current.MainPage.DisplayAlert("", AppLanguage.selected_medicine_alert, AppLanguage.okay);
                    App.ResultSeveral = null;
                }
                else
                {
                    App.ResultSeveral = await App.WelrerioService.Pharmacy.RequestMedicine(requests);
                }
            }
        }

    }
}
