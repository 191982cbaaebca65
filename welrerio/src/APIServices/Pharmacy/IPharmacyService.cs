/*
 * Asynchronous pharmacy API used by the app, reached through IWelrerioService.Pharmacy. It covers
 * app data and app-version validity, patient dossiers for single or several repeat requests, and
 * submitting medicine requests one at a time or as a list. It also covers stopping and starting
 * medication, appointment slots and booking, device and mobile-number registration, and fetching
 * and read-marking messages.
 */
using welrerio.APIServices.Models;
using welrerio.Model;

using welrerio.model;

using System.Collections.Generic;
using System.Net.Http;

using System.Threading.Tasks;

namespace welrerio.APIServices.Pharmacy
{
    public interface IPharmacyService
    {
        Task<AppData> GetAppDataAsync(long relationNumber, long lastChange);
        Task<AppValid> IsAppVersionValid();
        Task<PatientDossier> requestMedicineSingle(long relationNumber, long repeatNumber, int birthYear);
        Task<PatientDossier> RequestSeveralMedicine(long relationNumber, long repeatNumber, int birthYear, string bsn);
        /// <summary>
        /// One request in, one result out; the overload below takes a list and returns a list of
        /// results.
        /// </summary>
        Task<AddRequestResult> RequestMedicine(AddRequest request);
        Task<List<AddRequestResult>> RequestMedicine(List<AddRequest> request);
        /// <summary>
        /// StopMedication and StartMedication take the same identifying arguments plus the repeat
        /// number to act on, and return the updated dossier.
        /// </summary>
        Task<PatientDossier> StopMedication(long pharmacyrelationnumber, string bsn, long repeatnumber, int birthyear, long patientnummer, long repeatnumbertostop);
        Task<PatientDossier> StartMedication(long pharmacyrelationnumber, string bsn, long repeatnumber, int birthyear, long patientnummer, long repeatnumbertostart);
        Task<HttpResponseMessage> VerifyMobile(int code);
        Task<GetSlotsModel> GetSlots(long repeatnumber, int birthyear, long pharmacyrelationnumber, string name);
        Task<bool> RequestAppointment(AddAppointmentRequest request);
        Task<RegistrationResponse> RegisterAsync(DeviceRegistration deviceRegistration);
        Task<RegistrationResponse> UnregisterAsync(string token);
        Task<bool> RegisterMobileNumber(string mobileNumber);
        Task<RegistrationResponse> VerifyMobileNumber(string pincode);
        Task<RegistrationResponse> DetachMobileNumber();
        /// <summary>
        /// Returns a MessageBatch whose NotReadIds and Messages describe the messages for the
        /// pharmacy relation.
        /// </summary>
        Task<MessageBatch> GetAllMessages(long pharmacyrelationnumber, long timeoffset);
        Task<bool> ReadMessage(long messageId);
        Task<bool> Logout();
    }
}
