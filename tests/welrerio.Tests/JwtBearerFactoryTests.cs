/*
 * Checks the tokens made by JwtBearerFactory by validating them with JwtSecurityTokenHandler. Each
 * token carries the user's id and name and the session options as JSON. A token is refused when it
 * is signed with another key or when it has expired.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using TelveDor.Chat.JwtBearer;
using TelveDor.Chat.Model;
using Xunit;

namespace welrerio.Tests
{
    public class JwtBearerFactoryTests
    {
        const string Key = "YOUR_SIGNING_KEY";

        /// <summary>
        /// The endpoint is random, and the single EndPoints entry uses that same id, so the test
        /// checks that the two match.
        /// </summary>
        static string Token(int minutes)
        {
            var factory = new JwtBearerFactory(new JwtBearerOptions { SigningKey = Key, Issuer = "iss", Audience = "aud", ExpireInMinutes = minutes });
            var endpoint = Guid.NewGuid();
            return factory.GenerateAccessToken(new User { Id = Guid.Parse("11111111-2222-3333-4444-555555555555"), Name = "Jan" },
                new SessionOptions { EndPoint = endpoint, EndPoints = { new User { Id = endpoint, Name = "Apotheker" } } });
        }

        /// <summary>
        /// MapInboundClaims = false keeps claim names such as "sub" and "name" as written.
        /// ClockSkew zero removes the usual five-minute tolerance, so a token that expired a minute
        /// ago is refused at once.
        /// </summary>
        static System.Security.Claims.ClaimsPrincipal Validate(string token, string key) =>
            new JwtSecurityTokenHandler { MapInboundClaims = false }.ValidateToken(token, new TokenValidationParameters
            {
                IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(key)),
                ValidIssuer = "iss",
                ValidAudience = "aud",
                ClockSkew = TimeSpan.Zero
            }, out _);

        [Fact]
        public void TokenValidatesAndCarriesUserAndSessionOptions()
        {
            var principal = Validate(Token(10), Key);
            Assert.Equal("11111111-2222-3333-4444-555555555555", principal.FindFirst("sub").Value);
            Assert.Equal("Jan", principal.FindFirst("name").Value);
            // The session options travel as a single JSON claim and are read back with Newtonsoft.
            var options = JsonConvert.DeserializeObject<SessionOptions>(principal.FindFirst(ChatClaimTypes.SessionOptions).Value);
            Assert.Equal("Apotheker", options.EndPoints.Single().Name);
            Assert.Equal(options.EndPoints[0].Id, options.EndPoint);
        }

        [Fact]
        public void TokenIsRefusedWithAnotherKeyOrOnceExpired()
        {
            Assert.ThrowsAny<SecurityTokenException>(() => Validate(Token(10), "ANOTHER_SIGNING_KEY"));
            // Token(-1) sets the expiry one minute in the past.
            Assert.Throws<SecurityTokenExpiredException>(() => Validate(Token(-1), Key));
        }
    }
}
