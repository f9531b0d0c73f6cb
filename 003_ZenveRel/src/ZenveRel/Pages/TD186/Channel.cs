using ZenveRel.Model.ClassExtend;
using ZenveRel.Pages.PageComponent;
using ZenveRel.Services;
using ZenveRel.Utils;
using Selnovia.Blazor;
using Selnovia.Blazor.Component.Grids;
using Selnovia.Web.Core;
using Selnovia.Web.Global;
using Selnovia.Web.Services.DbContext;
using Microsoft.AspNetCore.Components;
using Selnovia.Blazor.Component.RadioAndCheckbox;
using Avalonia.Controls;
using Selnovia.Blazor.Forms.FormExtend;
using ZenveRel.Model.DTO;
using Selnovia.Blazor.Core;
using Selnovia.Web.Services;
using ZenveRel.Services.ControlServices;
using ZenveRel.Model.VM;

namespace ZenveRel.Pages.TD186;

[Route("/TD186/Channel")]
public class Channel : ProComponentBase
{
    #region 变量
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
