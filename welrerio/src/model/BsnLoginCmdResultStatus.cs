/*
 * Result codes of a BSN or patient login, carried in PatientDossier.Status.
 */
namespace welrerio.model
{
    public enum BsnLoginCmdResultStatus
    {
        Succesvol = 0,
        OnbekendApotheeknummer = 1,
        AisCombinatieNietJuist = 2,
        AisInterneFout = 3,
        AisPatientLoginCombinatieNietJuist = 4,
        AisCombinatieSingleNietJuist = 5,
        /// <summary>
        /// PatientDossier's constructor starts at AisInterneFout, not Succesvol, until a response
        /// overwrites it.
        /// </summary>
        OnverwachteFout = 999
    }

}
