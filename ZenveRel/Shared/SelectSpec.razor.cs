/*
 * Shows a modal where the user picks a specification code from a fixed list in an autocomplete. On
 * save, it writes the chosen code to browser session storage under the key "Spec". A parent opens
 * it with ShowDlg and may preselect a code. The autocomplete writes back into Spec through two-way
 * binding, and dialog tracks visibility. Save closes the modal, forces a render and then stores
 * Spec. Cancel only closes it, so session storage is left as it was.
 */
using System.Linq.Expressions;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Selnovia.Blazor;
using Selnovia.Blazor.Presets;
using Selnovia.Web.Components;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
using ZenveRel.Model;
using ZenveRel.Model.VM;
using ZenveRel.Services;

namespace ZenveRel.Shared;

public class SelectSpec : ProComponentBase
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
    /// Public and settable, but setting it directly does not re-render; ShowDlg both sets it and
    /// calls StateHasChanged.
    /// </summary>
    public bool dialog { get; set; }
    /// <summary>
    /// Holds the Id of the selected SpecModel, because ItemValue maps items to Id. It stays null
    /// until a value is picked or passed to ShowDlg, and nothing clears it between openings, not
    /// even Cancel.
    /// </summary>
    string Spec { get; set; }

    /// <summary>
    /// Name and Id are identical in every entry, so the text shown equals the value stored. For
    /// example, picking "RT22" stores "RT22". A new entry needs both fields for display and storage
    /// to match.
    /// </summary>
    private List<SpecModel> SpecList = new List<SpecModel>
    {
        new SpecModel { Name = "TD157", Id = "TD157" },
        new SpecModel { Name = "TD186", Id = "TD186" },
        new SpecModel { Name = "TD037", Id = "TD037" },
        new SpecModel { Name = "EZTALK", Id = "EZTALK" },
        new SpecModel { Name = "H1", Id = "H1" },
        new SpecModel { Name = "HA1", Id = "HA1" },
        new SpecModel { Name = "HA1G", Id = "HA1G" },
        new SpecModel { Name = "HA1UV", Id = "HA1UV" },
        new SpecModel { Name = "NR40", Id = "NR40" },
        new SpecModel { Name = "RA88", Id = "RA88" },
        new SpecModel { Name = "RB58", Id = "RB58" },
        new SpecModel { Name = "RB619", Id = "RB619" },
        new SpecModel { Name = "RT15", Id = "RT15" },
        new SpecModel { Name = "RT22", Id = "RT22" },
        new SpecModel { Name = "RT24", Id = "RT24" },
        new SpecModel { Name = "RT29", Id = "RT29" },
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MxRow>(0);
        builder.AddComponentParameter(1, "Justify", (StringEnum<JustifyTypes>)JustifyTypes.End);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(rowContent =>
        {
            rowContent.OpenComponent<PModal>(3);
            rowContent.AddComponentParameter(4, "Title", T("SelectSpecification"));
            rowContent.AddComponentParameter(5, "Persistent", true);
            // Wrapping OnSave in an EventCallback makes Blazor re-render this component once the
            // returned task completes.
            rowContent.AddComponentParameter(6, "OnSave", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnSave));
            rowContent.AddComponentParameter(7, "CancelText", T("Cancel"));
            rowContent.AddComponentParameter(8, "SaveText", T("OK"));
            rowContent.AddComponentParameter(9, "OnCancel", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnCancel));
            rowContent.AddComponentParameter(10, "MaxWidth", (StringNumber)400);
            rowContent.AddComponentParameter(11, "Value", dialog);
            // Syncs the field when the modal reports a visibility change itself, so a later render
            // does not push a stale true back.
            rowContent.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { dialog = value; }));
            rowContent.AddAttribute(13, "ChildContent", (RenderFragment)(modalContent =>
            {
                modalContent.OpenComponent<MxCard>(14);
                modalContent.AddComponentParameter(15, "Elevation", (StringNumber)0);
                modalContent.AddAttribute(16, "ChildContent", (RenderFragment)(cardContent =>
                {
                    cardContent.OpenComponent<MxCardText>(17);
                    cardContent.AddAttribute(18, "ChildContent", (RenderFragment)(textContent =>
                    {
                        textContent.OpenComponent<MxContainer>(19);
                        textContent.AddAttribute(20, "ChildContent", (RenderFragment)(containerContent =>
                        {
                            containerContent.OpenComponent<MxRow>(21);
                            containerContent.AddComponentParameter(22, "Class", "mt-5");
                            containerContent.AddAttribute(23, "ChildContent", (RenderFragment)(innerRowContent =>
                            {
                                innerRowContent.OpenComponent<MxCol>(24);
                                innerRowContent.AddComponentParameter(25, "Sm", (StringNumber)12);
                                innerRowContent.AddComponentParameter(26, "Md", (StringNumber)12);
                                innerRowContent.AddAttribute(27, "ChildContent", (RenderFragment)(colContent =>
                                {
                                    colContent.OpenComponent<MxAutocomplete<SpecModel, string, string>>(28);
                                    colContent.AddComponentParameter(29, "Items", (IList<SpecModel>)SpecList);
                                    colContent.AddComponentParameter(30, "Label", T("Specification"));
                                    colContent.AddComponentParameter(31, "ItemText", new Func<SpecModel, string>(r => r.Name));
                                    // Spec receives the Id, not the displayed Name. Changing this
                                    // selector changes what ends up in session storage.
                                    colContent.AddComponentParameter(32, "ItemValue", new Func<SpecModel, string>(r => r.Id));
                                    colContent.AddComponentParameter(33, "Value", Spec);
                                    colContent.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Spec = value; }));
                                    // Supplies the expression that identifies the bound property,
                                    // as Blazor's @bind would generate. Value, ValueChanged and
                                    // ValueExpression together form the two-way binding on Spec.
                                    colContent.AddComponentParameter(35, "ValueExpression", (Expression<Func<string>>)(() => Spec));
                                    colContent.CloseComponent();
                                }));
                                innerRowContent.CloseComponent();
                            }));
                            containerContent.CloseComponent();
                        }));
                        textContent.CloseComponent();
                    }));
                    cardContent.CloseComponent();
                }));
                modalContent.CloseComponent();
            }));
            rowContent.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Only hides the modal. The user's pick stays in Spec, so a later ShowDlg() with no argument
    /// shows that unsaved pick.
    /// </summary>
    private void OnCancel()
    {
        dialog = false;
    }

    /// <summary>
    /// Closing first means the following render in HandleOK hides the modal before the storage
    /// write is awaited.
    /// </summary>
    private async Task OnSave()
    {
        dialog = false; //隐藏菜单
        await HandleOK();
    }

    /// <summary>
    /// A null argument keeps the previous Spec instead of clearing it. For example, ShowDlg("RA88")
    /// preselects RA88, while a later ShowDlg() shows whatever Spec last held.
    /// </summary>
    public void ShowDlg(string spec = null)
    {
        dialog = true; //显示菜单
        if (spec != null) Spec = spec;
        StateHasChanged();
    }

    private async Task HandleOK()
    {
        dialog = false;
        // InvokeAsync runs StateHasChanged on the component's dispatcher, so the hidden state is
        // rendered before the session storage call starts.
        await InvokeAsync(StateHasChanged);
        // The key "Spec" is the only link to code that reads the choice back. If the user saved
        // without picking anything, Spec is still null and that null is what gets passed.
        await SessionStorageSer.SetItem<string>("Spec", Spec);
    }

    /// <summary>
    /// Queues a snackbar with the given text and alert type through the popup service and returns
    /// that call's task, so a caller can await it.
    /// </summary>
    Task ShowMsgInfo(string content, BlazorComponent.AlertTypes type)
    {
        return PopupService.EnqueueSnackbarAsync(content, type, false); // 显示提示框
    }
}
