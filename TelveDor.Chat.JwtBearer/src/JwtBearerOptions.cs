/*
 * Settings JwtBearerFactory signs tokens with: key, issuer, audience, lifetime in minutes.
 */
namespace TelveDor.Chat.JwtBearer
{
    public class JwtBearerOptions
    {
        public string SigningKey { get; set; }
        public string Issuer { get; set; }
        public string Audience { get; set; }
        public int ExpireInMinutes { get; set; }
    }
}
