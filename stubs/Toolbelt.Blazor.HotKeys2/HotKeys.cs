// Stand-in for Toolbelt.Blazor.HotKeys2, which no registry serves here: only what the project's files name.
using Microsoft.Extensions.DependencyInjection;
using Toolbelt.Blazor.HotKeys2;

namespace Toolbelt.Blazor.HotKeys2
{
    /// <summary>
    /// The hot keys service that pages inject; the project registers no key.
    /// </summary>
    public class HotKeys
    {
    }

    public static class HotKeyEx
    {
    }
}

namespace Toolbelt.Blazor.Extensions.DependencyInjection
{
    public static class HotKeys2ServiceCollectionExtensions
    {
        public static IServiceCollection AddHotKeys2(this IServiceCollection services)
        {
            return services.AddScoped<HotKeys>();
        }
    }
}
