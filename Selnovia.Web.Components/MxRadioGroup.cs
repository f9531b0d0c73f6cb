/*
 * Radio group that turns each entry of Items into a radio, taking its label from ItemText and its
 * value from ItemValue. Selecting a radio runs RadioValueChanged, which stores the choice in Value
 * and raises ValueChanged, so a parent can bind two-way. Items is kept in the base class's value
 * store with an empty list as its default.
 */
using Microsoft.AspNetCore.Components;
using BlazorComponent;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Primitives;
using Selnovia.Blazor;
namespace Selnovia.Web.Components
{
    public class MxRadioGroup<TValue, TItem, TItemValue> : BDomComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MkRadioGroup<TValue>>(0);
            __builder.AddComponentParameter(1, "OnChange", EventCallback.Factory.Create<TValue>(this, RadioValueChanged));
            __builder.AddComponentParameter(2, "Row", Row);
            __builder.AddComponentParameter(3, "Column", Column);
            __builder.AddComponentParameter(8, "Value", Value);
            __builder.AddAttribute(4, "ChildContent", (RenderFragment)((__builder2) =>
            {
                // When no Items were set, the getter supplies an empty list, so no radios are
                // rendered.
                foreach (var item in Items)
                {
                    {
                        __builder2.OpenComponent<MxRadio< TItemValue>>(5);
                        __builder2.AddComponentParameter(6, "Label", GetText(item));
                        __builder2.AddComponentParameter(7, "Value", GetValue(item));
                        __builder2.CloseComponent();
                    }
                }
            }
            ));
            __builder.CloseComponent();
        }

        [Parameter]
        public bool Row { get; set; }

        /// <summary>
        /// Returned by InnerValue before anything is stored; subclasses may override it.
        /// </summary>
        protected virtual TValue DefaultValue { get { return default(TValue); } }

        [Parameter, EditorRequired]
        public IList<TItem> Items
        {
            get => GetValue<IList<TItem>>(new List<TItem>(), nameof(Items), true);
            set => SetValue(value);
        }
        [Parameter]
        public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        private async Task RadioValueChanged(TValue value)
        {
            // Stored before the parent is notified, so the group shows the selection even if the
            // parent does not bind Value.
            Value = value;
            await ValueChanged.InvokeAsync(value);
        }
        public TValue InnerValue
        {
            get => GetValue<TValue>(DefaultValue, nameof(InnerValue), false);
            // Stored without triggering a render.
            set => SetValue(value, shouldRender: false);
        }

        protected TItemValue GetValue(TItem item)
        {
            // ItemValue must be supplied; a null delegate throws here while the group renders.
            return ItemValue(item);
        }

        protected virtual string? GetText(TItem item)
        {
            // A null item yields a null label instead of calling ItemText.
            return item != null ? ItemText(item) : default;
        }
        [Parameter, EditorRequired]
        public Func<TItem?, string>? ItemText { get; set; }

        [Parameter, EditorRequired]
        public Func<TItem?, TItemValue>? ItemValue { get; set; }
        #region Row Column
        [Parameter]
        public bool Column { get; set; } = true;
        #endregion
    }
}
