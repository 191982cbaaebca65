/*
 * Holds the API base address and pharmacy client, and can rebuild the HTTP client or replace the
 * token.
 */
using welrerio.APIServices.Pharmacy;

using System;
using System.Net.Http;

namespace welrerio.APIServices.WebServices
{
    public interface IWelrerioService
    {
        Uri BaseUri { get; set; }
        IPharmacyService Pharmacy { get; }

        void RenewHttpClient();
        void UpdateToken(string token);
    }
}
