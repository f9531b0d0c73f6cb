/*
 * Popup that shows Content in an alert of the given Type, inside a dialog at most 360 wide; the
 * dialog and the alert are both shown while Visible is true. When the alert reports a change in
 * its visibility, the popup closes through the base class's ClosePopupAsync.
 */
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Selnovia.Blazor;
using Selnovia.Blazor.Popup.Components;

namespace Selnovia.Web.Components
{
    public class PopupAlert : PopupComponentBase
    {
        [Parameter, EditorRequired]
        public string Content { get; set; }

        [Parameter]
        public AlertTypes Type { get; set; }
        /// <summary>
        /// The new value is ignored; any visibility change reported by the alert closes the whole
        /// popup.
        /// </summary>
        private async Task ValueChanged(bool c)
        {
            await base.ClosePopupAsync();
        }
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MDialog>(0);
            __builder.AddComponentParameter(1, "Value", Visible);
            // StringNumber takes the number directly, which caps the dialog width at 360.
            __builder.AddComponentParameter(2, "MaxWidth", (StringNumber)360);
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<MAlert>(4);
                __builder2.AddComponentParameter(5, "Class", "mb-0");
                __builder2.AddComponentParameter(6, "Type", Type);
                __builder2.AddComponentParameter(7, "Value", Visible);
                __builder2.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<bool>(this, ValueChanged));
                __builder2.AddAttribute(9, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.AddContent(10, Content);
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
