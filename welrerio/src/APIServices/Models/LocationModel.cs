/*
 * Wraps a Location as a bindable object. The constructor copies each Location value through its
 * property setter, and each setter calls SetProperty from BaseModel. It also adds two view-state
 * flags, IsSelected and Show, that the Location does not carry. Address is not stored: it is
 * rebuilt on each read from four of the copied parts.
 */
using welrerio.model;
using welrerio.ViewModels;

namespace welrerio.APIServices.Models
{
    /// <summary>
    /// Bindable copy of a Location; each setter goes through SetProperty so bound views update.
    /// </summary>
    public class LocationModel : BaseModel
    {
        /// <summary>
        /// The fields are public, but a direct write to one skips SetProperty, so change values
        /// through the properties instead.
        /// </summary>
        public string _name;
        public int _locationNumber;
        public string _zipCode;
        public string _street;
        public string _houseNumber;
        public string _houseNumberAppendix;
        public string _city;
        public string _telephone;
        public string _email;
        public string _website;
        /// <summary>
        /// The seven opening-hours values stay as strings exactly as the Location holds them, and
        /// nothing here parses them.
        /// </summary>
        public string _openingMonday;
        public string _openingTuesday;
        public string _openingWednesday;
        public string _openingThursday;
        public string _openingFriday;
        public string _openingSaturday;
        public string _openingSunday;
        /// <summary>
        /// The last two fields hold view state rather than location data.
        /// </summary>
        public bool _isSelected;
        public bool _show;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        public int LocationNumber
        {
            get { return _locationNumber; }
            set { SetProperty(ref _locationNumber, value); }
        }
        public string ZipCode
        {
            get { return _zipCode; }
            set { SetProperty(ref _zipCode, value); }
        }
        public string Street
        {
            get { return _street; }
            set { SetProperty(ref _street, value); }
        }
        public string HouseNumber
        {
            get { return _houseNumber; }
            set { SetProperty(ref _houseNumber, value); }
        }
        public string HouseNumberAppendix
        {
            get { return _houseNumberAppendix; }
            set { SetProperty(ref _houseNumberAppendix, value); }
        }
        public string City
        {
            get { return _city; }
            set { SetProperty(ref _city, value); }
        }
        public string Telephone
        {
            get { return _telephone; }
            set { SetProperty(ref _telephone, value); }
        }
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }
        public string Website
        {
            get { return _website; }
            set { SetProperty(ref _website, value); }
        }
        public string OpeningMonday
        {
            get { return _openingMonday; }
            set { SetProperty(ref _openingMonday, value); }
        }
        public string OpeningTuesday
        {
            get { return _openingTuesday; }
            set { SetProperty(ref _openingTuesday, value); }
        }
        public string OpeningWednesday
        {
            get { return _openingWednesday; }
            set { SetProperty(ref _openingWednesday, value); }
        }
        public string OpeningThursday
        {
            get { return _openingThursday; }
            set { SetProperty(ref _openingThursday, value); }
        }
        public string OpeningFriday
        {
            get { return _openingFriday; }
            set { SetProperty(ref _openingFriday, value); }
        }
        public string OpeningSaturday
        {
            get { return _openingSaturday; }
            set { SetProperty(ref _openingSaturday, value); }
        }
        public string OpeningSunday
        {
            get { return _openingSunday; }
            set { SetProperty(ref _openingSunday, value); }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
        public bool Show
        {
            get { return _show; }
            set { SetProperty(ref _show, value); }
        }
        /// <summary>
        /// Returns an empty string if any of the four parts is null; HouseNumberAppendix is never
        /// part of it.
        /// </summary>
        public string Address
        {
            get
            {
                // Only null is checked, so empty strings pass: HouseNumber "" with Street "Main
                // Street", ZipCode "1234AB" and City "Town" gives " , Main Street, 1234AB, Town".
                if (HouseNumber == null || Street == null || ZipCode == null || City == null)
                {
                    return "";
                }
                // The house number is followed by " , " with a space on both sides, e.g. "12 ,
                // Main Street, 1234AB, Town".
                return HouseNumber + " , " + Street + ", " + ZipCode + ", " + City;
            }
        }

        /// <summary>
        /// location is read without a null check, so a null argument throws NullReferenceException
        /// on the first assignment. Values are copied one by one, so reassigning a Location
        /// property later does not change this model.
        /// </summary>
        public LocationModel(Location location, bool isSelected, bool show)
        {
            Name = location.Name;
            Street = location.Street;
            Telephone = location.Telephone;
            Website = location.Website;
            ZipCode = location.ZipCode;
            City = location.City;
            Email = location.Email;
            LocationNumber = location.LocationNumber;
            HouseNumber = location.HouseNumber;
            HouseNumberAppendix = location.HouseNumberAppendix;
            OpeningMonday = location.OpeningMonday;
            OpeningTuesday = location.OpeningTuesday;
            OpeningWednesday = location.OpeningWednesday;
            OpeningThursday = location.OpeningThursday;
            OpeningFriday = location.OpeningFriday;
            OpeningSaturday = location.OpeningSaturday;
            OpeningSunday = location.OpeningSunday;
            // The two flags come from the caller, not the Location, so one Location can back
            // several models with different selection and visibility.
            IsSelected = isSelected;
            Show = show;

        }



    }


}
