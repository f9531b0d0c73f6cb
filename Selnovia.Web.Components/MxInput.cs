/*
 * Text field with dense, single-line, outlined defaults that adds a size class to the field, and
 * alignment and text color classes to its input part.
 */
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Selnovia.Blazor;


namespace Selnovia.Web.Components
{
    public class MxInput<TValue> : MTextField<TValue>
    {
        public MxInput()
        {
            // Set in the constructor, before parameters are applied, so values passed by a parent
            // override these defaults.
            Dense = true;
            SingleLine = true;
            Outlined = true;
            HideDetails = false;
        }

        /// <summary>
        /// Not a parameter, so it stays true and acts as the fallback size.
        /// </summary>
        public bool Default { get; set; } = true;
        [Parameter] public bool Small { get; set; }
        [Parameter] public bool XSmall { get; set; }  
        [Parameter] public bool Large { get; set; }
        [Parameter] public bool XLarge { get; set; }
        [Parameter] public TextAlignTypes? TextAlignType { get; set; }
        [Parameter] public Func<TValue, TValue, Task>? OnNumUp { get; set; }
        [Parameter] public Func<TValue, TValue, Task>? OnNumDown { get; set; }
        protected override void SetComponentCss()
        {
            base.SetComponentCss();
            CssProvider.Merge(cssBuilder =>
            {
                // Only the first true condition in this order is added. With Large and Small both
                // set the class is m-size--large; with none set it is m-size--default.
                cssBuilder.AddFirstIf(("m-size--x-large", () => XLarge),
                            ("m-size--large", () => Large),
                            ("m-size--small", () => Small),
                            ("m-size--x-small", () => XSmall),
                            ("m-size--default", () => Default));
            }).Merge("text-field-input", cssBuilder =>
            {
                // A null TextAlignType matches none of these and adds no alignment class.
                cssBuilder
                       .AddIf("text-right", () => TextAlignType == TextAlignTypes.Right)
                       .AddIf("text-left", () => TextAlignType == TextAlignTypes.Left)
                       .AddIf("text-center", () => TextAlignType == TextAlignTypes.Center);
                cssBuilder.AddTextColor(TextColor);
            });
        }
    }
}
