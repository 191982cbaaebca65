/*
 * A selectable pickup location whose name, address and selection flag are set through the
 * inherited SetProperty.
 */
using welrerio.ViewModels;

namespace welrerio.APIServices.Models
{
    [System.Serializable]
    class PickupLocations : BaseViewModel
    {
        /// <summary>
        /// These backing fields are public, and assigning them directly skips SetProperty.
        /// </summary>
        public string _Name;
        public string _Address;
        public bool _IsSelected;

        public string Name
        {
            get => this._Name;
            set => SetProperty(ref _Name, value);
        }
        public string Address
        {
            get => this._Address;
            set => SetProperty(ref _Address, value);
        }
        public bool IsSelected
        {
            get => this._IsSelected;
            set => SetProperty(ref _IsSelected, value);
        }

    }
}
