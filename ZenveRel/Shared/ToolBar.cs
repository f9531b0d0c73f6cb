/*
 * Renders the application's toolbar as a code-built Blazor component, plus four dialogs (connect,
 * model, port, about) whose component references it captures so the buttons can open them. Session
 * storage supplies the port and model that the connect and model dialogs start from, and local
 * storage supplies the list of recent devices, each drawn as its own button. After a ConnectDevice
 * message from the dispatch service, the list is reloaded and the toolbar re-rendered. The
 * subscription made in OnInitializedAsync is removed in Dispose.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Selnovia.Web.Components;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
using ZenveRel.Model;
using ZenveRel.Model.VM;
using ZenveRel.Services;

namespace ZenveRel.Shared;

/// <summary>
/// 工具栏：连接设备（含最近设备）、选择机型、串口、关于和语言
/// </summary>
public class ToolBar : ProComponentBase
{
    /// <summary>
    /// The handler is added in OnInitializedAsync and removed in Dispose; the two must stay paired.
    /// </summary>
    [Inject] private IDispatchService<VMMsgData> DispatchService { get; set; }
    [Inject] private ISessionStorageService SessionStorageSer { get; set; }
    [Inject] private ILocalStorageService LocalStorageSer { get; set; }

    private ConnectDevice connectDevice;
    private SelectSpec selectSpec;
    private AboutDlg aboutDlg;
    private PortDlg portDlg;
    /// <summary>
    /// It starts empty, so the first render draws no recent buttons. Each load replaces the whole
    /// list rather than changing it.
    /// </summary>
    private List<VMRecentDevice> recentDevices = new();

    protected override async Task OnInitializedAsync()
    {
        // The handler is subscribed before the first load is awaited, so a connect message that
        // arrives during that load still causes a reload.
        DispatchService.Dispatched += OnDispatched;
        await LoadRecentDevices();
    }

    private async Task LoadRecentDevices()
    {
        // A null result from storage becomes an empty list, so the loop in BuildRenderTree never
        // meets null.
        recentDevices = await LocalStorageSer.GetItem<List<VMRecentDevice>>(AppConst.RecentDevice) ?? new();
    }

    //连接设备后刷新最近设备
    private void OnDispatched(DispatchEntry<VMMsgData> entry)
    {
        if (entry.Entry.MsgType == MsgType.ConnectDevice)
        {
            // InvokeAsync puts the reload and StateHasChanged on the component's dispatcher, which
            // StateHasChanged requires.
            InvokeAsync(async () =>
            {
                await LoadRecentDevices();
                StateHasChanged();
            });
        }
    }

    //用会话中的串口和选择的机型打开连接设备对话框
    private async Task ShowConnect()
    {
        var com = await SessionStorageSer.GetItem<string>(AppConst.Com);
        var spec = await SessionStorageSer.GetItem<string>(AppConst.Spec);
        // connectDevice is set by the reference capture on the first render. Buttons exist only
        // after that render, so it is set by the time a click arrives. A missing port becomes an
        // empty string and a missing model becomes AppConst.ReleaseModel.
        connectDevice.ShowDlg(com ?? string.Empty, spec ?? AppConst.ReleaseModel);
    }

    private async Task ShowSelectSpec()
    {
        // This uses the same fallback to AppConst.ReleaseModel as ShowConnect when the session has
        // no model.
        selectSpec.ShowDlg(await SessionStorageSer.GetItem<string>(AppConst.Spec) ?? AppConst.ReleaseModel);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MxToolbar>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(bar =>
        {
            AddButton(bar, 2, T("ConnDevice"), ShowConnect);
            // Every recent-device button uses sequence 3, so the renderer matches these buttons by
            // their position in the list.
            foreach (var device in recentDevices)
            {
                AddButton(bar, 3, $"{device.ComAndSpec.Com} {device.ComAndSpec.Spec}",
                    () => connectDevice.ShowDlg(device.ComAndSpec.Com, device.ComAndSpec.Spec));
            }
            AddButton(bar, 4, T("SelectSpecification"), ShowSelectSpec);
            AddButton(bar, 5, T("Port"), () => portDlg.ShowPort());
            AddButton(bar, 6, T("About"), () => aboutDlg.ShowAbout());
            bar.OpenComponent<MxSpacer>(7);
            bar.CloseComponent();
            bar.OpenComponent<Language>(8);
            bar.AddComponentParameter(9, "OnLanguageChanged", EventCallback.Factory.Create<CultureInfo>(this, culture => I18n.SetCulture(culture)));
            bar.CloseComponent();
        }));
        builder.CloseComponent();

        // The dialogs sit outside the toolbar and are rendered once each; their reference captures
        // fill the four fields used by the button handlers.
        builder.OpenComponent<ConnectDevice>(10);
        builder.AddComponentReferenceCapture(11, component => connectDevice = (ConnectDevice)component);
        builder.CloseComponent();
        builder.OpenComponent<SelectSpec>(12);
        builder.AddComponentReferenceCapture(13, component => selectSpec = (SelectSpec)component);
        builder.CloseComponent();
        builder.OpenComponent<AboutDlg>(14);
        builder.AddComponentReferenceCapture(15, component => aboutDlg = (AboutDlg)component);
        builder.CloseComponent();
        builder.OpenComponent<PortDlg>(16);
        builder.AddComponentReferenceCapture(17, component => portDlg = (PortDlg)component);
        builder.CloseComponent();
    }

    /// <summary>
    /// The region gives each button its own sequence space, so the numbers 0 to 3 inside cannot
    /// clash with the caller's numbers. The click callback has this component as its receiver.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MxButton>(0);
        builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(b => b.AddContent(3, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// This adapts a synchronous handler to the Func&lt;Task&gt; overload by returning a completed
    /// task, so both kinds of handler share one rendering path.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder, int sequence, string text, Action onClick)
    {
        AddButton(builder, sequence, text, () =>
        {
            onClick();
            return Task.CompletedTask;
        });
    }

    public override void Dispose()
    {
        // Unsubscribing keeps the dispatch service from holding this component or calling it after
        // disposal.
        DispatchService.Dispatched -= OnDispatched;
        base.Dispose();
    }
}
