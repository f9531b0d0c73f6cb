// Stand-in for the WinForms/WebView2 Blazor web view (Microsoft.AspNetCore.Components.WebView.WindowsForms),
// which runs on Windows only. The control shows, inside the Avalonia window, the address on loopback where it
// renders its root components with the services the program registered (ASP.NET Core interactive server
// rendering); a browser (Debian's chromium) stands for WebView2. The address is the setting BlazorWebView:Url.
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Layout;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Microsoft.AspNetCore.Components.WebView.WindowsForms
{
    /// <summary>
    /// The services registered after AddWindowsFormsBlazorWebView: the ones the web view renders with.
    /// </summary>
    public class BlazorWebViewServices
    {
        public IServiceCollection Services { get; init; }
        public int First { get; set; }
        public bool DeveloperTools { get; set; }
    }

    public class RootComponent
    {
        public string Selector { get; init; }
        public Type ComponentType { get; init; }
    }

    public class RootComponentsCollection : List<RootComponent>
    {
        public void Add<TComponent>(string selector) where TComponent : IComponent
        {
            Add(new RootComponent { Selector = selector, ComponentType = typeof(TComponent) });
        }
    }

    public class BlazorWebView : Decorator
    {
        private WebApplication app;

        public IServiceProvider Services { get; set; }
        /// <summary>
        /// HostPage is never read in this stub, and GetHostPage builds the page that is served; the
        /// real control loads the host page file that HostPage names.
        /// </summary>
        public string HostPage { get; set; }
        public RootComponentsCollection RootComponents { get; } = new();

        public string Url { get; private set; }

        protected override void OnAttachedToVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            if (app == null)
            {
                Start();
                Child = new TextBlock
                {
                    Text = $"ZenveRel runs in the browser at {Url}",
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                };
            }
        }

        protected override void OnDetachedFromVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);
            app?.StopAsync().Wait();
        }

        /// <summary>
        /// Starts the web host that renders the root components to a browser.
        /// </summary>
        public void Start()
        {
            var registered = Services.GetRequiredService<BlazorWebViewServices>();
            Url = Services.GetService<IConfiguration>()?["BlazorWebView:Url"] ?? "http://127.0.0.1:5000";
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ApplicationName = Assembly.GetEntryAssembly()?.GetName().Name });
            // Only the descriptors added after AddWindowsFormsBlazorWebView are copied, into a
            // separate container. Components therefore get their services from this host, not from
            // Services as in the real control, so a singleton registered by type gets a second
            // instance here.
            foreach (var descriptor in registered.Services.Skip(registered.First))
            {
                builder.Services.Add(descriptor);
            }
            builder.Services.AddServerSideBlazor(options =>
            {
                // Developer tools here only turn on detailed circuit errors, where the real call
                // enables the WebView2 browser developer tools.
                options.DetailedErrors = registered.DeveloperTools;
                for (var i = 0; i < RootComponents.Count; i++)
                {
                    options.RootComponents.RegisterForJavaScript(RootComponents[i].ComponentType, "root" + i);
                }
            });
            builder.WebHost.UseStaticWebAssets();
            builder.WebHost.UseUrls(Url);
            app = builder.Build();
            app.UseStaticFiles();
            app.MapBlazorHub();
            app.MapFallback(context =>
            {
                context.Response.ContentType = "text/html; charset=utf-8";
                return context.Response.WriteAsync(GetHostPage());
            });
            app.Start();
        }

        private string GetHostPage()
        {
            var adds = string.Concat(RootComponents.Select((root, i) =>
                $"Blazor.rootComponents.add(document.querySelector('{root.Selector}'), 'root{i}', {{}});"));
            var divs = string.Concat(RootComponents.Select(root => $"<div id=\"{root.Selector.TrimStart('#')}\"></div>"));
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>ZenveRel</title><base href=\"/\"></head>"
                + "<body style=\"font-family:sans-serif;margin:0\">" + divs
                + "<script src=\"_framework/blazor.server.js\" autostart=\"false\"></script>"
                + "<script>Blazor.start().then(() => { " + adds + " });</script></body></html>";
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class BlazorWebViewServiceCollectionExtensions
    {
        public static IServiceCollection AddWindowsFormsBlazorWebView(this IServiceCollection services)
        {
            var registered = new BlazorWebViewServices { Services = services };
            services.AddSingleton(registered);
            registered.First = services.Count;
            return services;
        }

        public static IServiceCollection AddBlazorWebViewDeveloperTools(this IServiceCollection services)
        {
            foreach (var registered in services.Select(d => d.ImplementationInstance).OfType<BlazorWebViewServices>())
            {
                registered.DeveloperTools = true;
            }
            return services;
        }
    }
}
