namespace welrerio.model
{
    public enum MedicineRequestLineStatus
    {
        /// <summary>
        /// Local only: the line has not been acted on yet, and the server never sends this value.
        /// </summary>
        None,                   // Nog niets mee gebeurd, lokale status, server wordt dit nooit zien
        Requested,              // Aangevraagd bij apotheek
        RequestedProActive,     // Aangevraagd bij apotheek als proactive
        RequestFailed,          // Aanvraag mislukt bij apotheek
        Available,              // Beschikbaar bij apotheek
        AvailableProActive,     // Beschikbaar bij apotheek, proactive
        Expired,                // Verlopen bij loketapotheek
        /// <summary>
        /// Ruled out because the minimum quantity is not met or the item or pharmacy is excluded.
        /// </summary>
        RuledOut,               // Niet beschikbaar bij loketapotheek vanwege niet voldoen minimale benodigde hoeveelheid, vanwege uitsluitingscriteria artikel of vanwege uitsluitingscriteria apotheek
        Stopped                 // Gestopt bij apotheek
    }
 }
