/*
 * Edits the TD037 receiver's function settings. It loads the last known model, validates it, and
 * encodes it as a hex frame sent through CpsService to the model named by the session's "Spec"
 * entry, then saves it. The entry TD037Cps.TD037_Table["FunctionSettingData"] is shared state: it
 * is read at start, overwritten on every save, and cleared then re-read around a sync request. The
 * date picker and three number fields hold SetDate split apart; they are recombined only when
 * applying.
 */
using ZenveRel.Core;
using ZenveRel.Model.Spec;
using ZenveRel.Model.VM;
using ZenveRel.Services;
using ZenveRel.Utils;
using CpsHelper.Spec;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Selnovia.Blazor;

namespace ZenveRel.Pages.TD037
{
    /// <summary>
    /// 接收机功能设置
    /// </summary>
    public partial class FunctionSetting
    {
        #region
        [Inject]
        private FunctuinSetServices FunSetSer { get; set; }

        [Inject]
        private SystemIDServices SystemIdSer { get; set; }

        [Inject]
        private IPopupService PopupService { get; set; }

        [Inject]
        private ISessionStorageService SessionStorageSer { get; set; }

        //绑定实体
        public TD037_FunctionSetting Model = new TD037_FunctionSetting();

        List<ComBoboxType> VibrationList = new List<ComBoboxType>()
        {
            new ComBoboxType{ Name="关闭",Id=0},
            new ComBoboxType{ Name="开启",Id=1}
        };
        List<ComBoboxType> LanguageList = new List<ComBoboxType>()
        {
            new ComBoboxType{ Name="英文",Id=0},
            new ComBoboxType{ Name="葡萄牙语",Id=1},
            new ComBoboxType{ Name="法语",Id=2},
            new ComBoboxType{ Name="德语",Id=3},
            new ComBoboxType{ Name="西班牙语",Id=4},
            new ComBoboxType{ Name="意大利语",Id=5},
            new ComBoboxType{ Name="俄语",Id=6}
        };
        //按键类别：关闭或开启
        List<ComBoboxType> btnKeyTypeItems = new List<ComBoboxType>()
        {
            new ComBoboxType{ Name="关闭",Id=0},
            new ComBoboxType{ Name="开启",Id=1}
        };

        /// <summary>
        /// ExtensionID must be 1–999, optionally with one leading zero. For example, "7", "042" and
        /// "0999" pass, while "0", "000" and "1000" fail.
        /// </summary>
        IEnumerable<Func<string, StringBoolean>> Rules { get; set; }
        /// <summary>
        /// Extension_Name must be 1 to 10 printable ASCII characters (0x20–0x7E, space included).
        /// Empty text, non-ASCII text or 11 characters fail.
        /// </summary>
        IEnumerable<Func<string, StringBoolean>> Rules3 { get; set; }

        public DateOnly selectedDateTime { get; set; }
        public int selectedDateTime_h { get; set; }
        public int selectedDateTime_m { get; set; }
        public int selectedDateTime_s { get; set; }
        #endregion

        /// <summary>
        /// 初始化：先取最后保存或接收的设置，否则取默认值
        /// </summary>
        protected override Task OnInitializedAsync()
        {
            // Each rule returns true, or the translated message when the value fails.
            Rules = new List<Func<string, StringBoolean>>()
            {
                value => value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^(0?[1-9][0-9]{0,2}|999)$") ? true : this.T("InputIsNumber")
            };
            Rules3 = new List<Func<string, StringBoolean>>()
            {
                value => value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^[\x20-\x7E]{1,10}$") ? true : this.T("InputIsStr")
            };
            // Prefers the in-memory last settings. When that entry is not a TD037_FunctionSetting
            // (null included), it falls back to the copy stored in LiteDB, and finally to a new
            // default model.
            var item = TD037Cps.TD037_Table["FunctionSettingData"] as TD037_FunctionSetting ?? FunSetSer.GetItem<TD037_FunctionSetting>();
            Model = item ?? new TD037_FunctionSetting();
            // The system ID always comes from SystemIDServices, replacing whatever KeyboardID the
            // loaded model held.
            Model.KeyboardID = SystemIdSer.GetSystemId();
            // A SetDate equal to default(DateTime) counts as never set, so the pickers show the
            // current local time instead.
            SetDateTime(item != null && item.SetDate != default ? item.SetDate : DateTime.Now);
            return base.OnInitializedAsync();
        }

        private void SetDateTime(DateTime dateTime)
        {
            selectedDateTime = DateOnly.FromDateTime(dateTime);
            selectedDateTime_h = dateTime.Hour;
            selectedDateTime_m = dateTime.Minute;
            selectedDateTime_s = dateTime.Second;
        }

        /// <summary>
        /// Fills the pickers with the current local date and time; Model.SetDate itself changes
        /// only when OnSave runs.
        /// </summary>
        public void getNowDate()
        {
            SetDateTime(DateTime.Now);
        }

        //按键类别改变后刷新
        private void OnKeyCallChanged()
        {
            StateHasChanged();
        }

        #region 按钮触发
        /// <summary>
        ///  应用：检查各项，写入设备并保存
        /// </summary>
        async Task<bool> OnSave()
        {
            try
            {
                // Evaluates the ExtensionID rules, then the Extension_Name rules, lazily. The
                // first result holding its T0 case (the message string) aborts the apply before
                // anything is sent.
                var broken = Rules.Select(rule => rule(Model.ExtensionID)).Concat(Rules3.Select(rule => rule(Model.Extension_Name)))
                    .FirstOrDefault(result => result.IsT0);
                if (broken != null)
                {
                    await ShowMsgInfo(broken.AsT0, AlertTypes.Warning);
                    return false;
                }
                if (string.IsNullOrEmpty(Model.KeyboardID))
                {
                    await ShowMsgInfo(this.T("系统ID设置") + " " + this.T("不能为空"), AlertTypes.Warning);
                    return false;
                }
                // An out-of-range hour, minute or second makes this constructor throw, which lands
                // in the catch and reports failure.
                Model.SetDate = new DateTime(selectedDateTime.Year, selectedDateTime.Month, selectedDateTime.Day, selectedDateTime_h, selectedDateTime_m, selectedDateTime_s);
                var specName = await SessionStorageSer.GetItem<string>("Spec");
                // The frame is sent first, then the model is saved to LiteDB and TD037_Table
                // without waiting for the device, and only then is the device's callback awaited.
                // Success requires both Save and CallBack to return true.
                WriteSetting(specName, Model);
                var res1 = Save(Model);
                var cbres = await CpsService.CallBack(specName);
                if (res1 && cbres)
                {
                    await ShowMsgInfo(this.T("应用") + " " + this.T("成功"), AlertTypes.Success);
                    return true;
                }
                await ShowMsgInfo(this.T("应用") + " " + this.T("失败"), AlertTypes.Warning);
                return false;
            }
            catch (Exception ex)
            {
                await ShowMsgInfo(this.T("应用") + " " + this.T("失败"), AlertTypes.Warning);
                return false;
            }
        }

        /// <summary>
        /// TD037接收机功能设置写入字符串：各项按页面顺序
        /// </summary>
        public void WriteSetting(string Spec, TD037_FunctionSetting obj)
        {
            // For 2024 the year text is "2024", and its last two characters, "24", are passed to
            // ToHex(2).
            var year = obj.SetDate.Year.ToString();
            // Fields are concatenated without separators in a fixed order, so that order and every
            // ToHex width define the payload layout. Reordering or resizing any field changes the
            // bytes sent. DayOfWeek goes out as 0 for Sunday through 6 for Saturday. The thirteen
            // key settings follow, then timing blocks 1, 2, 8 and 9, in that order.
            var dataStr = $"{obj.KeyboardID.ToHex(4)}"
                + $"{obj.ExtensionID.ToHex(4)}"
                + $"{ConvertMethods.StrToHexStr(obj.Extension_Name ?? "")}"
                + $"{obj.Extension_ResponseTime.ToString().ToHex(2)}"
                + $"{obj.Extension_Sound.ToString().ToHex(2)}"
                + $"{obj.Extension_Bell.ToString().ToHex(2)}"
                + $"{obj.Extension_Vibration.ToString().ToHex(2)}"
                + $"{obj.Language.ToString().ToHex(2)}"
                + $"{Flag(obj.Extension_Lighting)}"
                + $"{Flag(obj.MenuLock)}"
                + $"{year.Substring(year.Length - 2).ToHex(2)}"//后两位
                + $"{obj.SetDate.Month.ToString().ToHex(2)}"
                + $"{obj.SetDate.Day.ToString().ToHex(2)}"
                + $"{((int)obj.SetDate.DayOfWeek).ToString().ToHex(2)}"
                + $"{obj.SetDate.Hour.ToString().ToHex(2)}"
                + $"{obj.SetDate.Minute.ToString().ToHex(2)}"
                + $"{obj.SetDate.Second.ToString().ToHex(2)}"
                + string.Concat(new[] { obj.Key_Call, obj.Key_Cancel, obj.Key_Pay, obj.Key_Waiter, obj.Key_Order, obj.Key_Water, obj.Key_Help,
                    obj.Key_Cleaner, obj.Key_Emergent, obj.Key_Perfect, obj.Key_Good, obj.Key_Average, obj.Key_Lousy }.Select(key => key.ToString().ToHex(2)))
                + Timing(obj.IsOpen1, obj.Hour1, obj.Minute1, obj.Sunday1, obj.Monday1, obj.Tuesday1, obj.Wednesday1, obj.Thursday1, obj.Friday1, obj.Saturday1)
                + Timing(obj.IsOpen2, obj.Hour2, obj.Minute2, obj.Sunday2, obj.Monday2, obj.Tuesday2, obj.Wednesday2, obj.Thursday2, obj.Friday2, obj.Saturday2)
                + Timing(obj.IsOpen8, obj.Hour8, obj.Minute8, obj.Sunday8, obj.Monday8, obj.Tuesday8, obj.Wednesday8, obj.Thursday8, obj.Friday8, obj.Saturday8)
                + Timing(obj.IsOpen9, obj.Hour9, obj.Minute9, obj.Sunday9, obj.Monday9, obj.Tuesday9, obj.Wednesday9, obj.Thursday9, obj.Friday9, obj.Saturday9);
            // The frame is "FE9A", the payload byte count as hex (a 100-character dataStr gives
            // 50, written "32"), command "17", the payload, its check digit computed on the
            // upper-case payload, and "69". X2 pads to at least two digits, so a payload over 255
            // bytes would widen the count field to three digits.
            CpsService.SendData("FE9A" + (dataStr.Length / 2).ToString("X2") + "17" + dataStr + ConvertMethods.StrToHEX(ConvertMethods.CheckDigit(dataStr.ToUpper())) + "69", Spec);
        }

        /// <summary>
        /// Each boolean travels as one byte: "01" for true, "00" for false.
        /// </summary>
        private static string Flag(bool value) => value ? "01" : "00";

        //定时：开关、时、分、周日到周六
        private static string Timing(bool isOpen, int hour, int minute, params bool[] days)
        {
            // One block is the on/off flag, hour, minute and seven day flags. Callers pass the
            // days Sunday first, matching DayOfWeek numbering.
            return Flag(isOpen) + hour.ToString().ToHex(2) + minute.ToString().ToHex(2) + string.Concat(days.Select(Flag));
        }

        /// <summary>
        /// 保存并作为最后的设置
        /// </summary>
        private bool Save(TD037_FunctionSetting model)
        {
            // DbServices.OnSave returns true unless it throws. Storing the model in TD037_Table
            // makes it what the next page load shows.
            var result = FunSetSer.OnSave(model);
            TD037Cps.TD037_Table["FunctionSettingData"] = model;
            return result;
        }

        /// <summary>
        /// 恢复出厂设置事件
        /// </summary>
        private async Task ShowConfirm()
        {
            var result = await PopupService.ConfirmAsync(this.T("恢复出厂设置"), this.T("确定要恢复出厂设置吗？"), AlertTypes.None);
            if (result)
            {
                try
                {
                    // The factory reset builds a fresh default model that keeps the stored system
                    // ID and takes the current time. It is sent without awaiting CallBack, so the
                    // message reflects only the local save.
                    var Spec = await SessionStorageSer.GetItem<string>("Spec");
                    var model = new TD037_FunctionSetting();
                    model.KeyboardID = SystemIdSer.GetSystemId();
                    model.SetDate = DateTime.Now;
                    WriteSetting(Spec, model);//写入恢复出厂设置数据
                    Model = model;
                    SetDateTime(model.SetDate);
                    await ShowMsgInfo(this.T(Save(Model) ? "恢复出厂设置成功" : "恢复出厂设置失败"), AlertTypes.Info);
                }
                catch (Exception e)
                {
                    await ShowMsgInfo(this.T("恢复出厂设置失败"), AlertTypes.Warning);
                }
                // Re-renders after either outcome so the form reflects the current Model.
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// 同步指令：向设备读取设置并显示
        /// </summary>
        private async Task SynchroInstruction()
        {
            var specName = await SessionStorageSer.GetItem<string>("Spec");
            var systemId = SystemIdSer.GetSystemId();
            // A missing system ID is sent as "0".
            var dataStr = (systemId ?? "0").ToHex(4);
            // Clearing the entry first means that an entry present after CallBack was stored after
            // this request, not left over from an earlier save or sync.
            TD037Cps.TD037_Table.Remove("FunctionSettingData");
            // This is the read request: fixed length byte "02", command "19", the system ID
            // payload, its check digit and the "69" tail.
            CpsService.SendData("FE9A0219" + dataStr + ConvertMethods.StrToHEX(ConvertMethods.CheckDigit(dataStr)) + "69", specName);
            await CpsService.CallBack(specName);
            // Success is judged only by the table entry; the CallBack result is ignored. The
            // reply's KeyboardID is then replaced with the local system ID.
            if (TD037Cps.TD037_Table["FunctionSettingData"] is TD037_FunctionSetting item)
            {
                item.KeyboardID = systemId;
                Model = item;
                SetDateTime(item.SetDate != default ? item.SetDate : DateTime.Now);
                await ShowMsgInfo(this.T("同步指令") + " " + this.T("成功"), AlertTypes.Success);
            }
            else
            {
                await ShowMsgInfo(this.T("同步指令") + " " + this.T("失败"), AlertTypes.Warning);
            }
        }
        #endregion

        Task ShowMsgInfo(string content, AlertTypes type)
        {
            return PopupService.EnqueueSnackbarAsync(content, type);
        }
    }
}
