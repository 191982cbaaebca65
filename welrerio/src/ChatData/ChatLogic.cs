/*
 * Talks to a chat web service over REST on behalf of the patient in the current dossier. It
 * creates a chat access token, checks whether a user is online, uploads files, and fetches chat
 * history as a list, an unread count or a PDF. Token builds a JWT from App.patientDossier and
 * App.SelectedUser the first time it is read and caches it. CheckIsOnline, UploadFile and
 * GetChatHistoryAsPDF send that cached token as the bearer header, while the two history-list
 * methods take a token argument from the caller. Each call builds its own RestClient on
 * APIServices.WebServiceConfig.ChatUrl. CheckIsOnline and GetChatHistoryListCount swallow
 * exceptions and return false or 0, while the other calls return null when the response is
 * unsuccessful.
 */
using TelveDor.Chat.JwtBearer;
using TelveDor.Chat.Model;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace welrerio.ChatData
{
    public class ChatLogic
    {
        /// <summary>
        /// Once this holds a value, Token returns it without building a new one, until the setter
        /// replaces it.
        /// </summary>
        private string _token;
        public User LoggedInChatUser;

        public bool FileUploadAllowed { get; set; }

        public string Token
        {
            get
            {
                try
                {
                    if (_token != null)
                    {
                        return _token;
                    }
                    // Both objects supply the token's claims. Returning null without caching means
                    // a later read tries again once they are set.
                    if (App.patientDossier == null || App.SelectedUser == null)
                    {
                        return null;
                    }

                    // The token expires 600 minutes after it is issued.
                    var tokenFactory = new JwtBearerFactory(new JwtBearerOptions
                    {
                        SigningKey = "YOUR_SIGNING_KEY",
                        Issuer = "YOUR_ISSUER",
                        Audience = "YOUR_AUDIENCE",
                        ExpireInMinutes = 600


                    });

                    // The patient is the token's user, identified by the dossier's GuidId and
                    // Naam. The selected user is the session endpoint and the only entry in
                    // EndPoints.
                    _token = tokenFactory.GenerateAccessToken(new User
                    {
                        Id = App.patientDossier.GuidId,
                        Name = App.patientDossier.Naam
                    }, new SessionOptions()
                    {
                        EndPoint = App.SelectedUser.Id,
                        EndPoints = new List<User>
                        {
                           new User
                            {
                                // The selected user's Id appears twice: once as EndPoint and once
                                // as the Id of the single EndPoints entry.
                                Id = App.SelectedUser.Id,
                                Name = App.SelectedUser.Name,
                                FileUploadAllowed = true
                            }
                        }
                    });

                    return _token;
                }
                catch (Exception)
                {

                    // A failure leaves _token null, so the next read retries generation. Until
                    // then, callers send "Bearer " followed by nothing.
                    return null;
                }

            }
            set
            {
                _token = value;
            }
        }

        public bool CheckIsOnline(Guid userId)
        {
            try
            {
                var client = new RestClient(APIServices.WebServiceConfig.ChatUrl);
                var request = new RestRequest("/user/?userid=" + userId, Method.Get);
                request.AddHeader("Authorization", "Bearer " + Token);

                var response = client.Execute(request, CancellationToken.None);
                if (response.IsSuccessful)
                {
                    // The body must parse as a boolean. bool.Parse accepts "true" or "false" in
                    // any case with surrounding whitespace, and anything else throws
                    // FormatException, which the catch turns into false.
                    return bool.Parse(response.Content);
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        public async Task<FileUploadResponse> UploadFile(string filePath)
        {
            var client = new RestClient(APIServices.WebServiceConfig.ChatUrl);
            // The upload is attached to the current hub session through App.HubSessionId.
            var request = new RestRequest("/file" + "?session=" + App.HubSessionId, Method.Post);
            request.AddHeader("Authorization", "Bearer " + Token);
            request.AddHeader("Content-Type", "multipart/form-data");
            request.AddFile("file", filePath);

            var response = await client.ExecuteAsync<List<FileUploadResponse>>(request,
                CancellationToken.None);

            if (response.IsSuccessful)
            {
                // The service answers with a list, and only its first entry is returned.
                return response.Data[0];

            }
            return null;
        }

        public HistoryListResponse GetChatHistoryList(string token, string hubSessionId, int skip = 0, int take = 10)
        {
            var client = new RestClient(APIServices.WebServiceConfig.ChatUrl);
            var request = new RestRequest("/chathistory", Method.Get);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("Authorization", "Bearer " + token);
            request.AddParameter("session", hubSessionId);
            // The request always asks for page 0 of up to 1000 entries starting at index 0.
            request.AddParameter("pageIndex", 0);
            request.AddParameter("pageSize", 1000);
            request.AddParameter("indexFrom", 0);

            var response = client.Execute<HistoryListResponse>(request);
            if (response.IsSuccessful)
            {
                return response.Data;
            }
            return null;

        }

        public int GetChatHistoryListCount(Guid clientId, string token)
        {
            try
            {
                var client = new RestClient(APIServices.WebServiceConfig.ChatUrl);
                var request = new RestRequest("/chathistory/unread", Method.Get);
                request.AddHeader("Authorization", "Bearer " + token);
                request.AddQueryParameter("clientId", clientId.ToString());

                // The response body is deserialized directly as the unread count.
                var response = client.Execute<int>(request);
                if (response.IsSuccessful)
                {
                    return response.Data;
                }

            }
            catch (Exception)
            {

            }

            return 0;
        }

        public File GetChatHistoryAsPDF(Guid sessionId)
        {

            var client = new RestClient(APIServices.WebServiceConfig.ChatUrl);
            var request = new RestRequest("/chathistory/pdf", Method.Get);
            request.AddHeader("Authorization", "Bearer " + Token);

            request.AddParameter("session", sessionId);

            // The PDF response is deserialized into the File model rather than read as raw bytes.
            var response = client.Execute<File>(request);
            if (response.IsSuccessful)
            {
                return response.Data;
            }
            return null;

        }

        public List<Guid> StatusSubscriptions { get; set; } = new List<Guid>();

        public AuthMode AuthMode { get; set; } = AuthMode.Patient;

        public AuthDiscipline AuthDiscipline { get; set; } = AuthDiscipline.MondHygienist;
    }
}
