/*
 * A bindable view model for one medicine line, built from a MedicineRequestLine. The constructor
 * copies each field of the line through a property setter. Every setter goes through
 * BaseModel.SetProperty, so all changes take that one path. StatusString and IsStopped are
 * computed from Status, and their empty setters mean a value written by a binding is discarded.
 * IsSelected combines the stored selection flag with availability, so a line is reported selected
 * only while its Status is Available.
 */
using System;
using System.Drawing;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace welrerio.model
{
    public class MedicineLineModel : BaseModel
    {
        /// <summary>
        /// Backing fields are public, so code that writes them directly skips SetProperty.
        /// </summary>
        public string _quantity;
        public string _unit;
        public string _dosage;
        public string _gpkCode;
        public long _repeatNumber;
        public string _hpkCode;
        public string _medicineName;
        public DateTime _recipeDate;
        public bool _checked;
        public MedicineRequestLineStatus _status;
        public Color _statusBg;
        public Color _statusColor;
        /// <summary>
        /// Starts as an empty string rather than null; the constructor still overwrites it.
        /// </summary>
        public string _remarks = "";
        /// <summary>
        /// Defaults to true, but the IsSelected getter also requires the Available status.
        /// </summary>
        public bool _isSelected = true;
        public string Quantity
        {
            get => _quantity;
            set => SetProperty(ref _quantity, value);
        }
        public string Unit
        {
            get => _unit;
            set => SetProperty(ref _unit, value);
        }
        public string Dosage
        {
            get => _dosage;
            set => SetProperty(ref _dosage, value);
        }
        public string GpkCode
        {
            get => _gpkCode;
            set => SetProperty(ref _gpkCode, value);
        }
        public long RepeatNumber
        {
            get => _repeatNumber;
            set => SetProperty(ref _repeatNumber, value);
        }
        public string HpkCode
        {
            get => _hpkCode;
            set => SetProperty(ref _hpkCode, value);
        }
        public string MedicineName
        {
            get => _medicineName;
            set => SetProperty(ref _medicineName, value);
        }
        public DateTime RecipeDate
        {
            get => _recipeDate;
            set => SetProperty(ref _recipeDate, value);
        }
        public string Remarks
        {
            get => _remarks;
            set => SetProperty(ref _remarks, value);
        }
        public bool Checked
        {
            get => _checked;
            set => SetProperty(ref _checked, value);
        }
        public MedicineRequestLineStatus Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        /// <summary>
        /// Read-only in effect: the getter maps Status to a localized text and the setter ignores
        /// the value.
        /// </summary>
        public string StatusString
        {
            get => getStatusString();
            set { }
        }

        public Color StatusBg
        {
            get => _statusBg;
            set => SetProperty(ref _statusBg, value);
        }

        public Color StatusColor
        {
            get => _statusColor;
            set => SetProperty(ref _statusColor, value);
        }

        /// <summary>
        /// The setter stores the raw flag, while the getter ANDs it with IsAvailable. For example,
        /// with _isSelected true and Status Requested, IsSelected reads false; once Status becomes
        /// Available it reads true again without being set.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected && IsAvailable;
            set => SetProperty(ref _isSelected, value);
        }

        public bool IsAvailable => Status == MedicineRequestLineStatus.Available;

        /// <summary>
        /// Copies one server line. isSelected is supplied by the caller because the line itself
        /// carries no selection flag.
        /// </summary>
        public MedicineLineModel(MedicineRequestLine line, bool isSelected)
        {
            Quantity = line.Quantity;
            RecipeDate = line.RecipeDate;
            // The line's own remark wins when it is non-empty. Otherwise a value saved in
            // Xamarin.Essentials Preferences under the medicine name is used, with "" when no such
            // key exists.
            Remarks = !string.IsNullOrEmpty(line.Remarks) ? line.Remarks : Preferences.Get(line.MedicineName, "");
            RepeatNumber = line.RepeatNumber;
            Unit = line.Unit;
            Checked = line.Checked;
            Dosage = line.Dosage;
            // Assigned before Status, but IsSelected is evaluated when read, so this order does
            // not change the result.
            IsSelected = isSelected;
            GpkCode = line.GpkCode;
            HpkCode = line.HpkCode;
            Status = line.Status;
            MedicineName = line.MedicineName;
            StatusColor = line.StatusColor;
            StatusBg = line.StatusBg;
        }

        /// <summary>
        /// Maps each status to a resource string in an if-else chain. Stopped and any value not
        /// tested above, including an undefined numeric cast, fall through to StatusStopped.
        /// </summary>
        public string getStatusString()
        {
            if (Status == MedicineRequestLineStatus.Available)
                return welrerio.Resources.AppLanguage.StatusAvailable;
            else if (Status == MedicineRequestLineStatus.AvailableProActive)
                return welrerio.Resources.AppLanguage.StatusAvailableProActive;
            else if (Status == MedicineRequestLineStatus.Expired)
                return welrerio.Resources.AppLanguage.StatusExpired;
            else if (Status == MedicineRequestLineStatus.None)
                return welrerio.Resources.AppLanguage.StatusNone;
            else if (Status == MedicineRequestLineStatus.Requested)
                return welrerio.Resources.AppLanguage.StatusRequested;
            else if (Status == MedicineRequestLineStatus.RequestedProActive)
                return welrerio.Resources.AppLanguage.StatusRequestedProActive;
            else if (Status == MedicineRequestLineStatus.RequestFailed)
                return welrerio.Resources.AppLanguage.StatusRequestFailed;
            else if (Status == MedicineRequestLineStatus.RuledOut)
                return welrerio.Resources.AppLanguage.StatusRuledOut;
            else
                return welrerio.Resources.AppLanguage.StatusStopped;
        }

        /// <summary>
        /// Computed from Status; like StatusString, the empty setter discards any assignment.
        /// </summary>
        public bool IsStopped
        {
            get => Status == MedicineRequestLineStatus.Stopped;
            set { }
        }

    }
}
