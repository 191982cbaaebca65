/*
 * Contract for platform code that supplies the API key and salt, and adds platform-specific
 * headers to an outgoing request.
 */
using System.Net.Http;

namespace welrerio
{
	public interface APIDependencyServices
	{
		string GetApiKey();
		string GetSalt();
        void GetPlatformSpecificHeaders(HttpRequestMessage request);
	}
}
