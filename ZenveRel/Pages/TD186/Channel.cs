/*
 * Declares the Blazor page routed at /TD186/Channel, inheriting from ProComponentBase and
 * receiving eleven services by property injection; it declares no methods of its own.
 */
using ZenveRel.Services;
using ZenveRel.Utils;
using Selnovia.Blazor;
using Selnovia.Web.Global;
using Microsoft.AspNetCore.Components;
using Avalonia.Controls;
using Selnovia.Web.Services;
using ZenveRel.Model.VM;

namespace ZenveRel.Pages.TD186;

[Route("/TD186/Channel")]
public class Channel : ProComponentBase
{
    #region 变量
    /// <summary>
    /// The framework assigns these [Inject] properties after construction and before
    /// initialization, so they are still null inside a constructor.
    /// </summary>
    [Inject] private TransmitterSetServices TransmitterSetSer { get; set; }
    [Inject] private SystemIDServices SystemIdSer { get; set; }
    [Inject] private CallRecordServices CallRecordSer { get; set; }
    [Inject] private FunctuinSetServices FunSetSer { get; set; }
    [Inject] private PasswordServices PwdSer { get; set; }
    [Inject] private AvaloniaFileService FileService { get; set; }
    [Inject] private IPopupService PopupService { get; set; }
    [Inject] private IDispatchService<VMMsgData> DispatchService { get; set; }
    [Inject] private NavigationManager NavMan { get; set; }
    [Inject] private ISessionStorageService SessionStorageSer { get; set; }
    [Inject] private ILocalStorageService LocalStorageSer { get; set; }
    #endregion

}
