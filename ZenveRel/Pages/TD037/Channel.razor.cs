/*
 * Declares the services that Blazor injects into the routed `/TD037/Channel` page; the page's
 * other partial parts share these properties, which are set before the lifecycle methods run.
 */
using Microsoft.AspNetCore.Components;
using Selnovia.Blazor;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
using ZenveRel.Model.VM;
using ZenveRel.Services;

namespace ZenveRel.Pages.TD037;

[Route("/TD037/Channel")]
public partial class Channel : ProComponentBase
{
  /// <summary>
  /// Each injected property needs a setter, because the framework assigns it after construction; it
  /// is still null inside the constructor.
  /// </summary>
  [Inject] TransmitterSetServices TransmitterSetSer { get; set; }
  [Inject] SystemIDServices SystemIdSer { get; set; }
  [Inject] CallRecordServices CallRecordSer { get; set; }
  [Inject] FunctuinSetServices FunSetSer { get; set; }
  [Inject] PasswordServices PwdSer { get; set; }
  [Inject] AvaloniaFileService FileService { get; set; }
  [Inject] IPopupService PopupService { get; set; }
  [Inject] IDispatchService<VMMsgData> DispatchService { get; set; }
  [Inject] NavigationManager NavMan { get; set; }
  [Inject] ISessionStorageService SessionStorageSer { get; set; }
  [Inject] ILocalStorageService LocalStorageSer { get; set; }
}
