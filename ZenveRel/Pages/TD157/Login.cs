/*
 * Renders a password card under the 功能设置 heading. It has one row with a label and a single-line
 * text field bound to pwd_text, and a second row with three buttons. BuildRenderTree lays out both
 * rows on a two-column grid and hands each button to BuildButton with its own starting sequence
 * number. Typing updates pwd_text through the field's ValueChanged callback, which re-renders this
 * component so the field and the property stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BlazorComponent;
using Selnovia.Blazor;
using Selnovia.Web.Components;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
using ZenveRel.Model;
using ZenveRel.Model.VM;
using ZenveRel.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ZenveRel.Pages.TD157
{
    /// <summary>
    /// The option lists below pair a display name with an integer Id. Id 0 is always 关闭, and higher
    /// Ids stand for faster buzzer or flashing modes.
    /// </summary>
    [Route("/TD157/Login")] //密码登录
    public class Login : ProComponentBase
    {
        /// <summary>
        /// 设置菜单
        /// </summary>
        public Spec.TD157_FunctionSetting Model = new();

        /// <summary>
        /// 是否开启选项
        /// </summary>
        List<ComBoboxType> IsOpenList = new List<ComBoboxType>() { new() { Name = "关闭", Id = 0 }, new() { Name = "开启", Id = 1 } };

        /// <summary>
        /// 蜂鸣器
        /// </summary>
        List<ComBoboxType> BuzzerSettingList = new List<ComBoboxType>() { new() { Name = "关闭", Id = 0 }, new() { Name = "慢速", Id = 1 }, new() { Name = "中速", Id = 2 }, new() { Name = "高速", Id = 3 } };

        /// <summary>
        /// 灯光设置
        /// </summary>
        List<ComBoboxType> LightingList = new List<ComBoboxType>() { new() { Name = "关闭", Id = 0 }, new() { Name = "慢闪", Id = 1 }, new() { Name = "中闪", Id = 2 }, new() { Name = "高闪", Id = 3 } };

        //登录提示框
        public string pwd_text { get; set; }

        [Inject]
        TransmitterSetServices TransmitterSetSer { get; set; }

        [Inject]
        SystemIDServices SystemIdSer { get; set; }

        [Inject]
        CallRecordServices CallRecordSer { get; set; }

        [Inject]
        FunctuinSetServices FunSetSer { get; set; }

        [Inject]
        PasswordServices PwdSer { get; set; }

        [Inject]
        AvaloniaFileService FileService { get; set; }

        [Inject]
        IPopupService PopupService { get; set; }

        [Inject]
        IDispatchService<VMMsgData> DispatchService { get; set; }

        [Inject]
        NavigationManager NavMan { get; set; }

        [Inject]
        ISessionStorageService SessionStorageSer { get; set; }

        [Inject]
        ILocalStorageService LocalStorageSer { get; set; }

        /// <summary>
        /// Only defers to the base class and loads no data, so pwd_text starts as null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Builds a card with a title bar and a text area holding two grid rows. This method owns
        /// the literal sequence numbers 0 to 40, and BuildButton takes numbers from 41 upwards.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MxCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MxCardActions>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(actions =>
                {
                    // The title goes through T, but the button captions are passed to BuildButton
                    // as given.
                    actions.AddContent(4, T("功能设置"));
                }));
                card.CloseComponent();

                card.OpenComponent<MxCardText>(5);
                card.AddAttribute(6, "ChildContent", (RenderFragment)(text =>
                {
                    //密码输入行
                    text.OpenComponent<MxRow>(7);
                    text.AddAttribute(8, "Align", (StringEnum<AlignTypes>)AlignTypes.Baseline);
                    text.AddAttribute(9, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<MxCol>(10);
                        // The label column takes 2 of 12 at Md and the field column takes 10. At
                        // Sm both columns ask for 12, so the label and the field each take a full
                        // row there.
                        row.AddAttribute(11, "Md", (StringNumber)2);
                        row.AddAttribute(12, "Sm", (StringNumber)12);
                        row.AddAttribute(13, "ChildContent", (RenderFragment)(labelCol =>
                        {
                            labelCol.OpenComponent<MxSubheader>(14);
                            // nowrap keeps the label on one line in the narrow column, and
                            // flex-end pushes it towards the field.
                            labelCol.AddAttribute(15, "Style", "justify-content: flex-end;white-space:nowrap");
                            labelCol.AddAttribute(16, "ChildContent", (RenderFragment)(header =>
                            {
                                header.AddContent(17, T("登录密码"));
                            }));
                            labelCol.CloseComponent();
                        }));
                        row.CloseComponent();

                        row.OpenComponent<MxCol>(18);
                        row.AddAttribute(19, "Md", (StringNumber)10);
                        row.AddAttribute(20, "Sm", (StringNumber)12);
                        row.AddAttribute(21, "ChildContent", (RenderFragment)(fieldCol =>
                        {
                            fieldCol.OpenComponent<MxTextField<string>>(22);
                            // The empty Label is used because the caption is shown in the left
                            // column.
                            fieldCol.AddAttribute(23, "Label", "");
                            fieldCol.AddAttribute(24, "Type", "string");
                            fieldCol.AddAttribute(25, "Dense", true);
                            fieldCol.AddAttribute(26, "SingleLine", true);
                            fieldCol.AddAttribute(27, "Outlined", true);
                            // Value, ValueChanged and ValueExpression form the parameter triple
                            // that @bind-Value would generate. ValueExpression identifies pwd_text
                            // as the bound field. Creating the callback with this as receiver
                            // makes Blazor re-render this component after each change.
                            fieldCol.AddAttribute(28, "Value", pwd_text);
                            fieldCol.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => pwd_text = value));
                            fieldCol.AddAttribute(30, "ValueExpression", (Expression<Func<string>>)(() => pwd_text));
                            fieldCol.CloseComponent();
                        }));
                        row.CloseComponent();
                    }));
                    text.CloseComponent();

                    //按钮行
                    text.OpenComponent<MxRow>(31);
                    text.AddAttribute(32, "Align", (StringEnum<AlignTypes>)AlignTypes.Baseline);
                    text.AddAttribute(33, "ChildContent", (RenderFragment)(row =>
                    {
                        // This empty Md 2 column lines the buttons up under the text field instead
                        // of under the label.
                        row.OpenComponent<MxCol>(34);
                        row.AddAttribute(35, "Md", (StringNumber)2);
                        row.AddAttribute(36, "Sm", (StringNumber)12);
                        row.CloseComponent();

                        row.OpenComponent<MxCol>(37);
                        row.AddAttribute(38, "Md", (StringNumber)10);
                        row.AddAttribute(39, "Sm", (StringNumber)12);
                        row.AddAttribute(40, "ChildContent", (RenderFragment)(buttonCol =>
                        {
                            // BuildButton uses its start plus offsets 0 to 6. The calls at 41, 50
                            // and 60 therefore cover 41 to 47, 50 to 56 and 60 to 66 without
                            // overlap. Any further button needs a start at least 7 past the
                            // previous one.
                            BuildButton(buttonCol, 41, "float:left;margin-left: 12px;", "修改密码");
                            BuildButton(buttonCol, 50, "float:left;margin-left: 12px; ", "登录");
                            BuildButton(buttonCol, 60, "float:left;margin-left: 12px;", "退出");
                        }));
                        row.CloseComponent();
                    }));
                    text.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        //按钮（外包一层副标题）
        void BuildButton(RenderTreeBuilder builder, int sequence, string style, string caption)
        {
            builder.OpenComponent<MxSubheader>(sequence);
            builder.AddAttribute(sequence + 1, "Style", style);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MxButton>(sequence + 3);
                header.AddAttribute(sequence + 4, "Color", "primary");
                header.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(sequence + 6, caption);
                }));
                header.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
