/*
 * Success flag for device registration calls, plus a result type with no members.
 */
namespace welrerio.APIServices.Models
{
    public class RegistrationResponse
    {
        public bool IsSuccess { get; set; }
    }
    public class SeveralRequestResult
    {
    }
}
