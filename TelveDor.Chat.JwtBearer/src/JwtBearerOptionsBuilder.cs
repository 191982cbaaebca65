/*
 * Holds a required service collection, exposed through Services, so callers can add registrations
 * to it.
 */
using Microsoft.Extensions.DependencyInjection;
using System;

namespace TelveDor.Chat.JwtBearer
{
    public class JwtBearerOptionsBuilder
    {
        public JwtBearerOptionsBuilder(IServiceCollection services)
        {
            // A null collection throws here, so Services is never null afterward.
            Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        public IServiceCollection Services { get; }
    }
}
