/*
 * Modules an application or pharmacy can have enabled.
 */
namespace welrerio.APIServices.Models
{
    /// <summary>
    /// Each value is a distinct power of two, so several modules can be OR-ed into one integer, as
    /// Pharmacy.Modules holds them.
    /// </summary>
    public enum ApplicatieModule
    {
        TelveDor = 0x0001,
        LSExtra_Web = 0x0002,
        App = 0x0004,
        Valid = 0x0008,
        TwoComply = 0x0010,
        Reminders = 0x0020,
        LSExtra_App = 0x0040,
        RemindersSynchronisatie = 0x0080,
        Medicheck = 0x0100,
        CM = 0x0200,
        Medstone = 0x0400,
        MedXpert = 0x0800,
        Kijksluiter = 0x1000,
        ApotheekCoach = 0x2000
    }
}
