/*
 * Lays out the popup provider, toolbar and anchor handling above a side menu and the routed page.
 * The menu depends on the machine model stored in session storage. It is loaded at start and
 * reloaded whenever a connect or disconnect message is dispatched. Menu names are translated
 * during render, so a culture change needs only a re-render. Both subscriptions are removed in
 * Dispose.
 */
using BlazorComponent.I18n;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Selnovia.Blazor;
using Selnovia.Web.Components;
using Selnovia.Web.Services;
using ZenveRel.Model;
using ZenveRel.Model.Abstract;
using ZenveRel.Model.Spec.TD037;
using ZenveRel.Model.Spec.TD157;
using ZenveRel.Model.Spec.TD186;
using ZenveRel.Model.VM;
using ZenveRel.Services;

namespace ZenveRel.Shared;

/// <summary>
/// 布局：弹窗、工具栏、当前机型的左侧菜单和页面
/// </summary>
public class MainLayout : LayoutComponentBase, IDisposable
{
    [Inject] private I18n I18n { get; set; }
    [Inject] private IDispatchService<VMMsgData> DispatchService { get; set; }
    [Inject] private ISessionStorageService SessionStorageSer { get; set; }

    private List<VMMenu> Menu = new();

    protected override async Task OnInitializedAsync()
    {
        DispatchService.Dispatched += OnDispatched;
        I18n.CultureChanged += OnCultureChanged;
        await LoadMenu();
    }

    private static IMenu GetMenu(string spec) => spec switch
    {
        "TD157" => new TD157_LeftMenu(),
        "TD186" => new TD186_LeftMenu(),
        "TD037" => new TD037_LeftMenu(),
        _ => null,
    };

    //当前机型：会话中的机型，否则为发布的机型
    private async Task LoadMenu()
    {
        var spec = await SessionStorageSer.GetItem<string>(AppConst.Spec);
        // An unknown or missing session model falls back to the AppConst.ReleaseModel menu.
        Menu = (GetMenu(spec) ?? GetMenu(AppConst.ReleaseModel)).GetLeftMenu();
    }

    //连接或断开设备时刷新菜单
    private void OnDispatched(DispatchEntry<VMMsgData> entry)
    {
        if (entry.Entry.MsgType is MsgType.ConnectDevice or MsgType.DisconnectDevice)
        {
            // Dispatch may run outside the renderer's context, so reloading and re-rendering are
            // marshalled through InvokeAsync.
            InvokeAsync(async () =>
            {
                await LoadMenu();
                StateHasChanged();
            });
        }
    }

    private void OnCultureChanged() => InvokeAsync(StateHasChanged);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PopupProvider>(0);
        builder.CloseComponent();
        builder.OpenComponent<ToolBar>(1);
        builder.CloseComponent();
        //锚点链接（如语言切换的 "#;"）留在当前页面
        builder.OpenComponent<AnckorNavigation>(13);
        builder.CloseComponent();
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "style", "display:flex");
        builder.OpenElement(4, "nav");
        builder.AddAttribute(5, "style", "min-width:180px;border-right:1px solid #ddd;padding:8px");
        // Sequences 6–9 repeat for each item because they mark the same source position each time.
        foreach (var item in Menu)
        {
            builder.OpenElement(6, "a");
            // The leading slash is removed so the link resolves relative to the base URI.
            builder.AddAttribute(7, "href", item.PageUrl.TrimStart('/'));
            builder.AddAttribute(8, "style", "display:block;padding:6px");
            builder.AddContent(9, I18n.T(item.Name));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.OpenElement(10, "main");
        builder.AddAttribute(11, "style", "flex:1;padding:8px");
        builder.AddContent(12, Body);
        builder.CloseElement();
        builder.CloseElement();
    }

    public void Dispose()
    {
        // Unsubscribing stops the singleton I18n and the scoped dispatcher from calling back into
        // a disposed layout.
        DispatchService.Dispatched -= OnDispatched;
        I18n.CultureChanged -= OnCultureChanged;
    }
}
