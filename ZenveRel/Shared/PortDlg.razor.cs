/*
 * Renders an "About" dialog, 500 pixels wide, with a localized title, an empty text area and one
 * OK button, and lets a parent open it on demand. The render tree is built by hand in
 * BuildRenderTree rather than from markup. The dialog field drives visibility. ShowPort sets it to
 * true and asks for a render. The dialog's ValueChanged callback or the OK button set it back to
 * false.
 */
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Selnovia.Blazor;
using Selnovia.Web.Components;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
using ZenveRel.Model.VM;
using ZenveRel.Services;

namespace ZenveRel.Shared;

public class PortDlg : ProComponentBase
{
    [Inject] private TransmitterSetServices TransmitterSetSer { get; set; }

    [Inject] private SystemIDServices SystemIdSer { get; set; }

    [Inject] private CallRecordServices CallRecordSer { get; set; }

    [Inject] private FunctuinSetServices FunSetSer { get; set; }

    [Inject] private PasswordServices PwdSer { get; set; }

    [Inject] private AvaloniaFileService FileService { get; set; }

    [Inject] private IPopupService PopupService { get; set; }

    [Inject] private IDispatchService<VMMsgData> DispatchService { get; set; }

    [Inject] private NavigationManager NavMan { get; set; }

    /// <summary>
    /// 浏览器存储
    /// </summary>
    [Inject] private ISessionStorageService SessionStorageSer { get; set; }

    /// <summary>
    /// 本地存储。
    /// </summary>
    [Inject] private ILocalStorageService LocalStorageSer { get; set; }

    /// <summary>
    /// Passed to MxDialog as Value on every render. It changes only through ShowPort, the
    /// ValueChanged callback or the OK button's handler.
    /// </summary>
    private bool dialog { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each literal sequence number marks its call site for Blazor's diffing, so the numbers
        // must stay fixed in source and never be computed at runtime. Gaps such as 15 or 19 do no
        // harm.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-center");
        builder.OpenComponent<MxDialog>(2);
        builder.AddComponentParameter(3, "Width", (StringNumber)500);
        builder.AddComponentParameter(4, "Value", dialog);
        // Keeps the field in step when the dialog component reports a change itself. Without this,
        // the next render would pass a stale true and the dialog would reopen.
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { dialog = value; }));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(dialogContent =>
        {
            dialogContent.OpenComponent<MxCard>(7);
            dialogContent.AddAttribute(8, "ChildContent", (RenderFragment)(cardContent =>
            {
                cardContent.OpenComponent<MxCardTitle>(9);
                cardContent.AddComponentParameter(10, "Class", "text-h5 grey lighten-2");
                cardContent.AddAttribute(11, "ChildContent", (RenderFragment)(titleContent =>
                {
                    titleContent.AddContent(12, T("About"));
                }));
                cardContent.CloseComponent();
                cardContent.AddMarkupContent(13, "<br>");
                cardContent.OpenComponent<MxCardText>(14);
                cardContent.CloseComponent();
                cardContent.OpenComponent<MxCardActions>(16);
                cardContent.AddAttribute(17, "ChildContent", (RenderFragment)(actionsContent =>
                {
                    actionsContent.OpenComponent<MxSpacer>(18);
                    actionsContent.CloseComponent();
                    actionsContent.OpenComponent<MxButton>(20);
                    actionsContent.AddComponentParameter(21, "Color", "primary");
                    actionsContent.AddComponentParameter(22, "Text", true);
                    // Created with this as receiver, so Blazor re-renders this component after the
                    // lambda runs, and that render passes false to the dialog to hide it.
                    actionsContent.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { dialog = false; }));
                    actionsContent.AddAttribute(24, "ChildContent", (RenderFragment)(buttonContent =>
                    {
                        buttonContent.AddContent(25, T("OK"));
                    }));
                    actionsContent.CloseComponent();
                }));
                cardContent.CloseComponent();
            }));
            dialogContent.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    public void ShowPort()
    {
        dialog = true; //显示菜单
        // A call from outside this component's own event callbacks does not trigger a render by
        // itself, so without this line the dialog would not appear until some other render.
        StateHasChanged();
    }
}
