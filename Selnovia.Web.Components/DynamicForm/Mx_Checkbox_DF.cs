/*
 * Checkbox for dynamic forms that carries UUID and Sort parameters and puts the ColumsName class,
 * w-full by default, first in its CSS.
 */
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Selnovia.Blazor.Utils;

namespace Selnovia.Web.Components.DynamicForm
{
    public class Mx_Checkbox_DF<TValue> : MxCheckbox<TValue>
    {
        [Parameter]
        public string UUID { get; set; }
        [Parameter]
        public int Sort{ get; set; }
        [Parameter]
        public string ColumsName { get; set; } = "w-full";

        protected override void SetComponentCss()
        {
            base.SetComponentCss();
            CssProvider.Merge(cssBuilder =>
            {
                // A null or empty ColumsName adds no class.
                cssBuilder.AddFirstIf((ColumsName, () => !string.IsNullOrEmpty(ColumsName)));
            });
        }
    }
}
