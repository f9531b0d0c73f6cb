/*
 * Blazor root component that builds its router in code. Matched routes render their page inside
 * MainLayout and then focus the page's first h1. Unmatched addresses render an alert paragraph in
 * the same layout. The injected properties are filled from the DI container when the component is
 * created.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using ZenveRel.Model.VM;
using ZenveRel.Services;
using ZenveRel.Shared;

namespace ZenveRel;

public class Main : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The sequence numbers are 3–9 here, 11–14 in notFound, and 0–2 and 10 on the Router. They
        // are unique and fixed per source position, and the renderer uses them to diff frames, so
        // changing or reusing them can make updates match the wrong frames.
        RenderFragment<RouteData> found = routeData => content =>
        {
            content.OpenComponent<RouteView>(3);
            content.AddComponentParameter(4, nameof(RouteView.RouteData), routeData);
            content.AddComponentParameter(5, nameof(RouteView.DefaultLayout), typeof(MainLayout));
            content.CloseComponent();
            // Whitespace only; it has no visible effect.
            content.AddMarkupContent(6, "\r\n        ");
            content.OpenComponent<FocusOnNavigate>(7);
            content.AddComponentParameter(8, nameof(FocusOnNavigate.RouteData), routeData);
            // After each navigation, focus moves to the first element matching h1.
            content.AddComponentParameter(9, nameof(FocusOnNavigate.Selector), "h1");
            content.CloseComponent();
        };

        RenderFragment notFound = content =>
        {
            content.OpenComponent<LayoutView>(11);
            content.AddComponentParameter(12, nameof(LayoutView.Layout), typeof(MainLayout));
            content.AddAttribute(13, nameof(LayoutView.ChildContent), (RenderFragment)(inner =>
            {
                inner.AddMarkupContent(14, "<p role=\"alert\">Sorry, there's nothing at this address.</p>");
            }));
            content.CloseComponent();
        };

        __builder.OpenComponent<Router>(0);
        __builder.AddComponentParameter(1, nameof(Router.AppAssembly), typeof(Main).Assembly);
        __builder.AddAttribute(2, nameof(Router.Found), found);
        __builder.AddAttribute(10, nameof(Router.NotFound), notFound);
        __builder.CloseComponent();
    }

    /// <summary>
    /// Blazor throws when creating this component if any of these types has no registration.
    /// </summary>
    [Inject] TransmitterSetServices TransmitterSetSer { get; set; }
    [Inject] SystemIDServices SystemIdSer { get; set; }
    [Inject] CallRecordServices CallRecordSer { get; set; }
    [Inject] FunctuinSetServices FunSetSer { get; set; }
    [Inject] PasswordServices PwdSer { get; set; }
    [Inject] AvaloniaFileService FileService { get; set; }
    [Inject] Selnovia.Blazor.IPopupService PopupService { get; set; }
    [Inject] Selnovia.Web.Services.IDispatchService<ZenveRel.Model.VM.VMMsgData> DispatchService { get; set; }
    [Inject] NavigationManager NavMan { get; set; }
    [Inject] ISessionStorageService SessionStorageSer { get; set; }
    [Inject] ILocalStorageService LocalStorageSer { get; set; }
}
