/*
 * Date range picker shown as a menu. A read-only input displays the selected dates as text, and
 * the menu body is a range-mode calendar bound to Value, a list of dates. Selections only replace
 * the local Value; no callback reports them outward. InitDates, when given, replaces Value once at
 * initialization.
 */
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxDatePickerRange : ComponentBase
    {
        private DateOnly? _prevDate;
        private bool _menu = false;
        /// <summary>
        /// Joins every date with " ~ " using each DateOnly's default string form. Two dates A and B
        /// give "A ~ B", a single date gives just that date, and an empty list or null gives an
        /// empty string.
        /// </summary>
        private string DateRangeText => Value == null ? string.Empty : string.Join(" ~ ", Value);
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MxMenu>(0);
            __builder.AddComponentParameter(1, "CloseOnContentClick", false);
            __builder.AddComponentParameter(2, "Transition", "scale-transition");
            __builder.AddComponentParameter(3, "OffsetY", true);
            __builder.AddComponentParameter(4, "NudgeTop", (StringNumber)(-12));
            __builder.AddComponentParameter(5, "MinWidth", (StringNumber)"auto");
            __builder.AddComponentParameter(6, "Value", _menu);
            __builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _menu = value; }));
            __builder.AddAttribute(8, "ActivatorContent", (RenderFragment<ActivatorProps>)(context => __builder2 =>
            {
                // A string input is used because it only displays DateRangeText; it has no
                // ValueChanged, so the input cannot change the range.
                __builder2.OpenComponent<MxInput<string>>(9);
                __builder2.AddComponentParameter(10, "Value", DateRangeText);
                __builder2.AddComponentParameter(11, "Label", LabelText);
                __builder2.AddComponentParameter(12, "PrependIcon", "fa-regular fa-calendar-days");
                __builder2.AddComponentParameter(13, "Readonly", true);
                __builder2.AddMultipleAttributes(14, context.Attrs);
                __builder2.CloseComponent();
            }));
            __builder.AddAttribute(15, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<MkDatePicker<List<DateOnly>>>(16);
                __builder2.AddComponentParameter(17, "NoTitle", true);
                __builder2.AddComponentParameter(18, "Range", true);
                __builder2.AddComponentParameter(19, "Scrollable", true);
                __builder2.AddComponentParameter(20, "Value", Value);
                // The calendar supplies the new list; assigning it updates the text in the input
                // when the component re-renders.
                __builder2.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<List<DateOnly>>(this, value => { Value = value; }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        [Parameter]
        public string LabelText { get; set; }
        [Parameter]
        public List<DateOnly>? Value { get; set; }
        protected override async Task OnInitializedAsync()
        {
            if (InitDates != null)
            {
                // The same list instance is assigned rather than a copy, and a later InitDates
                // change is not applied.
                Value = InitDates;
            }
            await base.OnInitializedAsync();
        }
        [Parameter]
        public List<DateOnly>? InitDates { get; set; }

        public void MenuCancel()
        {
        }
        public void MenuOK()
        {
        }
    }
}
