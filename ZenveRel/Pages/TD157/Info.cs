/*
 * Renders a fixed product-information page for the TD157. The left column holds the product
 * picture inside a card, and the right column holds label-and-value detail rows. BuildRenderTree
 * builds the component tree by hand with RenderTreeBuilder and hands each detail row to
 * BuildInfoRow, giving every call its own starting sequence number. OnInitializedAsync sets the
 * picture path before running the base initialisation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BlazorComponent;
using Selnovia.Blazor;
using Selnovia.Web.Components;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
using ZenveRel.Model.VM;
using ZenveRel.Services;
using ZenveRel.Model;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ZenveRel.Pages.TD157
{
    using Toolbelt.Blazor.HotKeys2;

    [Route("/TD157/Info")]
    public class Info : ProComponentBase
    {
        //产品图片路径
        string ProductImage { get; set; }

        IEnumerable<Func<decimal?, StringBoolean>> Rules { get; set; }

        /// <summary>
        /// TD157参数页面的Model
        /// </summary>
        [Parameter]
        public Spec.TD157_Para Model { get; set; }

        /// <summary>
        /// TD157A/P可选参数
        /// </summary>
        public Spec.TD157_Settings SettingsModel { get; set; }

        public int? Region { get; set; }

        public bool IsDisabled { get; set; } = true;

        [Inject]
        HotKeys HotKeys { get; set; }

        [Inject]
        AppService AppService { get; set; }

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

        protected override async Task OnInitializedAsync()
        {
            ProductImage = "img/spec/TD157.png";

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Nests a container, two rows and two columns. Every Open call is closed on the same
        /// builder after its ChildContent fragment is attached. The literal sequence numbers 0 to
        /// 21 stay fixed for each source position, so Blazor's diffing can match frames between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MxContainer>(0);
            builder.AddAttribute(1, "Fluid", true);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(page =>
            {
                page.OpenComponent<MxRow>(3);
                page.AddAttribute(4, "ChildContent", (RenderFragment)(outerRow =>
                {
                    outerRow.OpenComponent<MxRow>(5);
                    outerRow.AddAttribute(6, "ChildContent", (RenderFragment)(innerRow =>
                    {
                        innerRow.OpenComponent<MxCol>(7);
                        // The image column spans 3 and the details column below spans 9, so
                        // together they fill a 12-column row.
                        innerRow.AddAttribute(8, "Cols", (StringNumber)3);
                        innerRow.AddAttribute(9, "ChildContent", (RenderFragment)(imageCol =>
                        {
                            imageCol.OpenComponent<MxCard>(10);
                            imageCol.AddAttribute(11, "Elevation", (StringNumber)2);
                            imageCol.AddAttribute(12, "ChildContent", (RenderFragment)(card =>
                            {
                                card.OpenComponent<MImage>(13);
                                card.AddAttribute(14, "Src", "img/spec/TD157.png");
                                card.AddAttribute(15, "AspectRatio", (StringNumber)1);
                                card.AddAttribute(16, "Class", "grey lighten-2");
                                card.CloseComponent();
                            }));
                            imageCol.CloseComponent();
                        }));
                        innerRow.CloseComponent();

                        innerRow.OpenComponent<MxCol>(17);
                        innerRow.AddAttribute(18, "Cols", (StringNumber)9);
                        innerRow.AddAttribute(19, "ChildContent", (RenderFragment)(infoCol =>
                        {
                            infoCol.OpenComponent<MxContainer>(20);
                            infoCol.AddAttribute(21, "ChildContent", (RenderFragment)(details =>
                            {
                                // BuildInfoRow uses its start value plus offsets 0 to 17. The row
                                // starting at 22 therefore takes 22 to 39, and the next row must
                                // start at 40 or later. A lower start would reuse numbers and mix
                                // up the diffing of the two rows.
                                BuildInfoRow(details, 22, "Model", "TD157A/P");
                                BuildInfoRow(details, 40, "Product name", "Queue Wireless Calling System");
                            }));
                            infoCol.CloseComponent();
                        }));
                        innerRow.CloseComponent();
                    }));
                    outerRow.CloseComponent();
                }));
                page.CloseComponent();
            }));
            builder.CloseComponent();
        }

        //一行：标题与内容
        void BuildInfoRow(RenderTreeBuilder builder, int sequence, string label, string value)
        {
            builder.OpenComponent<MxRow>(sequence);
            // Baseline alignment lines up the label text with the value text across the two
            // columns.
            builder.AddAttribute(sequence + 1, "Align", (StringEnum<AlignTypes>)AlignTypes.Baseline);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MxCol>(sequence + 3);
                row.AddAttribute(sequence + 4, "Md", (StringNumber)4);
                row.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(labelCol =>
                {
                    labelCol.OpenComponent<MxSubheader>(sequence + 6);
                    // justify-content: flex-end pushes the label towards the value column.
                    labelCol.AddAttribute(sequence + 7, "Style", "justify-content: flex-end;");
                    labelCol.AddAttribute(sequence + 8, "ChildContent", (RenderFragment)(header =>
                    {
                        header.AddContent(sequence + 9, T(label));
                        // The full-width colon is added as markup after the label, so it is not
                        // passed through T.
                        header.AddMarkupContent(sequence + 10, "：");
                    }));
                    labelCol.CloseComponent();
                }));
                row.CloseComponent();

                row.OpenComponent<MxCol>(sequence + 11);
                row.AddAttribute(sequence + 12, "Md", (StringNumber)6);
                row.AddAttribute(sequence + 13, "ChildContent", (RenderFragment)(valueCol =>
                {
                    valueCol.OpenComponent<MxSubheader>(sequence + 14);
                    // overflow:visible lets a long value extend past the subheader instead of
                    // being clipped.
                    valueCol.AddAttribute(sequence + 15, "Style", "overflow:visible");
                    valueCol.AddAttribute(sequence + 16, "ChildContent", (RenderFragment)(header =>
                    {
                        header.AddContent(sequence + 17, T(value));
                    }));
                    valueCol.CloseComponent();
                }));
                row.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
