/*
 * Declares the services the page at route /TD157/Channel draws from dependency injection, as
 * private properties that Blazor fills after constructing the component and before its
 * initialization methods run.
 */
using BlazorComponent;
using CpsHelper;
using Microsoft.AspNetCore.Components;
using Selnovia.Blazor;
using Selnovia.Lib;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
using ZenveRel.Model.VM;
using ZenveRel.Services;
using System.Management;
using System.Net.Http;
using System.Reactive.Subjects;
using static Toolbelt.Blazor.HotKeys2.HotKeyEx;
using static Toolbelt.Blazor.HotKeys2.HotKeys;
using Color = Avalonia.Media.Color;
namespace ZenveRel.Pages.TD157
{
    [Route("/TD157/Channel")]
    public partial class Channel : ProComponentBase
    {
        /// <summary>
        /// Injected properties are still null inside the constructor, and creating the page fails
        /// if any of these service types has no registration.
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
        /// Resolution needs a registration that yields IDispatchService closed over VMMsgData, not
        /// just the generic interface.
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
