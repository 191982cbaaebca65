/*
 * Serializable appointment request that identifies the patient, pharmacy, practice and chosen
 * slot.
 */
using System;

namespace welrerio.Model
{
    /// <summary>
    /// Plain public fields with no JSON attributes, so Newtonsoft writes them under these member
    /// names.
    /// </summary>
    [Serializable]
    public class AddAppointmentRequest
    {
        public long repeatNumber;
        public int birthYear;
        public int pharmacyNumber;
        public string name;
        public long patientId;
        public string reason;
        public string email;
        public string practiceAGB;
        public string slotId;
    }
}
