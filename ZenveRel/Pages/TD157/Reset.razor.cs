/*
 * Shows one button that resets the TD157 function settings to defaults after the user confirms in
 * a popup. On confirmation it reads the system ID and the "Spec" value from session storage, and
 * builds a default TD157_FunctionSetting that carries that ID. WriteSetting encodes that object as
 * a hex frame and sends it, and only then is the object saved through FunSetSer. Only a successful
 * save replaces the "FunctionSettingData" entry in the shared TD157Cps.TD157_Table and shows a
 * success snackbar. A cancel, an empty ID or a failed save each show the failure snackbar.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using CpsHelper.Spec;
using Selnovia.Blazor;
using Selnovia.Web.Services;
using ZenveRel.Model.VM;
using ZenveRel.Core;
using Selnovia.Web.Global;
using ZenveRel.Services;
using ZenveRel.Utils;
using ZenveRel.Model.Spec;
using Selnovia.Web.Components;

namespace ZenveRel.Pages.TD157;

[Route("/TD157/Reset")]
public class Reset : ProComponentBase
{
    #region 注入服务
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

    /// <summary>
    /// The sequence numbers 0 to 3 are fixed literals, so the renderer can match this tree across
    /// renders; keep them constant when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MxButton>(0);
        // Creating the callback with this as receiver lets the component re-render after
        // ShowConfirm finishes.
        builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowConfirm));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.AddContent(3, T("恢复出厂设置"));
        }));
        builder.CloseComponent();
    }

    //恢复出厂设置
    private async Task ShowConfirm()
    {
        var result =await PopupService.ConfirmAsync(T("恢复出厂设置"),T("确定要恢复出厂设置吗？"),BlazorComponent.AlertTypes.None);

        // A cancelled dialog passes false and also ends in the failure snackbar.
        await HandleConfirmResult(result);
    }

    // 将逻辑提取到单独的方法中
    private async Task HandleConfirmResult(bool confirmed)
    {
        // 在异步上下文中正确处理结果
        if (confirmed)
            {
                string tempSysId = SystemIdSer.GetSystemId();
                // A null or empty system ID skips the whole reset.
                if (tempSysId is not null&& !string.IsNullOrEmpty(tempSysId))
                {  
                     // The stored "Spec" value is passed unchanged to CpsService.SendData.
                     string TempSpec = await SessionStorageSer.GetItem<string>("Spec");
                     //恢复默认值
                     TD157_FunctionSetting obj = new TD157_FunctionSetting();
                     obj.KeyboardID = tempSysId;
                     // The frame is sent before OnSave runs, so it goes out even when the save
                     // then fails.
                     WriteSetting(TempSpec,obj);
                    if (FunSetSer.OnSave(obj))
                    {
                        // Removing before adding replaces any earlier entry under the same key.
                        TD157Cps.TD157_Table.Remove("FunctionSettingData");
                        TD157Cps.TD157_Table.Add("FunctionSettingData", obj);
                     
                        //提示成功
                        await PopupService.EnqueueSnackbarAsync(T("恢复出厂设置成功"), BlazorComponent.AlertTypes.Success);
                    }
                    else
                    {
                       
                        //提示失败
                        await PopupService.EnqueueSnackbarAsync(T("恢复出厂设置失败"), BlazorComponent.AlertTypes.Warning);
                    }
                }
                else
                {
                    //提示失败
                    await PopupService.EnqueueSnackbarAsync(T("恢复出厂设置失败"), BlazorComponent.AlertTypes.Warning);
                }
            }
            else
            {
                //提示失败
                await PopupService.EnqueueSnackbarAsync(T("恢复出厂设置失败"), BlazorComponent.AlertTypes.Warning);
            }
    }

    /// <summary>
    /// Builds the payload S as "09", then the system ID, then seven two-character fields, which
    /// makes 20 hex characters in all; it then wraps S in a frame and sends it.
    /// </summary>
    public void WriteSetting(string Spec, TD157_FunctionSetting obj)
    { // Main Parameter\Extend Parameter
        string S = "09";
        // The system ID uses a width argument of 4, while the other numeric fields use 2.
        var temp_SystemID = ConvertMethods.ToHex(obj.KeyboardID.ToString(), 4);
        var temp_ExtensionVolume = ConvertMethods.ToHex(obj.Extension_Buzzer.ToString(), 2);//扩展音量
        var temp_ResponseTime = ConvertMethods.ToHex(obj.Extension_ResponseTime.ToString(), 2);//扩展响应时间
        // Each boolean becomes one of two fixed codes: "4E" when true and "46" when false.
        var Extension_Vibration = obj.Extension_Vibration ? "4E" : "46";
        var temp_Extension_Lighting = ConvertMethods.ToHex(obj.Extension_Lighting.ToString(), 2);//扩展灯光

        var temp_Extension_AlarmDuration = ConvertMethods.ToHex(obj.Extension_AlarmDuration.ToString(), 2);//扩展报警时长
        var Host_Vibration = obj.Host_Vibration ? "4E" : "46";
        var Host_Beep = obj.Host_Buzzer ? "4E" : "46";
        //母机蜂鸣器
        S +=
                temp_SystemID +
                temp_ExtensionVolume +
                temp_ResponseTime +
                Extension_Vibration +
                temp_Extension_Lighting +
                temp_Extension_AlarmDuration +
                Host_Vibration +
                Host_Beep;
        // The frame is "FE9A", then S, then the hex form of the check digit computed over the
        // upper-cased S, then "69".
        CpsService.SendData("FE9A" + S + ConvertMethods.StrToHEX(ConvertMethods.CheckDigit(S.ToUpper())) + "69", Spec);
    }
}
