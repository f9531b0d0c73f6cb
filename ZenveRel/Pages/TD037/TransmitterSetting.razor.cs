/*
 * Renders a transmitter settings form, loads its starting values, and on apply packs them into one
 * hex frame sent through CpsService before saving them through TransmitterSetServices.
 * BuildRenderTree draws a card whose body comes from BuildForm, which builds rows through small
 * helpers that each bind one input to a Model property or to the separate date and clock fields.
 * OnInitializedAsync has to run before the first render, since it creates the validation rule
 * lists the inputs use and picks Model from a shared table, a stored item or a fresh object. Both
 * apply and factory reset call WriteSetting first, then persist.
 */
using ZenveRel.Core;
using ZenveRel.Model.Spec;
using ZenveRel.Model.VM;
using ZenveRel.Services;
using ZenveRel.Utils;
using CpsHelper.Spec;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Selnovia.Blazor;
using Selnovia.Web.Components;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
namespace ZenveRel.Pages.TD037
{
    /// <summary>
    /// Page component at the shown route whose whole markup is built in code; its editable state is
    /// Model plus the four selectedDateTime fields, which are merged into Model only on apply.
    /// </summary>
    [Route("/TD037/TransmitterSetting")]
    public class TransmitterSetting : ProComponentBase
    {
        #region
        /// <summary>
        /// 系统设置业务类
        /// </summary>
        [Inject]
        private TransmitterSetServices TransmitterSetSer { get; set; }

        /// <summary>
        /// Source of the system ID that overwrites KeyboardID each time a model is loaded or reset;
        /// OnSave writes KeyboardID back through it.
        /// </summary>
        [Inject]
        private SystemIDServices SystemIdSer { get; set; }

        [Inject]
        private CallRecordServices CallRecordSer { get; set; }

        /// <summary>
        /// Second place initialization looks for a stored TD037_TransmitterSetting when the shared
        /// table lookup yields none.
        /// </summary>
        [Inject]
        private FunctuinSetServices FunSetSer { get; set; }
        [Inject]
        private PasswordServices PwdSer { get; set; }

        [Inject]
        private AvaloniaFileService FileService { get; set; }

        /// <summary>
        /// Shows the factory-reset confirmation and each success or failure snackbar, either
        /// directly or through ShowMsgInfo.
        /// </summary>
        [Inject]
        private IPopupService PopupService { get; set; }
        [Inject]
        private IDispatchService<VMMsgData> DispatchService { get; set; }
        [Microsoft.AspNetCore.Components.Inject]
        private NavigationManager NavMan { get; set; }
        /// <summary>
        /// Holds the "Spec" value that OnSave and the reset path read and pass to WriteSetting,
        /// which hands it to CpsService.SendData with the frame.
        /// </summary>
        [Inject]
        private ISessionStorageService SessionStorageSer { get; set; }
        [Inject]
        private ILocalStorageService LocalStorageSer { get; set; }
        //绑定实体
        public TD037_TransmitterSetting Model = new TD037_TransmitterSetting();


        List<ComBoboxType> IsOpenList = new List<ComBoboxType>()
    {
        new ComBoboxType{ Name="关闭",Id=0},
        new ComBoboxType{ Name="开启",Id=1}
    };
        /// <summary>
        /// Choices for the two timed calls; the chosen Id (0, 1 or 2) is stored in IsOpen1 or
        /// IsOpen2 and written into the frame as-is by WriteSetting.
        /// </summary>
        List<ComBoboxType> IsOpenTimerList = new List<ComBoboxType>()
    {
        new ComBoboxType{ Name="关闭",Id=0},
        new ComBoboxType{ Name="单次",Id=1},
        new ComBoboxType{ Name="每天循环",Id=2}
    };
        /// <summary>
        /// Language choices bound to Model.Language; the Id, 0 to 6, is the number WriteSetting
        /// sends, so renumbering these entries changes what is transmitted for the same visible
        /// language.
        /// </summary>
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

        #region Rule
        /// <summary>
        /// Validation lists filled in OnInitializedAsync; Rules is attached to every field built by
        /// AddTextInput and Rules4 to the password input, so they stay null until initialization
        /// has run.
        /// </summary>
        IEnumerable<Func<string, StringBoolean>> Rules { get; set; }
        IEnumerable<Func<string, StringBoolean>> Rules2 { get; set; }
        IEnumerable<Func<string, StringBoolean>> Rules3 { get; set; }
        IEnumerable<Func<string, StringBoolean>> Rules4 { get; set; }
        #endregion
        /// <summary>
        /// Flipped by the password field's append icon; it switches the input Type between text and
        /// password and picks the matching eye icon.
        /// </summary>
        bool showPassword { get; set; }

        /// <summary>
        /// Date and clock parts edited separately on the form and combined into Model.SetDate only
        /// inside OnSave; changing them alone leaves Model untouched.
        /// </summary>
        public DateOnly selectedDateTime { get; set; }
        public int selectedDateTime_h { get; set; }
        public int selectedDateTime_m { get; set; }
        public int selectedDateTime_s { get; set; }


        #endregion

        #region 页面布局
        /// <summary>
        /// 页面布局
        /// </summary>
        /// <param name="builder"></param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outer card: an actions area holding the translated heading, then a text area whose
            // entire content comes from BuildForm.
            builder.OpenComponent<MxCard>(0);
            builder.AddAttribute(1, "ChildContent", new RenderFragment(card =>
            {
                card.OpenComponent<MxCardActions>(0);
                card.AddAttribute(1, "ChildContent", new RenderFragment(title => title.AddContent(0, this.T("功能设置"))));
                card.CloseComponent();
                card.OpenComponent<MxCardText>(2);
                card.AddAttribute(3, "ChildContent", new RenderFragment(BuildForm));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// 设置表单
        /// </summary>
        /// <param name="form"></param>
        private void BuildForm(RenderTreeBuilder form)
        {
            // Rows use fixed sequence numbers 0 to 11, with the two hr markups taking 5 and 8;
            // each helper opens its own region, so the numbers inside one row never clash with
            // another row's.
            AddRow(form, 0, true, row =>
            {
                AddLabelCol(row, 0, 4, "系统ID设置");
                AddCol(row, 1, 8, null, col => AddTextInput(col, 0, Model.KeyboardID, v => Model.KeyboardID = v, () => Model.KeyboardID));
            });
            AddRow(form, 1, true, row =>
            {
                AddLabelCol(row, 0, 4, "发射机提示音音量");
                AddCol(row, 1, 8, null, col =>
                {
                    col.OpenComponent<MxSubheader>(0);
                    col.AddAttribute(1, "Style", "overflow:visible");
                    // The volume field sits in a subheader with visible overflow; its max of 3
                    // goes to NumberProps.Max through AddNumberField.
                    col.AddAttribute(2, "ChildContent", new RenderFragment(sub =>
                        AddNumberField(sub, 0, 3, "max-width:300px;min-width:150px;", Model.Extension_Sound, v => Model.Extension_Sound = v, () => Model.Extension_Sound)));
                    col.CloseComponent();
                });
            });
            AddRow(form, 2, true, row =>
            {
                AddLabelCol(row, 0, 4, "语言");
                AddCol(row, 1, 2, null, col => AddSelect(col, 0, LanguageList, Model.Language, v => Model.Language = v, () => Model.Language));
            });
            AddRow(form, 3, true, row =>
            {
                AddLabelCol(row, 0, 4, "用户密码");
                AddCol(row, 1, 8, null, col =>
                {
                    // Built inline instead of through AddTextInput because it needs Rules4, a
                    // switchable Type, a placeholder and an append icon that helper does not set.
                    col.OpenComponent<MxInput<string>>(0);
                    col.AddAttribute(1, "Type", showPassword ? "text" : "password");
                    col.AddAttribute(2, "Label", this.T("密码"));
                    col.AddAttribute(3, "Rules", Rules4);
                    col.AddAttribute(4, "Dense", true);
                    col.AddAttribute(5, "SingleLine", true);
                    col.AddAttribute(6, "Placeholder", this.T("请输入密码"));
                    col.AddAttribute(7, "FullWidth", true);
                    // Clicking the eye icon flips showPassword; the callback's receiver is this
                    // component, so the new Type and icon appear when it next renders.
                    col.AddAttribute(8, "OnAppendClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { showPassword = !showPassword; }));
                    col.AddAttribute(9, "AppendIcon", showPassword ? "iconfont mx-eye-fill" : "iconfont mx-eyeslash-fill");
                    col.AddAttribute(10, "Outlined", true);
                    col.AddAttribute(11, "Style", "max-width:300px;min-width:300px;");
                    col.AddAttribute(12, "Value", Model.passwordStr);
                    col.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<string>(this, v => { Model.passwordStr = v; }));
                    col.AddAttribute(14, "ValueExpression", (Expression<Func<string>>)(() => Model.passwordStr));
                    col.CloseComponent();
                });
            });
            AddRow(form, 4, false, row =>
            {
                AddLabelCol(row, 0, 4, "设置时间&日期");
                AddCol(row, 1, 2, "display: flex; align-items: center;", col =>
                {
                    col.OpenComponent<MxDatePicker>(0);
                    col.AddAttribute(1, "InitDate", selectedDateTime);
                    col.AddAttribute(2, "Value", (DateOnly?)selectedDateTime);
                    // A null value from the picker keeps the previous date, so selectedDateTime
                    // never becomes empty.
                    col.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, v => selectedDateTime = v ?? selectedDateTime));
                    col.CloseComponent();
                });
                AddCol(row, 2, 6, "display: flex; align-items: center;", col =>
                {
                    // Hour, minute and second are capped through NumberProps at 23, 59 and 59; if
                    // a value outside those ranges does reach these fields, the DateTime built in
                    // OnSave throws and its catch reports failure.
                    AddNumberField(col, 0, 23, "max-width: 80px; min-width: 40px; margin-right: 5px;", selectedDateTime_h, v => selectedDateTime_h = v, () => selectedDateTime_h);
                    col.AddMarkupContent(1, "<b>：</b>");
                    AddNumberField(col, 2, 59, "max-width: 80px; min-width: 40px;", selectedDateTime_m, v => selectedDateTime_m = v, () => selectedDateTime_m);
                    col.AddMarkupContent(3, "<b>：</b>");
                    AddNumberField(col, 4, 59, "max-width: 80px; min-width: 40px;", selectedDateTime_s, v => selectedDateTime_s = v, () => selectedDateTime_s);
                    col.AddMarkupContent(5, "&nbsp;&nbsp;&nbsp;&nbsp;");
                    col.OpenComponent<MxButton>(6);
                    // getNowDate fills the date and the three clock fields from the current local
                    // time; Model.SetDate only changes later, when OnSave runs.
                    col.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, getNowDate));
                    col.AddAttribute(8, "ChildContent", new RenderFragment(text => text.AddContent(0, this.T("设置当前时间"))));
                    col.CloseComponent();
                });
            });
            form.AddMarkupContent(5, "<hr style=\"margin-block:10px;\">");
            AddRow(form, 6, true, row =>
            {
                AddLabelCol(row, 0, 4, "定时1呼叫");
                // Timer 1 row: mode from IsOpenTimerList plus hour and minute; the timer 2 rows
                // below repeat this layout with the 2-suffixed properties.
                AddCol(row, 1, 1, null, col => AddSelect(col, 0, IsOpenTimerList, Model.IsOpen1, v => Model.IsOpen1 = v, () => Model.IsOpen1));
                AddLabelCol(row, 2, 1, "时间");
                AddCol(row, 3, 3, "display: flex; align-items: center;", col =>
                {
                    AddNumberField(col, 0, 23, "max-width: 100px; min-width: 80px; margin-right: 5px;", Model.Hour1, v => Model.Hour1 = v, () => Model.Hour1);
                    col.AddMarkupContent(1, "<b>：</b>");
                    AddNumberField(col, 2, 59, "max-width: 100px; min-width: 80px;", Model.Minute1, v => Model.Minute1 = v, () => Model.Minute1);
                });
            });
            AddRow(form, 7, false, row =>
            {
                AddLabelCol(row, 0, 4, "呼叫号码");
                // The call number uses AddTextInput, so it is checked by Rules like the system ID
                // and must be a number from 1 to 999 to pass.
                AddCol(row, 1, 2, null, col => AddTextInput(col, 0, Model.CallNumber1, v => Model.CallNumber1 = v, () => Model.CallNumber1));
            });
            form.AddMarkupContent(8, "<hr style=\"margin-block:10px;\">");
            AddRow(form, 9, true, row =>
            {
                AddLabelCol(row, 0, 4, "定时2呼叫");
                AddCol(row, 1, 1, null, col => AddSelect(col, 0, IsOpenTimerList, Model.IsOpen2, v => Model.IsOpen2 = v, () => Model.IsOpen2));
                AddLabelCol(row, 2, 1, "时间");
                AddCol(row, 3, 3, "display: flex; align-items: center;", col =>
                {
                    AddNumberField(col, 0, 23, "max-width: 100px; min-width: 80px; margin-right: 5px;", Model.Hour2, v => Model.Hour2 = v, () => Model.Hour2);
                    col.AddMarkupContent(1, "<b>：</b>");
                    AddNumberField(col, 2, 59, "max-width: 100px; min-width: 80px;", Model.Minute2, v => Model.Minute2 = v, () => Model.Minute2);
                });
            });
            AddRow(form, 10, false, row =>
            {
                AddLabelCol(row, 0, 4, "呼叫号码");
                AddCol(row, 1, 2, null, col => AddTextInput(col, 0, Model.CallNumber2, v => Model.CallNumber2 = v, () => Model.CallNumber2));
            });
            AddRow(form, 11, true, row =>
            {
                AddCol(row, 0, 12, null, col =>
                {
                    // Apply runs OnSave, whose bool result the button ignores; the factory-reset
                    // button only opens a confirmation through ShowConfirm.
                    AddButton(col, 0, this.T("应用"), EventCallback.Factory.Create<MouseEventArgs>(this, OnSave), null);
                    AddButton(col, 1, this.T("恢复出厂设置"), EventCallback.Factory.Create<MouseEventArgs>(this, ShowConfirm), "font-size:10px");
                });
            });
        }

        /// <summary>
        /// Wraps one MxRow in a region keyed by sequence; aligned rows get Baseline alignment,
        /// while the others leave Align unset.
        /// </summary>
        private void AddRow(RenderTreeBuilder builder, int sequence, bool aligned, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MxRow>(0);
            if (aligned)
            {
                StringEnum<AlignTypes> align = AlignTypes.Baseline;
                builder.AddAttribute(1, "Align", align);
            }
            builder.AddAttribute(2, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Every column gets Sm 12 while Md comes from the caller; Style is added only when one is
        /// given.
        /// </summary>
        private void AddCol(RenderTreeBuilder builder, int sequence, StringNumber md, string style, RenderFragment content)
        {
            StringNumber sm = 12;
            builder.OpenRegion(sequence);
            builder.OpenComponent<MxCol>(0);
            builder.AddAttribute(1, "Md", md);
            builder.AddAttribute(2, "Sm", sm);
            if (style != null)
            {
                builder.AddAttribute(3, "Style", style);
            }
            builder.AddAttribute(4, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Label column: the text is passed through T for translation and laid out flush right on a
        /// single line.
        /// </summary>
        private void AddLabelCol(RenderTreeBuilder builder, int sequence, StringNumber md, string text)
        {
            AddCol(builder, sequence, md, null, col =>
            {
                col.OpenComponent<MxSubheader>(0);
                col.AddAttribute(1, "Style", "justify-content: flex-end;white-space:nowrap");
                col.AddAttribute(2, "ChildContent", new RenderFragment(label => label.AddContent(0, this.T(text))));
                col.CloseComponent();
            });
        }

        /// <summary>
        /// Text input bound through Value, ValueChanged and ValueExpression; it always validates
        /// with Rules and carries an empty label.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MxInput<string>>(0);
            builder.AddAttribute(1, "Type", "text");
            builder.AddAttribute(2, "Label", "");
            builder.AddAttribute(3, "Rules", Rules);
            builder.AddAttribute(4, "Dense", true);
            builder.AddAttribute(5, "SingleLine", true);
            builder.AddAttribute(6, "Outlined", true);
            builder.AddAttribute(7, "Style", "max-width:300px;min-width:150px;");
            builder.AddAttribute(8, "Value", value);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            builder.AddAttribute(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Integer field whose NumberProps set min 0, step 1 and the caller's max: 23 for hours, 59
        /// for minutes and seconds, 3 for the sound volume.
        /// </summary>
        private void AddNumberField(RenderTreeBuilder builder, int sequence, int max, string style, int value, Action<int> valueChanged, Expression<Func<int>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MxTextField<int>>(0);
            builder.AddAttribute(1, "Label", "");
            builder.AddAttribute(2, "Type", "number");
            builder.AddAttribute(3, "Dense", true);
            builder.AddAttribute(4, "SingleLine", true);
            builder.AddAttribute(5, "NumberProps", new Action<TextFieldNumberProperty>(prop =>
            {
                prop.Min = 0;
                prop.Max = max;
                prop.Step = 1;
            }));
            builder.AddAttribute(6, "Outlined", true);
            builder.AddAttribute(7, "Style", style);
            builder.AddAttribute(8, "Value", value);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<int>(this, valueChanged));
            builder.AddAttribute(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Autocomplete over ComBoboxType items: the shown text is the translated Name and the item
        /// value is Id as int?, while the bound Value and ValueChanged use plain int.
        /// </summary>
        private void AddSelect(RenderTreeBuilder builder, int sequence, List<ComBoboxType> items, int value, Action<int> valueChanged, Expression<Func<int>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MxAutocomplete<ComBoboxType, int?, int>>(0);
            builder.AddAttribute(1, "Items", items);
            builder.AddAttribute(2, "Outlined", true);
            builder.AddAttribute(3, "Style", "max-width:300px;min-width:150px;");
            builder.AddAttribute(4, "Label", "");
            builder.AddAttribute(5, "ItemText", new Func<ComBoboxType, string>(r => this.T(r.Name)));
            builder.AddAttribute(6, "ItemValue", new Func<ComBoboxType, int?>(r => r.Id));
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<int>(this, valueChanged));
            builder.AddAttribute(9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Primary button inside a left-floated subheader; the style argument goes to the button
        /// only when given, as the reset button does with a smaller font.
        /// </summary>
        private void AddButton(RenderTreeBuilder builder, int sequence, string text, EventCallback<MouseEventArgs> onClick, string style)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MxSubheader>(0);
            builder.AddAttribute(1, "Style", "float:left;margin-left: 12px;");
            builder.AddAttribute(2, "ChildContent", new RenderFragment(sub =>
            {
                sub.OpenComponent<MxButton>(0);
                sub.AddAttribute(1, "Color", "primary");
                sub.AddAttribute(2, "OnClick", onClick);
                if (style != null)
                {
                    sub.AddAttribute(3, "Style", style);
                }
                sub.AddAttribute(4, "ChildContent", new RenderFragment(label => label.AddContent(0, text)));
                sub.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitializedAsync()
        {
            // Accepts one to three digits that start with 1-9, optionally after a single 0, or
            // 999: "7", "07" and "999" pass; "0", "007", "1000" and null fail with the translated
            // InputIsNumber text.
            Rules = new List<Func<String, StringBoolean>>()
            {
                value =>
                {
                    if (value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^(0?[1-9][0-9]{0,2}|999)$"))
                        return true;
                    else
                        return this.T("InputIsNumber");
                }
            };
            Rules2 = new List<Func<String, StringBoolean>>()
            {
                value =>
                {
                    if (value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^(0?[1-9][0-9]{0,2}|998)$"))
                        return true;
                    else
                        return this.T("InputIsNumber");
                }
            };
            Rules3 = new List<Func<String, StringBoolean>>()
            {
                value =>
                {
                    // One to ten printable ASCII characters, space through tilde; an empty string
                    // or an eleven-character string fails with InputIsStr.
                    if (value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^[\x20-\x7E]{1,10}$"))
                        return true;
                    else
                        return this.T("InputIsStr");
                }
            };
            Rules4 = new List<Func<String, StringBoolean>>()//限制为4个数字
          {
              value =>
              {
                  // Exactly four ASCII digits: "0123" passes, while "123", "12345" and null fail
                  // with the InputIsNumber3 text.
                  if (value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^^([0-9]{4})$"))
                      return true;
                  else
                      return this.T("InputIsNumber3");
              }
          };
            // First choice is the shared table entry under "FunctionSettingData"; when found, only
            // KeyboardID is refreshed from the system ID and the four date and clock fields keep
            // their default values.
            var obj = CpsHelper.Spec.TD037Cps.TD037_Table["FunctionSettingData"] as TD037_TransmitterSetting;
            if (obj != null)
            {
                var systemid = SystemIdSer.GetSystemId();
                obj.KeyboardID = systemid;
                Model = obj;
            }
            else
            {
                // Otherwise the stored item is used: it gets the current system ID, is placed in
                // the table under "TransmitterSettingData", and its SetDate is split into the date
                // and clock fields.
                var item = FunSetSer.GetItem<TD037_TransmitterSetting>();
                if (item != null)
                {
                    var systemid = SystemIdSer.GetSystemId();
                    item.KeyboardID = systemid;
                    Model = item;
                    CpsHelper.Spec.TD037Cps.TD037_Table.Remove("TransmitterSettingData");
                    CpsHelper.Spec.TD037Cps.TD037_Table.Add("TransmitterSettingData", item);
                    var dateTime = item.SetDate;
                    //初始化表
                    selectedDateTime = DateOnly.FromDateTime(dateTime);
                    selectedDateTime_h = dateTime.Hour;
                    selectedDateTime_m = dateTime.Minute;
                    selectedDateTime_s = dateTime.Second;
                }
                else
                {
                    // With nothing stored, a fresh model is used and the date and clock fields
                    // start at the current local time.
                    Model = new TD037_TransmitterSetting();
                    //初始化表
                    selectedDateTime = DateOnly.FromDateTime(DateTime.Now);
                    selectedDateTime_h = DateTime.Now.Hour;
                    selectedDateTime_m = DateTime.Now.Minute;
                    selectedDateTime_s = DateTime.Now.Second;
                }
            }
            // All setup above is synchronous and is finished before the base initialization task
            // is returned.
            return base.OnInitializedAsync();
        }
        public void getNowDate()
        {
            selectedDateTime = DateOnly.FromDateTime(DateTime.Now);
            selectedDateTime_h = DateTime.Now.Hour;
            selectedDateTime_m = DateTime.Now.Minute;
            selectedDateTime_s = DateTime.Now.Second;
        }
        #region 按钮触发
        /// <summary>
        ///  保存按钮事件
        /// </summary>
        /// <returns></returns>
        async Task<bool> OnSave()
        {
            try
            {
                // A null or empty system ID stops the save before anything is sent or stored, and
                // the method returns false.
                if (string.IsNullOrEmpty(Model.KeyboardID))
                {
                    await ShowMsgInfo(this.T("系统ID设置") + " " + this.T("不能为空"), AlertTypes.Warning);
                    return false;
                }
                // The only place SetDate is taken from the form, so WriteSetting below sends the
                // date and time shown on screen.
                Model.SetDate = new DateTime(selectedDateTime.Year, selectedDateTime.Month, selectedDateTime.Day, selectedDateTime_h, selectedDateTime_m, selectedDateTime_s);
                // The steps run in order: send the frame for this spec, save the system ID,
                // persist and reload Model, then await CpsService.CallBack; success is shown only
                // when both the save and the callback return true.
                var specName = await SessionStorageSer.GetItem<string>("Spec");
                WriteSetting(specName, Model);
                SystemIdSer.Save(Model.KeyboardID);
                var res1 = await SaveAndRefresh(Model);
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
                // Any exception, including one from an invalid date or time, ends in the same
                // failure snackbar and a false result.
                await ShowMsgInfo(this.T("应用") + " " + this.T("失败"), AlertTypes.Warning);
                return false;
            }
        }
        /// <summary>
        /// TD037系统设置写入字符串
        /// </summary>
        /// <param name="Spec"></param>
        /// <param name="obj"></param>
        public void WriteSetting(string Spec, TD037_TransmitterSetting obj)
        {

            // Each part is turned into a decimal string before ToHex is applied; for example a
            // four-digit year keeps only its last two characters through the Substring below.
            var year = obj.SetDate.Year.ToString();

            var month = obj.SetDate.Month.ToString();

            var day = obj.SetDate.Day.ToString();

            // DayOfWeek cast to int counts Sunday as 0 through Saturday as 6.
            var week = (int)obj.SetDate.DayOfWeek;

            var hour = obj.SetDate.Hour.ToString();

            var minute = obj.SetDate.Minute.ToString();

            var second = obj.SetDate.Second.ToString();

            // The order of this concatenation is the frame layout: system ID, volume, date and
            // weekday, time, timer 1, timer 2, password, language; the system ID, call numbers and
            // password pass 4 to ToHex, every other field passes 2.
            var dataStr = $"{obj.KeyboardID.ToString().ToHex(4)}"
                + $"{obj.Extension_Sound.ToString().ToHex(2)}"
                + $"{year.Substring(year.Length - 2).ToHex(2)}"//后两位
                + $"{month.ToString().ToHex(2)}"
                + $"{day.ToHex(2)}"
                + $"{week.ToString().ToHex(2)}"
                + $"{hour.ToString().ToHex(2)}"
                + $"{minute.ToString().ToHex(2)}"
                + $"{second.ToString().ToHex(2)}"
                + $"{obj.IsOpen1.ToString().ToHex(2)}"
                + $"{obj.Hour1.ToString().ToHex(2)}"
                + $"{obj.Minute1.ToString().ToHex(2)}"
                + $"{obj.CallNumber1.ToHex(4)}"
                + $"{obj.IsOpen2.ToString().ToHex(2)}"
                + $"{obj.Hour2.ToString().ToHex(2)}"
                + $"{obj.Minute2.ToString().ToHex(2)}"
                + $"{obj.CallNumber2.ToHex(4)}"
                + $"{obj.passwordStr.ToHex(4)}"
                + $"{obj.Language.ToString().ToHex(2)}";
            // The sent string is the fixed prefix, the body, CheckDigit of the upper-cased body
            // passed through StrToHEX, and the fixed suffix 69; Spec goes with it to
            // CpsService.SendData, and nothing comes back to the caller.
            CpsService.SendData("FE9A1816" + dataStr + ConvertMethods.StrToHEX(ConvertMethods.CheckDigit(dataStr.ToUpper())) + "69", Spec);

        }
        /// <summary>
        /// 保存元数据并刷新
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        public async Task<bool> SaveAndRefresh(TD037_TransmitterSetting Model)
        {
            // This method's return value is the result of OnSave; the reload after it only
            // refreshes state and never changes that result.
            var result = TransmitterSetSer.OnSave(Model);

            var item = TransmitterSetSer.GetItem<TD037_TransmitterSetting>();
            // When a stored item comes back, it replaces Model and the table entry; the date and
            // clock fields are left as they were.
            if (item != null)
            {
                this.Model = item;
                CpsHelper.Spec.TD037Cps.TD037_Table.Remove("TransmitterSettingData");
                CpsHelper.Spec.TD037Cps.TD037_Table.Add("TransmitterSettingData", item);
            }
            // InvokeAsync runs StateHasChanged on the renderer's context, so the page redraws with
            // the reloaded Model.
            await InvokeAsync(StateHasChanged);
            return result;
        }
        /// <summary>
        /// 恢复出厂设置事件
        /// </summary>
        private async Task ShowConfirm()
        {
            // The bool from ConfirmAsync goes straight to HandleConfirmResult, which does nothing
            // unless the user confirmed.
            var result = await PopupService.ConfirmAsync(this.T("恢复出厂设置"), this.T("确定要恢复出厂设置吗？"), AlertTypes.None);
            await HandleConfirmResult(result);
        }

        private async Task HandleConfirmResult(bool confirmed)
        {
            if (confirmed)
            {
                try
                {
                    var Spec = await SessionStorageSer.GetItem<string>("Spec");
                    #region
                    // The reset model is a new default object with only the system ID and the
                    // current time filled in; it is sent with WriteSetting before being saved.
                    var model = new TD037_TransmitterSetting();
                    var systemid = SystemIdSer.GetSystemId();
                    model.KeyboardID = systemid;
                    model.SetDate = DateTime.Now;
                    WriteSetting(Spec, model);//写入恢复出厂设置数据
                    #endregion
                    // Model is replaced before saving, so the form shows defaults whatever OnSave
                    // returns; unlike the apply path, the table entry is not replaced and no
                    // CpsService.CallBack follows.
                    Model = model;

                    var result = TransmitterSetSer.OnSave(Model);
                    if (result)
                    {
                        await this.PopupService.EnqueueSnackbarAsync(this.T("恢复出厂设置成功"), AlertTypes.Info);
                    }
                    else
                    {
                        await this.PopupService.EnqueueSnackbarAsync(this.T("恢复出厂设置失败"), AlertTypes.Warning);
                    }
                }
                catch (Exception e)
                {
                    await this.PopupService.EnqueueSnackbarAsync(this.T("恢复出厂设置失败"), AlertTypes.Warning);
                }
                // The redraw follows both outcomes and the catch, but only when the reset was
                // confirmed.
                await InvokeAsync(StateHasChanged);
            }
        }
        #endregion

        /// <summary>
        /// Lets OnSave show its warnings and results through one call to EnqueueSnackbarAsync.
        /// </summary>
        Task ShowMsgInfo(string content, AlertTypes type)
        {
            return PopupService.EnqueueSnackbarAsync(content, type);
        }
    }
}
