/*
 * Adds a JSON file source by path that is optional and reloads when the file changes.
 */
using Microsoft.Extensions.Configuration;

namespace Garretor.App
{
    internal static class JsonConfigurationExtensions
    {
        public static IConfigurationBuilder AddJsonFile(this IConfigurationBuilder builder, string path)
        {
            return builder.AddJsonFile(provider: null, path, optional: true, reloadOnChange: true);
        }
    }
}
