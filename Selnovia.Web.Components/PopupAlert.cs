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
        private async Task ValueChanged(bool c)
        {
            await base.ClosePopupAsync();
        }
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MDialog>(0);
            __builder.AddComponentParameter(1, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Visible));
            __builder.AddComponentParameter(2, "MaxWidth", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BlazorComponent.StringNumber>(360));
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<MAlert>(4);
                __builder2.AddComponentParameter(5, "Class", "mb-0");
                __builder2.AddComponentParameter(6, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BlazorComponent.AlertTypes>(Type));
                __builder2.AddComponentParameter(7, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Visible));
                __builder2.AddComponentParameter(8, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, ValueChanged)));
                __builder2.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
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
