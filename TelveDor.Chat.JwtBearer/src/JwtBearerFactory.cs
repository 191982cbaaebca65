/*
 * Builds a signed HS256 JWT for a user. The signing key, issuer, audience and lifetime come from
 * JwtBearerOptions. The claims carry the user id as sub, the name, and the session options as
 * JSON.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using TelveDor.Chat.Model;

namespace TelveDor.Chat.JwtBearer
{
    /// <summary>
    /// Makes the signed access token that the chat hub accepts: user id and name, and the
    /// session options as JSON under ChatClaimTypes.SessionOptions.
    /// </summary>
    public class JwtBearerFactory
    {
        private readonly JwtBearerOptions _options;

        public JwtBearerFactory(JwtBearerOptions options)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public string GenerateAccessToken(User user, SessionOptions options)
        {
            // The key is the UTF-8 bytes of SigningKey, so the same string must be used wherever
            // the token is checked.
            var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_options.SigningKey));
            // A null name gives an empty claim, and null options are written as a new
            // SessionOptions, so all three claims are always present.
            var claims = new[]
            {
                new Claim(JwtRegisteredClaimNames.Sub, user.Id.ToString()),
                new Claim("name", user.Name ?? string.Empty),
                new Claim(ChatClaimTypes.SessionOptions, JsonConvert.SerializeObject(options ?? new SessionOptions()))
            };
            // No not-before time is set. Expiry is now in UTC plus ExpireInMinutes, e.g. 60 gives
            // one hour.
            var token = new JwtSecurityToken(_options.Issuer, _options.Audience, claims, null,
                DateTime.UtcNow.AddMinutes(_options.ExpireInMinutes), new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
            return new JwtSecurityTokenHandler().WriteToken(token);
        }
    }
}
