/*
 * Gender values, stored on PatientDossier.Gender as explicit integers 0 to 2.
 */
namespace welrerio.APIServices.Models
{
    public enum Geslacht
    {
        Man = 0,
        Vrouw = 1,
        Onbekend = 2
    }

}
