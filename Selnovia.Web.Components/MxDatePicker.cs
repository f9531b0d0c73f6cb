/*
 * Date picker shown as a menu. The activator is a read-only input that displays Value, and the
 * menu body is a calendar bound to the same Value. Picking a date closes the menu through OnInput,
 * stores the date and raises ValueChanged, so a parent can bind two-way. InitDate, when given,
 * seeds both Value and the _prevDate snapshot that MenuCancel and MenuOK use.
 */
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxDatePicker : ComponentBase
    {
        /// <summary>
        /// Last committed date: MenuCancel restores it and MenuOK overwrites it. It stays null
        /// unless InitDate or MenuOK sets it.
        /// </summary>
        private DateOnly? _prevDate;
        private bool _menu = false;
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MxMenu>(0);
            __builder.AddComponentParameter(1, "CloseOnContentClick", false);
            __builder.AddComponentParameter(2, "Transition", "scale-transition");
            __builder.AddComponentParameter(3, "OffsetY", true);
            __builder.AddComponentParameter(4, "NudgeTop", (StringNumber)(-12));
            __builder.AddComponentParameter(5, "MinWidth", (StringNumber)"auto");
            __builder.AddComponentParameter(6, "Value", _menu);
            // Keeps _menu in step when the menu reports its own open or closed state, so the next
            // render does not force the menu back.
            __builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _menu = value; }));
            __builder.AddAttribute(8, "ActivatorContent", (RenderFragment<ActivatorProps>)(context => __builder2 =>
            {
                __builder2.OpenComponent<MxInput<DateOnly?>>(9);
                __builder2.AddComponentParameter(10, "Label", LabelText);
                __builder2.AddComponentParameter(11, "PrependIcon", "fa-regular fa-calendar-days");
                __builder2.AddComponentParameter(12, "Readonly", true);
                __builder2.AddMultipleAttributes(13, context.Attrs);
                __builder2.AddComponentParameter(14, "Value", Value);
                // Changes coming from the input only update the local Value; the parent is not
                // notified here.
                __builder2.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => { Value = value; }));
                __builder2.AddComponentParameter(16, "ValueExpression", (System.Linq.Expressions.Expression<Func<DateOnly?>>)(() => Value));
                __builder2.CloseComponent();
            }));
            __builder.AddAttribute(17, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<MkDatePicker<DateOnly?>>(18);
                __builder2.AddComponentParameter(19, "NoTitle", true);
                __builder2.AddComponentParameter(20, "OnInput", EventCallback.Factory.Create(this, () => { _menu = false; }));
                __builder2.AddComponentParameter(21, "Scrollable", true);
                __builder2.AddComponentParameter(22, "Value", Value);
                // Value is set before the parent is notified, so the input shows the new date when
                // the component re-renders.
                __builder2.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, async value => { Value = value; await ValueChanged.InvokeAsync(value); }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        [Parameter]
        public string LabelText { get; set; }
        [Parameter]
        public DateOnly? Value { get; set; }
        [Parameter]
        public EventCallback<DateOnly?> ValueChanged { get; set; }
        protected override async Task OnInitializedAsync()
        {
            if (InitDate != null)
            {
                // This runs only at initialization, so a later InitDate change is not applied, and
                // a non-null InitDate overrides any Value passed in.
                Value = InitDate.Value;
                _prevDate = InitDate.Value;
            }
            await base.OnInitializedAsync();
        }
        [Parameter]
        public DateOnly? InitDate { get; set; }

        /// <summary>
        /// Neither MenuCancel nor MenuOK calls StateHasChanged, so their effect shows only on the
        /// next render.
        /// </summary>
        public void MenuCancel()
        {
            Value = _prevDate;
            _menu = false;
        }
        public void MenuOK()
        {
            _prevDate = Value;
            _menu = false;
        }
    }
}
