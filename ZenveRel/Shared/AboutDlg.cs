/*
 * Shows an About modal built by hand in BuildRenderTree: a PModal whose visibility is bound to
 * dialog and whose body is an MxCard containing AboutStr. OnInitializedAsync sets AboutStr from
 * the assembly's informational version. ShowAbout can replace that text with a translated one
 * before opening the modal. ProComponentBase subscribes to culture changes in OnInitialized, which
 * runs before OnInitializedAsync, so the dialog still re-renders when the culture changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Selnovia.Blazor;
using Selnovia.Blazor.Presets;
using Selnovia.Web.Components;
using BlazorComponent;
using System;
using System.Reflection;
using System.Threading.Tasks;
using ZenveRel.Model;
using ZenveRel.Model.VM;
using ZenveRel.Services;

namespace ZenveRel.Shared
{
    public class AboutDlg : Selnovia.Web.Global.ProComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // AboutStr is read at render time, so changes made by ShowAbout appear on the next
            // render.
            RenderFragment cardText = text =>
            {
                text.AddContent(15, AboutStr);
                text.AddMarkupContent(16, "<br>");
            };

            RenderFragment card = content =>
            {
                content.OpenComponent<MxCard>(10);
                content.AddComponentParameter(11, "Elevation", (StringNumber)0);
                content.AddAttribute(12, "ChildContent", (RenderFragment)(inner =>
                {
                    inner.OpenComponent<MxCardText>(13);
                    inner.AddAttribute(14, "ChildContent", cardText);
                    inner.CloseComponent();
                }));
                content.CloseComponent();
            };

            // Sequence numbers are fixed per call site and unique within each builder; keep them
            // stable so the renderer's diff can match nodes.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "text-center");
            __builder.OpenComponent<PModal>(2);
            __builder.AddComponentParameter(3, "Title", T("About"));
            __builder.AddComponentParameter(4, "SaveText", T("OK"));
            // OK only clears dialog. Because the EventCallback is created with this as its
            // receiver, the component re-renders after the handler runs.
            __builder.AddComponentParameter(5, "OnSave",
                EventCallback.Factory.Create<ModalActionEventArgs>(this, () => { dialog = false; }));
            __builder.AddComponentParameter(6, "Width", (StringNumber)500);
            // Value and ValueChanged bind dialog two-way, so changes reported by the modal update
            // dialog.
            __builder.AddComponentParameter(7, "Value", dialog);
            __builder.AddComponentParameter(8, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, (bool value) => { dialog = value; }));
            __builder.AddAttribute(9, "ChildContent", card);
            __builder.CloseComponent();
            __builder.CloseElement();
        }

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

        /// <summary>
        /// True while the modal is shown. It is set by ShowAbout and cleared through OnSave or
        /// ValueChanged.
        /// </summary>
        private bool dialog = false;

        /// <summary>
        /// 版本号（版本描述）
        /// </summary>
        private string Version { get; set; }

        /// <summary>
        /// 构建时间
        /// </summary>
        private string BuildDate { get; set; }

        /// <summary>
        /// 关于字符串
        /// </summary>
        private string AboutStr { get; set; }

        /// <summary>
        /// 页面加载时执行1次，适合执行页面的初始化代码
        /// </summary>
        /// <returns></returns>
        protected override async Task OnInitializedAsync()
        {
            var versionAttribute = Assembly.GetExecutingAssembly()
                .GetCustomAttribute<AssemblyInformationalVersionAttribute>();
            // Version is null when the attribute is missing, which gives AboutStr "ZenveRel " with
            // an empty version.
            Version = versionAttribute?.InformationalVersion;
            AboutStr = $"ZenveRel {Version}";

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// 显示关于对话框
        /// </summary>
        public void ShowAbout()
        {
            // The text is translated on each call, so it follows the culture current when the
            // dialog opens.
            if (!String.IsNullOrEmpty(AppConst.ToolBar_AboutDlgStr))
            {
                AboutStr = T(AppConst.ToolBar_AboutDlgStr);
            }
            dialog = true;
            // ShowAbout is not an event handler of this component, so it must re-render
            // explicitly.
            StateHasChanged();
        }



    }
}
