/*
 * Renders no markup and keeps hash links on the current page. After the first render it registers
 * a location-changing handler. That handler cancels an intercepted link whose target, without its
 * fragment, equals the base URI, and navigates instead to the stored path and query plus that
 * fragment. LocationChanged keeps the stored path current. After every render and every location
 * change, any fragment in the current URI is applied again in the same way. Dispose removes both
 * hooks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;

namespace Selnovia.Web.Components
{
    public class AnckorNavigation : ComponentBase, IDisposable
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        private IJSObjectReference anckorJS;
        private IDisposable registration;
        private string currentUrl = string.Empty;
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }
        protected override void OnInitialized()
        {
            // Only the path and query are kept, e.g. /docs/page?id=3, so a fragment can be
            // appended to it directly.
            currentUrl = NavigationManager.ToAbsoluteUri(NavigationManager.Uri).PathAndQuery;
            NavigationManager.LocationChanged += OnLocationChanged;
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {

            if (firstRender)
            {
                // Registered once; the registration stays active until Dispose.
                registration = NavigationManager.RegisterLocationChangingHandler(OnLocationChanging);
            }
            await ScrollToFragment();
        }
        private ValueTask OnLocationChanging(LocationChangingContext context)
        {
            if (context.IsNavigationIntercepted)
            {
                Uri uri = new Uri(context.TargetLocation, UriKind.Absolute);
                string fragment = uri.Fragment;
                //檢查是否為錨點連結：只有錨點的連結按基底網址解析
                if (fragment.StartsWith('#') && uri.GetLeftPart(UriPartial.Query) == NavigationManager.BaseUri)
                {
                    context.PreventNavigation();
                    //執行錨點導覽
                    NavigationManager.NavigateTo($"{currentUrl}{fragment}", false, false);
                }
            }
            return ValueTask.CompletedTask;
        }
        public void Dispose()
        {
            registration?.Dispose();
            NavigationManager.LocationChanged -= OnLocationChanged;
        }
        private async void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            // Updated before the fragment is applied again, so the fragment is appended to the new
            // page's path.
            currentUrl = NavigationManager.ToAbsoluteUri(e.Location).PathAndQuery;
            await ScrollToFragment();
        }
        private async Task ScrollToFragment()
        {
            Uri uri = new Uri(NavigationManager.Uri, UriKind.Absolute);
            string fragment = uri.Fragment;
            //檢查是否為錨點連結
            if (fragment.StartsWith('#'))
            {
                //執行錨點導覽
                NavigationManager.NavigateTo($"{currentUrl}{fragment}", false, false);
            }
            await Task.CompletedTask;
            
        }
    }
}
