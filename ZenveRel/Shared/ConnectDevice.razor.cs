/*
 * A Blazor component that connects to a device over a serial port through two modal dialogs: one
 * to pick a port, one to enter the device password, which also offers a factory reset of the
 * stored password. A caller opens it with ShowDlg, which fills the port list. OnSave then either
 * loads the stored password for the current Spec and opens the password dialog, or connects
 * directly. After a password match, HandleOK shows a progress bar and Connect performs the
 * handshake, records connection state in session storage, navigates to the spec's Info page and
 * remembers the port/spec pair in local storage. When session storage reports a connection,
 * OnTimer starts a heartbeat timer and a background poll that announces the device's system ID.
 * The fields Spec, Com, passwordStr, dialog and passwordDialog carry state between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Selnovia.Blazor;
using Selnovia.Blazor.Presets;
using Selnovia.Web.Components;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
using ZenveRel.Core;
using ZenveRel.Model;
using ZenveRel.Model.VM;
using ZenveRel.Services;
using ZenveRel.Utils;

namespace ZenveRel.Shared;

/// <summary>
/// Builds its UI by hand in BuildRenderTree and keeps all dialog, progress and password state in
/// its own fields, so every handler that changes state relies on the next render to show it.
/// </summary>
public class ConnectDevice : ProComponentBase
{
    #region 第三方注入的类

    [Inject] private TransmitterSetServices TransmitterSetSer { get; set; } = null!;

    [Inject] private SystemIDServices SystemIdSer { get; set; } = null!;
    [Inject] private CallRecordServices CallRecordSer { get; set; }
    [Inject] private FunctuinSetServices FunSetSer { get; set; }

    /// <summary>
    /// Holds one password string per spec name ("TD157", "TD186", "TD037"), read by OnSave and
    /// reinitialised by HandleConfirmResult.
    /// </summary>
    [Inject] private PasswordServices PwdSer { get; set; }

    [Inject] private AvaloniaFileService FileService { get; set; } = null!;

    [Inject] private IPopupService PopupService { get; set; } = null!;
    [Inject] private IDispatchService<VMMsgData> DispatchService { get; set; } = null!;

    [Inject] private NavigationManager NavMan { get; set; } = null!;

    /// <summary>
    /// Session storage is the channel between connection and monitoring: keys "IsConnected",
    /// "Spec", "Com" and "&lt;spec&gt;_SystemId" are written by Connect and the heartbeat handlers
    /// and read back by OnPasswordSave and OnTimer.
    /// </summary>
    [Inject] private ISessionStorageService SessionStorageSer { get; set; } = null!;

    /// <summary>
    /// Local storage keeps the "UserRecentDevice" list that Connect appends to after a successful
    /// handshake.
    /// </summary>
    [Inject] private ILocalStorageService LocalStorageSer { get; set; } = null!;

    #endregion

    #region 界面

    /// <summary>
    /// Emits two sibling MxRow trees, each holding a PModal: the port dialog bound to dialog and
    /// the password dialog bound to passwordDialog. Each call site has a fixed sequence number,
    /// which lets Blazor's diff match frames between renders, so reordering or reusing numbers can
    /// break updates.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MxRow>(0);
        builder.AddComponentParameter(1, "Justify", (StringEnum<JustifyTypes>)JustifyTypes.End);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(rowBuilder =>
        {
            rowBuilder.OpenComponent<PModal>(3);
            rowBuilder.AddComponentParameter(4, "Title", T("ConnDevice"));
            rowBuilder.AddComponentParameter(5, "Persistent", true);
            rowBuilder.AddComponentParameter(6, "OnSave", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnSave));
            rowBuilder.AddComponentParameter(7, "CancelText", T("Cancel"));
            rowBuilder.AddComponentParameter(8, "SaveText", T("OK"));
            rowBuilder.AddComponentParameter(9, "OnCancel", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnCancel));
            rowBuilder.AddComponentParameter(10, "MaxWidth", (StringNumber)400);
            rowBuilder.AddComponentParameter(11, "Value", dialog);
            // Writing the modal's value back keeps dialog in step when the modal closes itself, so
            // ShowDlg and OnSave see the real state.
            rowBuilder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => dialog = value));
            rowBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(modalBuilder =>
            {
                modalBuilder.OpenComponent<MxCard>(14);
                modalBuilder.AddComponentParameter(15, "Elevation", (StringNumber)0);
                modalBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(cardBuilder =>
                {
                    cardBuilder.OpenComponent<MxCardText>(17);
                    cardBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(cardTextBuilder =>
                    {
                        cardTextBuilder.OpenComponent<MxContainer>(19);
                        cardTextBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(containerBuilder =>
                        {
                            containerBuilder.OpenComponent<MxRow>(21);
                            containerBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(innerRowBuilder =>
                            {
                                innerRowBuilder.OpenComponent<MxCol>(23);
                                innerRowBuilder.AddComponentParameter(24, "Sm", (StringNumber)12);
                                innerRowBuilder.AddComponentParameter(25, "Md", (StringNumber)12);
                                innerRowBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(colBuilder =>
                                {
                                    colBuilder.OpenElement(27, "div");
                                    colBuilder.AddAttribute(28, "class", "d-flex flex-row");

                                    colBuilder.OpenComponent<MxSelect<VMItem, string, string>>(29);
                                    colBuilder.AddComponentParameter(30, "Items", comList);
                                    colBuilder.AddComponentParameter(31, "ItemText", new Func<VMItem, string>(u => u.Label));
                                    colBuilder.AddComponentParameter(32, "ItemValue", new Func<VMItem, string>(u => u.Value));
                                    colBuilder.AddComponentParameter(33, "Label", T("Port"));
                                    colBuilder.AddComponentParameter(34, "Dense", true);
                                    // Com is bound two ways; ValueExpression gives the select the
                                    // bound field's identity, as Blazor input components expect
                                    // for binding.
                                    colBuilder.AddComponentParameter(35, "Value", Com);
                                    colBuilder.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => Com = value));
                                    colBuilder.AddComponentParameter(37, "ValueExpression", (Expression<Func<string>>)(() => Com));
                                    colBuilder.CloseComponent();

                                    colBuilder.OpenComponent<MButton>(39);
                                    colBuilder.AddComponentParameter(40, "Icon", true);
                                    colBuilder.AddComponentParameter(41, "Color", "green");
                                    // Reruns port enumeration so a device plugged in after the
                                    // dialog opened can be chosen.
                                    colBuilder.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshPort));
                                    colBuilder.AddAttribute(43, "ChildContent", (RenderFragment)(buttonBuilder =>
                                    {
                                        buttonBuilder.OpenComponent<MxIcon>(44);
                                        buttonBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(iconBuilder =>
                                        {
                                            iconBuilder.AddContent(46, "iconfont mx-refresh");
                                        }));
                                        buttonBuilder.CloseComponent();
                                    }));
                                    colBuilder.CloseComponent();
                                    colBuilder.CloseElement();
                                }));
                                innerRowBuilder.CloseComponent();
                            }));
                            containerBuilder.CloseComponent();
                        }));
                        cardTextBuilder.CloseComponent();
                    }));
                    cardBuilder.CloseComponent();
                }));
                modalBuilder.CloseComponent();

                // The bar exists only while ShowPg is true: HandleOK sets it before connecting and
                // ResetProgress clears it after every attempt.
                if (ShowPg)
                {
                    modalBuilder.OpenComponent<MxProgress>(47);
                    modalBuilder.AddComponentParameter(48, "Color", "blue");
                    modalBuilder.AddComponentParameter(49, "Class", "mb-0");
                    modalBuilder.AddComponentParameter(50, "Height", (StringNumber)20);
                    modalBuilder.AddComponentParameter(51, "Style", "position:absolute;left:0px;top:212px;");
                    modalBuilder.AddComponentParameter(52, "Value", Progress);
                    modalBuilder.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<double>(this, (double value) => Progress = value));
                    // The template receives the current value as context, so a Progress of 45
                    // shows as "45%".
                    modalBuilder.AddAttribute(54, "ChildContent", (RenderFragment<double>)(context => progressBuilder =>
                    {
                        progressBuilder.OpenElement(55, "strong");
                        progressBuilder.AddContent(56, $"{context}%");
                        progressBuilder.CloseElement();
                    }));
                    modalBuilder.CloseComponent();
                }
            }));
            rowBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MxRow>(58);
        builder.AddComponentParameter(59, "Justify", (StringEnum<JustifyTypes>)JustifyTypes.End);
        builder.AddAttribute(60, "ChildContent", (RenderFragment)(rowBuilder =>
        {
            rowBuilder.OpenComponent<PModal>(61);
            rowBuilder.AddComponentParameter(62, "Title", T("密码"));
            rowBuilder.AddComponentParameter(63, "Persistent", true);
            rowBuilder.AddComponentParameter(64, "OnSave", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnPasswordSave));
            rowBuilder.AddComponentParameter(65, "CancelText", T("Cancel"));
            rowBuilder.AddComponentParameter(66, "SaveText", T("OK"));
            rowBuilder.AddComponentParameter(67, "OnCancel", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnPasswordCancel));
            rowBuilder.AddComponentParameter(68, "MaxWidth", (StringNumber)400);
            rowBuilder.AddComponentParameter(69, "Value", passwordDialog);
            rowBuilder.AddComponentParameter(70, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => passwordDialog = value));
            rowBuilder.AddAttribute(71, "ChildContent", (RenderFragment)(modalBuilder =>
            {
                modalBuilder.OpenComponent<MxContainer>(72);
                modalBuilder.AddAttribute(73, "ChildContent", (RenderFragment)(containerBuilder =>
                {
                    containerBuilder.OpenComponent<MxRow>(74);
                    containerBuilder.AddComponentParameter(75, "Class", "mt-5");
                    containerBuilder.AddAttribute(76, "ChildContent", (RenderFragment)(inputRowBuilder =>
                    {
                        inputRowBuilder.OpenComponent<MxCol>(77);
                        inputRowBuilder.AddComponentParameter(78, "Sm", (StringNumber)12);
                        inputRowBuilder.AddComponentParameter(79, "Md", (StringNumber)12);
                        inputRowBuilder.AddAttribute(80, "ChildContent", (RenderFragment)(colBuilder =>
                        {
                            colBuilder.OpenComponent<MxInput<string>>(81);
                            // showPassword switches the field between plain and masked text; the
                            // append-icon click below flips it and the icon follows the same flag.
                            colBuilder.AddComponentParameter(82, "Type", showPassword ? "text" : "password");
                            colBuilder.AddComponentParameter(83, "Label", T("密码"));
                            // Rules is assigned in ShowDlg, so the validators apply from the first
                            // time the dialog is opened through that method.
                            colBuilder.AddComponentParameter(84, "Rules", Rules);
                            colBuilder.AddComponentParameter(85, "Dense", true);
                            colBuilder.AddComponentParameter(86, "SingleLine", true);
                            colBuilder.AddComponentParameter(87, "Placeholder", T("请输入密码"));
                            colBuilder.AddComponentParameter(88, "FullWidth", true);
                            // Pressing Enter runs the same password check as the OK button.
                            colBuilder.AddComponentParameter(89, "OnEnter", EventCallback.Factory.Create(this, OnPasswordSave));
                            colBuilder.AddComponentParameter(90, "OnAppendClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showPassword = !showPassword));
                            colBuilder.AddComponentParameter(91, "AppendIcon", showPassword ? "iconfont mx-eye-fill" : "iconfont mx-eyeslash-fill");
                            colBuilder.AddComponentParameter(92, "Outlined", true);
                            colBuilder.AddComponentParameter(93, "Style", "max-width:300px;min-width:300px;");
                            colBuilder.AddComponentParameter(94, "Value", inputPwdstr);
                            colBuilder.AddComponentParameter(95, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => inputPwdstr = value));
                            colBuilder.AddComponentParameter(96, "ValueExpression", (Expression<Func<string>>)(() => inputPwdstr));
                            colBuilder.CloseComponent();
                        }));
                        inputRowBuilder.CloseComponent();
                    }));
                    containerBuilder.CloseComponent();

                    containerBuilder.OpenComponent<MxRow>(98);
                    containerBuilder.AddComponentParameter(99, "Class", "mt-5");
                    containerBuilder.AddComponentParameter(100, "Style", "padding-top: 12px");
                    containerBuilder.AddAttribute(101, "ChildContent", (RenderFragment)(buttonRowBuilder =>
                    {
                        buttonRowBuilder.OpenComponent<MxButton>(102);
                        buttonRowBuilder.AddComponentParameter(103, "Color", "primary");
                        // Opens a confirmation first; the stored password is reset only after the
                        // user confirms.
                        buttonRowBuilder.AddComponentParameter(104, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowConfirm));
                        buttonRowBuilder.AddComponentParameter(105, "Style", "font-size:10px");
                        buttonRowBuilder.AddAttribute(106, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(107, T("恢复出厂设置"));
                        }));
                        buttonRowBuilder.CloseComponent();
                    }));
                    containerBuilder.CloseComponent();
                }));
                modalBuilder.CloseComponent();
            }));
            rowBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion

    #region 私有属性与字段

    private bool ShowPg { get; set; }
    /// <summary>
    /// Defaults to "TD186" and is replaced only when ShowDlg receives both a port and a spec.
    /// </summary>
    private string Spec { get; set; } = "TD186";
    public bool dialog { get; set; }

    public bool passwordDialog { get; set; }

    public string Com { get; set; }

    private string ProgressTip { get; set; }
    /// <summary>
    /// Rebuilt in place by GetPortList; each item uses the port name as both label and value.
    /// </summary>
    private IList<VMItem> comList = new List<VMItem>();
    private double Progress { get; set; }

    private bool showPassword { get; set; }
    /// <summary>
    /// Bound to the password input; cleared on every ShowDlg and after a wrong password so stale
    /// text is never checked again.
    /// </summary>
    public string inputPwdstr = string.Empty;

    private List<SpecModel> SpecList = new List<SpecModel>()
    {
        new SpecModel() { Name = "TD157", Id = "TD157" },
        new SpecModel() { Name = "TD186", Id = "TD186" },
    };

    #endregion

    #region 弹窗

    /// <summary>
    /// Refreshes the ports and opens the port dialog. Port and spec are taken only as a pair:
    /// ShowDlg("COM3") with no spec keeps the previous Com and Spec.
    /// </summary>
    public void ShowDlg(string com = null, string spec = null)
    {
        GetPortList();
        dialog = true;
        if (com != null && spec != null)
        {
            Spec = spec;
            Com = com;
        }

        inputPwdstr = string.Empty;
        // The first rule accepts only digits and whitespace, including the empty string; the
        // second allows at most 8 characters. Null fails both. For example "1234 56" passes, while
        // "12a" returns the pwdNumberStr message.
        Rules = new List<Func<string, StringBoolean>>
        {
            value =>
                value != null && Regex.IsMatch(value, @"^(?:[0-9\s]*)$") ? true : T("pwdNumberStr"),
            value => value != null && value.Length <= 8
                ? true
                : T("Pwd_IsLessThan8"),
        };
        StateHasChanged();
    }

    private IEnumerable<Func<string, StringBoolean>> Rules { get; set; }

    private void OnCancel()
    {
        dialog = false;
    }

    /// <summary>
    /// Closes the port dialog, then branches on Spec. For TD157, TD186 and TD037 it loads that
    /// spec's stored password into passwordStr and opens the password dialog. Any other spec skips
    /// the password step and connects at once through HandleOK.
    /// </summary>
    private async Task OnSave()
    {
        dialog = false;

        if (Spec == "TD157")
        {
            string passwordStrTmp = PwdSer.GetPasswordStr("TD157");

            if (!string.IsNullOrEmpty(passwordStrTmp))
            {
                passwordStr = passwordStrTmp;
            }
            else
            {
                // With no stored password, the factory password is saved under this spec and used
                // as the expected value, so the user can sign in with it on first use.
                PwdSer.Save("TD157", "", PasswordServices.FactoryPassword);

                passwordStr = PasswordServices.FactoryPassword;
            }

            passwordDialog = true;
        }
        else if (Spec == "TD186")
        {
            string passwordStrTmp = PwdSer.GetPasswordStr("TD186");

            if (!string.IsNullOrEmpty(passwordStrTmp))
            {
                passwordStr = passwordStrTmp;
            }
            else
            {
                PwdSer.Save("TD186", "", PasswordServices.FactoryPassword);

                passwordStr = PasswordServices.FactoryPassword;
            }

            passwordDialog = true;
        }
        else if (Spec == "TD037")
        {
            string passwordStrTmp = PwdSer.GetPasswordStr("TD037");

            if (!string.IsNullOrEmpty(passwordStrTmp))
            {
                passwordStr = passwordStrTmp;
            }
            else
            {
                PwdSer.Save("TD037", "", PasswordServices.FactoryPassword);

                passwordStr = PasswordServices.FactoryPassword;
            }

            passwordDialog = true;
        }
        else
        {
            await HandleOK();
        }
    }

    private ToolBar toolbar { get; set; }


    /// <summary>
    /// Compares the typed password with passwordStr ignoring case, so "AbC" matches "abc". On a
    /// match it connects through HandleOK, then starts monitoring only if session storage holds
    /// IsConnected true, which Connect writes after a successful handshake. On a mismatch it clears
    /// the input and shows a warning.
    /// </summary>
    async Task OnPasswordSave()
    {
        if (passwordStr.ToLower() == inputPwdstr.ToLower())
        {
            passwordDialog = false;
            await HandleOK();
            //检测是否已经连接了
            var connectStatus = await SessionStorageSer.GetItem<bool?>("IsConnected");
            if (connectStatus == true)
            {
                await OnTimer(Spec);
            }
        }
        else
        {
            inputPwdstr = string.Empty;
            await ShowMsgInfo(T("密码错误"), AlertTypes.Warning);
        }
    }

    //监控设备连接状态
    async Task OnTimer(string Spec)
    {
        // Counts SystemIdSer saves; the handlers check i < 1, so the system ID is saved at most
        // once per OnTimer call.
        int i = 0;
        await SessionStorageSer.SetItem("Spec", Spec);
        string tempSysId = "";
        if (Spec == "TD157")
        {
            tempSysId = await SessionStorageSer.GetItem<string>("TD157_SystemId");
        }
        else if (Spec == "TD186")
        {
            tempSysId = await SessionStorageSer.GetItem<string>("TD186_SystemId");
        }
        else if (Spec == "TD037")
        {
            tempSysId = await SessionStorageSer.GetItem<string>("TD037_SystemId");
        }

        if (Spec == "TD157")
        {
            timerSer.Start(1, OnTimerTD157);
        }
        else if (Spec == "TD186")
        {
            timerSer.Start(1, OnTimerTD186);
        }
        else if (Spec == "TD037")
        {
            timerSer.Start(1, OnTimerTD037);
        }

        // Not awaited, so OnTimer returns while this loop runs. It polls every second until the
        // spec's system ID key is non-empty or IsConnected reads false; a null IsConnected keeps
        // it looping. For a spec outside the three named, the ID is never read, so only a false
        // IsConnected ends the loop.
        Task.Run(async () =>
        {
            string sysId = "";
            while (string.IsNullOrEmpty(sysId))
            {
                if (Spec == "TD157")
                {
                    sysId = await SessionStorageSer.GetItem<string>("TD157_SystemId");
                }
                else if (Spec == "TD186")
                {
                    sysId = await SessionStorageSer.GetItem<string>("TD186_SystemId");
                }
                else if (Spec == "TD037")
                {
                    sysId = await SessionStorageSer.GetItem<string>("TD037_SystemId");
                }

                await Task.Delay(1000);
                var connectStatus = await SessionStorageSer.GetItem<bool?>("IsConnected");
                if (connectStatus == false)
                {
                    // Setting "1" only ends the loop; because IsConnected is false at that point,
                    // the check below suppresses the system ID message.
                    sysId = "1";
                }
            }

            if (!string.IsNullOrEmpty(sysId)
                && (await SessionStorageSer.GetItem<bool?>("IsConnected")).GetValueOrDefault())
            {
                await ShowMsgInfo(T("系统ID：") + sysId, AlertTypes.Info);
            }
        });


        // async void because it is a timer callback. Each tick writes the heartbeat result to
        // IsConnected. A non-empty system ID that differs from the snapshot is stored as its
        // integer form, e.g. "007" becomes "7". tempSysId is never updated, so every such tick
        // rewrites the key, and int.Parse failures are caught and skip the store.
        async void OnTimerTD157()
        {
            var result = CpsService.HeartbeatBag(Spec);

            await SessionStorageSer.SetItem("IsConnected", result.success);
            if (result.success)
            {
                //查询的系统ID与之前保存的不一致需要更新
                if (!string.IsNullOrEmpty(result.systemId)
                    && tempSysId != result.systemId)
                {
                    try
                    {
                        await SessionStorageSer.SetItem("TD157_SystemId", int.Parse(result.systemId).ToString());
                        if (i < 1)
                        {
                            var sysId = result.systemId;
                            // The first differing ID is saved in its raw form ("007", not "7").
                            SystemIdSer.Save(string.IsNullOrEmpty(sysId) ? "1" : sysId);
                            i++;
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            else
            {
                //重新更新连接状态
                timerSer.Stop();
                // On a lost heartbeat the timer is already stopped. The handler then announces the
                // disconnect, broadcasts DisconnectDevice, closes the port and rerenders through
                // InvokeAsync, since the callback can run outside the renderer's context, before
                // returning to the root page.
                await ShowMsgInfo(T("连接断开"), AlertTypes.Error);
                DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
                {
                    Entry = new VMMsgData(MsgType.DisconnectDevice)
                });
                CpsService.ClosePort(Spec);
                await InvokeAsync(() => StateHasChanged());
                NavMan.NavigateTo("/", false, false);
            }
        }

        // Same steps as the TD157 handler, using the TD186 system ID key.
        async void OnTimerTD186()
        {
            var result = CpsService.HeartbeatBag(Spec);

            await SessionStorageSer.SetItem("IsConnected", result.success);
            if (result.success)
            {
                //查询的系统ID与之前保存的不一致需要更新
                if (!string.IsNullOrEmpty(result.systemId)
                    && tempSysId != result.systemId)
                {
                    try
                    {
                        await SessionStorageSer.SetItem("TD186_SystemId", int.Parse(result.systemId).ToString());
                        if (i < 1)
                        {
                            var sysId = result.systemId;
                            SystemIdSer.Save(string.IsNullOrEmpty(sysId) ? "1" : sysId);
                            i++;
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            else
            {
                //重新更新连接状态
                timerSer.Stop();
                await ShowMsgInfo(T("连接断开"), AlertTypes.Error);
                DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
                {
                    Entry = new VMMsgData(MsgType.DisconnectDevice)
                });
                CpsService.ClosePort(Spec);
                await InvokeAsync(() => StateHasChanged());
                NavMan.NavigateTo("/", false, false);
            }
        }

        // Success path matches the other handlers with the TD037 key. On a failed heartbeat this
        // handler only stops the timer and sets IsConnected back to true. It does not close the
        // port, notify or navigate.
        async void OnTimerTD037()
        {
            var result = CpsService.HeartbeatBag(Spec);

            await SessionStorageSer.SetItem("IsConnected", result.success);
            if (result.success)
            {
                //查询的系统ID与之前保存的不一致需要更新
                if (!string.IsNullOrEmpty(result.systemId)
                    && tempSysId != result.systemId)
                {
                    try
                    {
                        await SessionStorageSer.SetItem("TD037_SystemId", int.Parse(result.systemId).ToString());
                        if (i < 1)
                        {
                            var sysId = result.systemId;
                            SystemIdSer.Save(string.IsNullOrEmpty(sysId) ? "1" : sysId);
                            i++;
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            else
            {
                //重新更新连接状态
                timerSer.Stop();
                await SessionStorageSer.SetItem("IsConnected", true);
            }
        }
    }


    /// <summary>
    /// A single timer instance per component; each OnTimer call starts this same instance.
    /// </summary>
    private TimerService timerSer { get; set; } = new();

    /// <summary>
    /// The expected password compared in OnPasswordSave; replaced by OnSave and by a confirmed
    /// factory reset.
    /// </summary>
    private string passwordStr = "1";

    private void OnPasswordCancel()
    {
        passwordDialog = false;
    }

    private async Task ShowConfirm()
    {
        var confirm = await PopupService.ConfirmAsync(T("恢复出厂设置"), T("确定要恢复出厂设置吗？"));
        await HandleConfirmResult(confirm);
    }

    /// <summary>
    /// On confirmation, reinitialises the stored password for the current spec and reloads it into
    /// passwordStr, so the next comparison uses the reset value. Exceptions are swallowed, and the
    /// success snackbar is shown either way. Declining shows a warning snackbar instead.
    /// </summary>
    private async Task HandleConfirmResult(bool confirmed)
    {
        if (confirmed)
        {
            // 用户点击了确认
            try
            {
                if (Spec == "TD157")
                {
                    PwdSer.InitPassword("TD157");
                    passwordStr = PwdSer.GetPasswordStr("TD157");
                }
                else if (Spec == "TD186")
                {
                    PwdSer.InitPassword("TD186");
                    passwordStr = PwdSer.GetPasswordStr("TD186");
                }
                else if (Spec == "TD037")
                {
                    PwdSer.InitPassword("TD037");
                    passwordStr = PwdSer.GetPasswordStr("TD037");
                }
            }
            catch (Exception ex)
            {
                // ignored
            }

            await PopupService.EnqueueSnackbarAsync(T("恢复出厂设置成功"), AlertTypes.Info);
        }
        else
        {
            // 用户点击了取消
            await PopupService.EnqueueSnackbarAsync(T("恢复出厂设置失败"), AlertTypes.Warning);
        }
    }

    #endregion

    /// <summary>
    /// Clears and refills comList from SerialCheck, one entry per port name. Com is not cleared, so
    /// a previously chosen port stays selected even if it is no longer listed. The serial helper is
    /// created on the first call and reused afterwards.
    /// </summary>
    public void GetPortList()
    {
        comList.Clear();
        if (serial == null)
        {
            serial = new SerialOperationStreamUtil();
        }

        List<string> ports = SerialOperationStreamUtil.SerialCheck();

        foreach (var port in ports)
        {
            comList.Add(new VMItem(port, port));
        }
    }

    private SerialOperationStreamUtil serial;

    private void RefreshPort()
    {
        GetPortList();
    }

    /// <summary>
    /// All notifications go through here so they share the same snackbar options.
    /// </summary>
    private Task ShowMsgInfo(string content, AlertTypes type)
    {
        return PopupService.EnqueueSnackbarAsync(content, type, false, 5000);
    }

    #region 连接设备相关方法

    /// <summary>
    /// Closes the port dialog, shows the bar at 0 and renders before Connect, so the progress is
    /// visible while the handshake blocks.
    /// </summary>
    private async Task HandleOK()
    {
        ShowPg = true;
        dialog = false;
        Progress = 0;
        ProgressTip = T("IsConnecting");
        await InvokeAsync(() => StateHasChanged());
        //开始连接设备
        await Connect();
    }

    //连接设备
    private async Task Connect()
    {
        // A connection needs both a port and a spec; if either is null or empty, only an error is
        // shown.
        if (!string.IsNullOrEmpty(Com) && !string.IsNullOrEmpty(Spec))
        {
            try
            {
                // The third handshake argument is passed as an empty string; true means the device
                // answered.
                if (CpsService.HandShake(Com, Spec, ""))
                {
                    // 开始读取
                    ProgressTip = T("Reading");
                    await InvokeAsync(() => { StateHasChanged(); });
                    // These session keys let OnPasswordSave start monitoring and let later pages
                    // know the active port and spec.
                    await SessionStorageSer.SetItem("IsConnected", true);
                    await SessionStorageSer.SetItem("Spec", Spec);
                    await SessionStorageSer.SetItem("Com", Com);
                    // Navigates to the spec's page, e.g. "/TD186/Info".
                    NavMan.NavigateTo($"/{Spec}/Info", false, false);
                    await ShowMsgInfo(T("Connection Successful"), AlertTypes.Success);
                    DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
                    {
                        Entry = new VMMsgData(MsgType.ConnectDevice)
                    });

                    //保存最近设备
                    var recentDevices =
                        await LocalStorageSer.GetItem<List<VMRecentDevice>>("UserRecentDevice");
                    // The list is null on first use and is created empty.
                    if (recentDevices == null)
                    {
                        recentDevices = new List<VMRecentDevice>();
                    }

                    // 创建临时的key用于比较
                    var key = Com + Spec;

                    //保存设备信息
                    if (!recentDevices.Any(u => u.Key == key))
                    {
                        // Entries are keyed by port name followed by spec, e.g. COM3 and TD186
                        // give "COM3TD186". An existing key is not added again, and the list is
                        // written back either way.
                        recentDevices.Add(new VMRecentDevice()
                        {
                            Key = key, ComAndSpec = (Com, Spec)
                        });
                    }

                    await LocalStorageSer.SetItem("UserRecentDevice",
                        recentDevices);
                }
                else
                {
                    await ShowMsgInfo(T("Connect Fail"), AlertTypes.Error);
                }
            }
            catch (Exception e)
            {
                // Any exception from the handshake, navigation or storage is reported with its
                // message, and the attempt still ends in ResetProgress.
                await ShowMsgInfo(T($"Error: {e.Message}"), AlertTypes.Error);
            }
        }
        else
        {
            await InvokeAsync(() => StateHasChanged());
            await ShowMsgInfo(T("ConnectFail"), AlertTypes.Error);
        }

        // Runs on every path, so the progress bar hides after each attempt.
        ResetProgress();
    }

    private void ResetProgress()
    {
        ShowPg = false;
        Progress = 0;
    }

    /// <summary>
    /// Handles read-status events by name. Fail resets and reports, Progress updates the bar,
    /// Analyzing changes the tip, and Success navigates and broadcasts ConnectDevice; other
    /// statuses are ignored.
    /// </summary>
    private async void ShowReadProgress(string status, int p, int t)
    {
        switch (status)
        {
            case ("Fail"):
                Progress = 0;
                await InvokeAsync(() => StateHasChanged());
                await ShowMsgInfo(T("ReadFail"), AlertTypes.Error);
                ResetProgress();
                break;
            case ("Progress"):
                if (p > 0)
                {
                    // Percent is p/t scaled to 100 and rounded to even: p=45, t=200 gives 22.5,
                    // which rounds to 22. A p of 0 or less is skipped, and a t of 0 yields
                    // infinity rather than throwing.
                    Progress = Math.Ceiling(Math.Round((double)p / (double)t * 100));
                    await InvokeAsync(() => { StateHasChanged(); });
                }

                break;
            case ("Analyzing"):
                ProgressTip = T("Analyzing");
                await InvokeAsync(() => { StateHasChanged(); });
                break;
            // Mirrors a successful Connect: navigate to the spec's Info page, announce, broadcast
            // ConnectDevice, then hide the bar.
            case ("Success"):
                await InvokeAsync(() => StateHasChanged());

                NavMan.NavigateTo($"/{Spec}/Info", false, false);
                await ShowMsgInfo(T("ReadSuccessfully"), AlertTypes.Success);
                DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
                {
                    Entry = new VMMsgData(MsgType.ConnectDevice)
                });
                ResetProgress();
                //连接成功
                break;
        }
    }

    #endregion
}
