/*
 * Text field for dynamic forms that puts the ColumsName class, w-full by default, first in its
 * CSS; a null or empty value adds nothing.
 */
using BlazorComponent;
using Microsoft.AspNetCore.Components;

namespace Selnovia.Web.Components.DynamicForm
{
    public class Mx_Input_DF<TValue> : MxTextField<TValue>
    {
        protected override void SetComponentCss()
        {
            base.SetComponentCss();
            CssProvider.Merge(cssBuilder =>
            {
                cssBuilder.AddFirstIf((ColumsName, () => !string.IsNullOrEmpty(ColumsName)));
            });
        }
        [Parameter]
        public string ColumsName { get; set; } = "w-full";
    }
}
