/*
 * Reads the built configuration, but only from a DefaultAppBuilder whose Config has already run.
 */
using Microsoft.Extensions.Configuration;
namespace Garretor.App
{
    public static class AppBuilderExtensions
    {
        public static IConfiguration GetConfiguration(this IAppBuilder builder)
        {
            return (builder as DefaultAppBuilder).Configuration;
        }
    }
}
