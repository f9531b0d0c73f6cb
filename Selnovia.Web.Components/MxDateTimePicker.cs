/*
 * Renders a fixed heading and a button with fixed text. It also keeps a date seeded from InitDate:
 * MenuOK commits it into _prevDate and MenuCancel restores it from there, and each clears _menu.
 * The rendered markup reads none of these fields.
 */
using Microsoft.AspNetCore.Components;

namespace Selnovia.Web.Components
{
    public class MxDateTimePicker : ComponentBase
    {
        private DateOnly? _prevDate;
        private DateOnly? _date;
        private bool _menu = false;
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h3>MxDateTimePicker</h3>\r\n");
            __builder.OpenComponent<MxButton>(1);
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(3, "dddd");
            }));
            __builder.CloseComponent();
        }
        protected override async Task OnInitializedAsync()
        {
            if (InitDate != null)
            {
                _date = InitDate.Value;
            }
            await base.OnInitializedAsync();
        }
        [Parameter]
        public DateOnly? InitDate { get; set; }

        public void MenuCancel()
        {
            // _prevDate is null until MenuOK runs, so calling MenuCancel first clears the date.
            _date = _prevDate;
            _menu = false;
        }
        public void MenuOK()
        {
            _prevDate = _date;
            _menu = false;
        }
    }
}
