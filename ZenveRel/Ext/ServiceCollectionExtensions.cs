/*
 * Registers the app's services in one call. It sets up a shared LiteDB file and a local-storage
 * JSON file under the user's local application data folder, an I18n preloaded with every embedded
 * locale, and the settings services. Singletons live for the whole app; scoped services live once
 * per scope.
 */
using System.Globalization;
using System.IO;
using BlazorComponent.I18n;
using LiteDB;
using Microsoft.Extensions.DependencyInjection;
using Selnovia.Blazor;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
using ZenveRel.Model.VM;
using ZenveRel.Services;
using ZenveRel.Utils;

namespace ZenveRel.Ext
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// 嵌入的语言文件，只读取一次
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> Locales =
            EmbededUtil.GetRes().Keys.ToDictionary(name => name, EmbededUtil.GetSpecifiedLocale);

        /// <summary>
        /// 注册程序的服务
        /// </summary>
        public static IServiceCollection AddAppServices(this IServiceCollection services)
        {
            var appDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MyApp");
            // The folder is created up front because both the database and LocalStorage.json are
            // opened inside it. The call does nothing when the folder already exists.
            Directory.CreateDirectory(appDataPath);

            // Shared connection mode lets the file be opened from more than one place. The mapper
            // also persists fields and non-public members, not only public properties.
            services.AddSingleton(_ => new LiteDatabase($"Filename={Path.Combine(appDataPath, "ZenveRel.db")};Connection=shared",
                new BsonMapper { IncludeFields = true, IncludeNonPublic = true }));
            services.AddSingleton(_ =>
            {
                var i18n = new I18n();
                foreach (var locale in Locales)
                {
                    i18n.AddLocale(locale.Key, locale.Value);
                }
                // The app starts in en-US regardless of the system culture.
                i18n.SetCulture(CultureInfo.GetCultureInfo("en-US"));
                return i18n;
            });
            services.AddScoped<GlobalConfig>();
            services.AddScoped<IPopupService, PopupService>();
            // This service is scoped, so only components in the same scope see each other's
            // dispatched messages.
            services.AddScoped<IDispatchService<VMMsgData>, DispatchService<VMMsgData>>();
            services.AddSingleton<ISessionStorageService, SessionStorageService>();
            services.AddSingleton<ILocalStorageService>(_ => new LocalStorageService(Path.Combine(appDataPath, "LocalStorage.json")));
            services.AddSingleton<AvaloniaFileService>();
            services.AddScoped<AppService>();
            services.AddScoped<PasswordServices>();
            services.AddScoped<FunctuinSetServices>();
            services.AddScoped<CallRecordServices>();
            services.AddScoped<SystemIDServices>();
            services.AddScoped<TransmitterSetServices>();
            return services;
        }
    }
}
