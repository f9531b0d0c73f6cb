/*
 * Component whose render tree is empty, so placing it emits no markup. It only declares the same
 * injected services as Main, which Blazor fills from the container when the component is created.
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
using ZenveRel.Model.VM;
using ZenveRel.Services;

namespace ZenveRel
{
    public class _Imports : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }

        /// <summary>
        /// Each of these must be registered; a missing registration makes creating this component
        /// throw, even though it renders nothing.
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
}
