/*
 * Declares the Blazor page routed at /TD157/Settings. Its only members are private properties that
 * dependency injection fills when the component is created, before any lifecycle method runs.
 */
using Microsoft.AspNetCore.Components;
using Selnovia.Blazor;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
using ZenveRel.Model.VM;
using ZenveRel.Services;

namespace ZenveRel.Pages.TD157
{
    /// <summary>
    /// Setting Page
    /// </summary>
    [Microsoft.AspNetCore.Components.Route("/TD157/Settings")]
    public class Settings : ProComponentBase
    {
        /// <summary>
        /// Each [Inject] property needs a registered service. If one is missing, Blazor throws
        /// while activating the page.
        /// </summary>
        [Inject]
        private TransmitterSetServices TransmitterSetSer { get; set; }

        [Inject]
        private SystemIDServices SystemIdSer { get; set; }

        [Inject]
        private CallRecordServices CallRecordSer { get; set; }

        [Inject]
        private FunctuinSetServices FunSetSer { get; set; }

        [Inject]
        private PasswordServices PwdSer { get; set; }

        [Inject]
        private AvaloniaFileService FileService { get; set; }

        [Inject]
        private IPopupService PopupService { get; set; }

        /// <summary>
        /// This is resolved by the closed type IDispatchService&lt;VMMsgData&gt;, so a registration
        /// for another type argument does not satisfy it.
        /// </summary>
        [Inject]
        private IDispatchService<VMMsgData> DispatchService { get; set; }

        [Inject]
        private NavigationManager NavMan { get; set; }

        [Inject]
        private ISessionStorageService SessionStorageSer { get; set; }

        [Inject]
        private ILocalStorageService LocalStorageSer { get; set; }
    }
}
