/*
 * Standard text field that adds the injected I18n localization service as a protected property.
 */
using BlazorComponent;
using BlazorComponent.I18n;
using Microsoft.AspNetCore.Components;
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxText<TValue> : MTextField<TValue>
    {
        [Inject]
        protected I18n I18n { get; set; }
        public MxText()
        {

        }
    }
}
