/*
 * Result codes returned when a medicine request is added; numbers are explicit.
 */
namespace welrerio.model
{
    public enum AddAanvraagCmdResultStatus
    {
        AanvraagGelukt = 0,
        OnbekendApotheeknummer = 1,
        AlAangevraagd = 2,
        HerhaalregelBestaatNiet = 3,
        MedicijnUitsluiting = 4,
        GeenHuisartsAgb = 5,
        InvalidPatientDossierXml = 6,
        AisCombinatieNietJuist = 7,
        AisDatumOverschreden = 8,
        AisInterneFout = 9,
        AisOudeAanvraagOnverwerkt = 10,
        OngeldigHerhaalnummer = 11,
        GestopteMedicatie = 12,
        /// <summary>
        /// Values 13 and 14 are not defined, so casting 13 yields an enum value that has no name.
        /// </summary>
        PatientNotAllowed = 15,
        OnverwachteFout = 999
    }

}
