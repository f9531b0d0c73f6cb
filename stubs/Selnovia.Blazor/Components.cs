// Stand-in for the UI component library's controls: plain HTML that works in a browser.
using System.Globalization;
using System.Linq.Expressions;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Selnovia.Blazor
{
    /// <summary>
    /// A box that renders its child content in one element.
    /// </summary>
    public abstract class MBox : BDomComponentBase
    {
        protected virtual string Tag => "div";
        protected abstract string Css { get; }
        protected virtual string BoxStyle => null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            OpenRoot(builder, Tag, Css, BoxStyle);
            builder.AddContent(4, ChildContent);
            builder.CloseElement();
        }
    }

    public class MRow : MBox
    {
        [Parameter] public StringEnum<JustifyTypes> Justify { get; set; }
        [Parameter] public StringEnum<AlignTypes> Align { get; set; }
        [Parameter] public bool Dense { get; set; }
        protected override string Css => $"row justify-{Justify} align-{Align}";
        /// <summary>
        /// Only Justify end changes the layout here. Other Justify values and Align only become
        /// class names, where the library aligns the row for each value.
        /// </summary>
        protected override string BoxStyle => "display:flex;flex-wrap:wrap;width:100%;align-items:center"
            + (Justify?.ToString() == "end" ? ";justify-content:flex-end" : "");
    }

    public class MCol : MBox
    {
        [Parameter] public StringNumber Cols { get; set; }
        [Parameter] public StringNumber Sm { get; set; }
        [Parameter] public StringNumber Md { get; set; }
        protected override string Css => "col";

        protected override string BoxStyle
        {
            get
            {
                // One fixed width comes from Md, else Cols, else Sm, on every screen size, where
                // the library switches the span at each breakpoint. Md 6 gives 6 * 100 / 12 = 50%,
                // and a span of 5 gives 41% by integer division.
                var span = (Md ?? Cols ?? Sm)?.ToString();
                return int.TryParse(span, out var n) && n > 0 ? $"flex:0 0 {n * 100 / 12}%;max-width:{n * 100 / 12}%;padding:4px;box-sizing:border-box" : "flex:1;padding:4px";
            }
        }
    }

    public class MContainer : MBox
    {
        [Parameter] public bool Fluid { get; set; }
        protected override string Css => Fluid ? "container container--fluid" : "container";
        protected override string BoxStyle => "padding:8px";
    }

    public class MCard : MBox
    {
        [Parameter] public StringNumber Elevation { get; set; }
        protected override string Css => "m-card";
        /// <summary>
        /// Any Elevation other than 0 draws the same border, where the library gives each level its
        /// own shadow depth.
        /// </summary>
        protected override string BoxStyle => Elevation?.ToString() == "0" ? null : "border:1px solid #ddd;border-radius:4px;padding:8px";
    }

    public class MCardText : MBox
    {
        protected override string Css => "m-card__text";
    }

    public class MCardTitle : MBox
    {
        protected override string Css => "m-card__title";
        protected override string BoxStyle => "font-size:1.25em;font-weight:bold;padding:8px";
    }

    public class MCardActions : MBox
    {
        protected override string Css => "m-card__actions";
        protected override string BoxStyle => "display:flex;align-items:center;padding:8px";
    }

    public class MSubheader : MBox
    {
        protected override string Css => "m-subheader";
        protected override string BoxStyle => "display:flex;align-items:center;min-height:40px;padding:0 8px";
    }

    public class MSpacer : MBox
    {
        protected override string Css => "spacer";
        protected override string BoxStyle => "flex-grow:1";
    }

    public class MToolbar : MBox
    {
        [Parameter] public bool Dense { get; set; }
        protected override string Css => "m-toolbar";
        protected override string BoxStyle => "display:flex;align-items:center;gap:8px;padding:4px 8px;border-bottom:1px solid #ddd";
    }

    public class MTooltip : MBox
    {
        /// <summary>
        /// The content is rendered in place at all times, where the library's tooltip appears only
        /// while its activator is hovered.
        /// </summary>
        protected override string Css => "m-tooltip";
    }

    public class MTimeline : MBox
    {
        protected override string Css => "m-timeline";
    }

    public class MSnackbar : MBox
    {
        /// <summary>
        /// The content always shows here; the library's snackbar shows only while its value is on
        /// and hides after a timeout.
        /// </summary>
        protected override string Css => "m-snack";
    }

    public class MTreeview<TItem, TKey> : MBox
    {
        /// <summary>
        /// Only the child content is rendered; the library builds the tree from its items.
        /// </summary>
        protected override string Css => "m-treeview";
    }

    public class MIcon : MBox
    {
        protected override string Tag => "i";
        /// <summary>
        /// The icon name in the content is shown as plain text, where the library draws the
        /// matching icon glyph.
        /// </summary>
        protected override string Css => "m-icon";
    }

    public class MAlert : MBox
    {
        [Parameter] public AlertTypes Type { get; set; }
        [Parameter] public bool Value { get; set; } = true;
        [Parameter] public EventCallback<bool> ValueChanged { get; set; }
        protected override string Css => "m-alert " + Type.ToString().ToLowerInvariant();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Value)
            {
                base.BuildRenderTree(builder);
            }
        }
    }

    public class MImage : BDomComponentBase
    {
        [Parameter] public string Src { get; set; }
        [Parameter] public StringNumber AspectRatio { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            OpenRoot(builder, "img", "m-image", "max-width:100%");
            builder.AddAttribute(4, "src", Src);
            builder.AddAttribute(5, "alt", "");
            builder.CloseElement();
        }
    }

    public class MButton : BDomComponentBase
    {
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public string Color { get; set; }
        [Parameter] public bool Icon { get; set; }
        [Parameter] public bool Text { get; set; }
        [Parameter] public bool Disabled { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            OpenRoot(builder, "button", "m-btn " + Color, "margin:2px;padding:4px 12px;cursor:pointer");
            builder.AddAttribute(4, "type", "button");
            builder.AddAttribute(5, "disabled", Disabled);
            builder.AddAttribute(6, "onclick", OnClick);
            builder.AddContent(7, ChildContent);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A labelled input whose value binds both ways and whose rules are checked on each change.
    /// </summary>
    public class MTextField<TValue> : BDomComponentBase
    {
        private List<string> messages = new();

        [Parameter] public string Label { get; set; }
        [Parameter] public string Type { get; set; } = "text";
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public string AppendIcon { get; set; }
        [Parameter] public string PrependIcon { get; set; }
        [Parameter] public string TextColor { get; set; }
        [Parameter] public bool Dense { get; set; }
        [Parameter] public bool SingleLine { get; set; }
        [Parameter] public bool Outlined { get; set; }
        [Parameter] public bool HideDetails { get; set; }
        [Parameter] public bool Readonly { get; set; }
        [Parameter] public bool FullWidth { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public IEnumerable<Func<TValue, StringBoolean>> Rules { get; set; }
        [Parameter] public Action<TextFieldNumberProperty> NumberProps { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnAppendClick { get; set; }
        [Parameter] public EventCallback OnEnter { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            OpenRoot(builder, "div", "m-text-field", "display:inline-flex;flex-direction:column;margin:2px");
            if (!string.IsNullOrEmpty(Label))
            {
                builder.OpenElement(4, "label");
                builder.AddContent(5, Label);
                builder.CloseElement();
            }
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "style", "display:flex");
            builder.OpenElement(8, "input");
            builder.AddAttribute(9, "class", CssProvider.GetClass("text-field-input"));
            builder.AddAttribute(10, "type", Type == "string" ? "text" : Type);
            builder.AddAttribute(11, "value", BindConverter.FormatValue(Value, CultureInfo.InvariantCulture)?.ToString());
            builder.AddAttribute(12, "placeholder", Placeholder);
            builder.AddAttribute(13, "readonly", Readonly);
            if (NumberProps != null)
            {
                var props = new TextFieldNumberProperty();
                NumberProps(props);
                builder.AddAttribute(14, "min", props.Min?.ToString(CultureInfo.InvariantCulture));
                builder.AddAttribute(15, "max", props.Max?.ToString(CultureInfo.InvariantCulture));
                builder.AddAttribute(16, "step", props.Step?.ToString(CultureInfo.InvariantCulture));
            }
            builder.AddAttribute(17, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputAsync));
            builder.AddAttribute(18, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDownAsync));
            builder.CloseElement();
            if (!string.IsNullOrEmpty(AppendIcon))
            {
                builder.OpenElement(19, "button");
                builder.AddAttribute(20, "type", "button");
                builder.AddAttribute(21, "class", AppendIcon);
                builder.AddAttribute(22, "onclick", OnAppendClick);
                // The button shows the last word of the icon name as text, not the library's icon.
                builder.AddContent(23, AppendIcon.Split(' ').Last());
                builder.CloseElement();
            }
            builder.CloseElement();
            // Rule messages show even with HideDetails set, which in the library hides them.
            foreach (var message in messages)
            {
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "error--text");
                builder.AddAttribute(26, "style", "color:#b00020;font-size:0.8em");
                builder.AddContent(27, message);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private async Task OnInputAsync(ChangeEventArgs e)
        {
            if (BindConverter.TryConvertTo<TValue>(e.Value?.ToString(), CultureInfo.InvariantCulture, out var value))
            {
                Value = value;
                messages = (Rules ?? Enumerable.Empty<Func<TValue, StringBoolean>>())
                    .Select(rule => rule(value)).Where(r => r.IsT0).Select(r => r.AsT0).ToList();
                await ValueChanged.InvokeAsync(value);
            }
        }

        private async Task OnKeyDownAsync(KeyboardEventArgs e)
        {
            if (e.Key == "Enter")
            {
                await OnEnter.InvokeAsync();
            }
        }
    }

    public class MTextarea : MTextField<string>
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            OpenRoot(builder, "textarea", "m-textarea");
            builder.AddAttribute(4, "value", Value);
            builder.AddAttribute(5, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ValueChanged.InvokeAsync(Value = e.Value?.ToString())));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A select listing the items through ItemText and ItemValue.
    /// </summary>
    public class MSelect<TItem, TItemValue, TValue> : BDomComponentBase
    {
        [Parameter] public IList<TItem> Items { get; set; } = new List<TItem>();
        [Parameter] public Func<TItem, string> ItemText { get; set; }
        [Parameter] public Func<TItem, TItemValue> ItemValue { get; set; }
        [Parameter] public string Label { get; set; }
        [Parameter] public bool Dense { get; set; }
        [Parameter] public bool Outlined { get; set; }
        [Parameter] public bool Required { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public EventCallback OnChange { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var items = Items ?? new List<TItem>();
            var selected = items.ToList().FindIndex(item => Equals(ItemValue(item), Value));
            OpenRoot(builder, "div", "m-select", "display:inline-flex;flex-direction:column;margin:2px");
            if (!string.IsNullOrEmpty(Label))
            {
                builder.OpenElement(4, "label");
                builder.AddContent(5, Label);
                builder.CloseElement();
            }
            builder.OpenElement(6, "select");
            builder.AddAttribute(7, "value", selected.ToString());
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnSelectAsync));
            if (selected < 0)
            {
                builder.OpenElement(9, "option");
                builder.AddAttribute(10, "value", "-1");
                builder.CloseElement();
            }
            for (var i = 0; i < items.Count; i++)
            {
                builder.OpenElement(11, "option");
                builder.AddAttribute(12, "value", i.ToString());
                builder.AddAttribute(13, "selected", i == selected);
                builder.AddContent(14, ItemText(items[i]));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        private async Task OnSelectAsync(ChangeEventArgs e)
        {
            if (int.TryParse(e.Value?.ToString(), out var index) && index >= 0 && index < Items.Count)
            {
                Value = ItemValue(Items[index]) is TValue value ? value : default;
                await ValueChanged.InvokeAsync(Value);
                await OnChange.InvokeAsync();
            }
        }
    }

    /// <summary>
    /// A plain select with no typing or filtering, where the library's autocomplete filters its
    /// items by the typed text.
    /// </summary>
    public class MAutocomplete<TItem, TItemValue, TValue> : MSelect<TItem, TItemValue, TValue>
    {
    }

    /// <summary>
    /// A checkbox that toggles a bool value.
    /// </summary>
    public class MCheckbox<TValue> : BDomComponentBase
    {
        [Parameter] public string Label { get; set; }
        [Parameter] public string Color { get; set; }
        [Parameter] public Size Size { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }

        protected virtual string Css => "m-checkbox";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            OpenRoot(builder, "label", Css, "display:inline-flex;align-items:center;gap:4px");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "checkbox");
            builder.AddAttribute(6, "checked", Value is true);
            builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnToggleAsync));
            builder.CloseElement();
            builder.AddContent(8, Label);
            builder.CloseElement();
        }

        private async Task OnToggleAsync(ChangeEventArgs e)
        {
            Value = (TValue)(object)(e.Value is true);
            await ValueChanged.InvokeAsync(Value);
        }
    }

    public class MSwitch<TValue> : MCheckbox<TValue>
    {
        protected override string Css => "m-switch";
    }

    /// <summary>
    /// Radios of one group: the group holds the value, each radio offers its own.
    /// </summary>
    public class MRadioGroup<TValue> : BDomComponentBase
    {
        private readonly string name = Guid.NewGuid().ToString("N");

        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public EventCallback<TValue> OnChange { get; set; }
        [Parameter] public bool Row { get; set; }
        [Parameter] public bool Column { get; set; }

        internal string Name => name;

        internal async Task SelectAsync(TValue value)
        {
            Value = value;
            await ValueChanged.InvokeAsync(value);
            await OnChange.InvokeAsync(value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            OpenRoot(builder, "div", "m-radio-group", Row ? "display:flex;gap:8px" : null);
            builder.AddAttribute(4, "role", "radiogroup");
            builder.OpenComponent<CascadingValue<MRadioGroup<TValue>>>(5);
            builder.AddComponentParameter(6, "Value", this);
            builder.AddComponentParameter(7, "IsFixed", true);
            builder.AddComponentParameter(8, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    public class MRadio<TValue> : BDomComponentBase
    {
        [CascadingParameter] public MRadioGroup<TValue> Group { get; set; }
        [Parameter] public string Label { get; set; }
        [Parameter] public TValue Value { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            OpenRoot(builder, "label", "m-radio", "display:inline-flex;align-items:center;gap:4px");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "radio");
            builder.AddAttribute(6, "name", Group?.Name);
            builder.AddAttribute(7, "checked", Group != null && Equals(Group.Value, Value));
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => Group?.SelectAsync(Value)));
            builder.CloseElement();
            builder.AddContent(9, Label);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A dialog shown over the page while Value is true.
    /// </summary>
    public class MDialog : BDomComponentBase
    {
        [Parameter] public bool Value { get; set; }
        [Parameter] public EventCallback<bool> ValueChanged { get; set; }
        [Parameter] public StringNumber Width { get; set; }
        [Parameter] public StringNumber MaxWidth { get; set; }
        [Parameter] public bool Persistent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!Value)
            {
                return;
            }
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "m-overlay");
            // The overlay has no click handler, so a dialog that is not Persistent still stays
            // open on an outside click, where the library would close it.
            builder.AddAttribute(2, "style", "position:fixed;inset:0;background:rgba(0,0,0,.4);display:flex;align-items:center;justify-content:center;z-index:100");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "m-dialog " + Class);
            builder.AddAttribute(5, "role", "dialog");
            builder.AddAttribute(6, "style", $"background:#fff;border-radius:4px;padding:8px;width:{Width?.ToString() ?? "auto"}px;max-width:{MaxWidth?.ToString() ?? "90%"}px;max-height:90%;overflow:auto;position:relative;{Style}".Replace("autopx", "auto").Replace("%px", "%"));
            builder.AddContent(7, ChildContent);
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A menu that shows its content under its activator while Value is true; the activator toggles it.
    /// </summary>
    public class MMenu : BDomComponentBase
    {
        [Parameter] public bool Value { get; set; }
        [Parameter] public EventCallback<bool> ValueChanged { get; set; }
        [Parameter] public bool CloseOnContentClick { get; set; } = true;
        [Parameter] public string Transition { get; set; }
        [Parameter] public bool OffsetY { get; set; }
        [Parameter] public StringNumber NudgeTop { get; set; }
        [Parameter] public StringNumber MinWidth { get; set; }
        [Parameter] public RenderFragment<ActivatorProps> ActivatorContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var props = new ActivatorProps();
            props.Attrs["onclick"] = EventCallback.Factory.Create<MouseEventArgs>(this, () => ValueChanged.InvokeAsync(Value = !Value));
            OpenRoot(builder, "div", "m-menu", "position:relative;display:inline-block");
            builder.AddContent(4, ActivatorContent?.Invoke(props));
            // CloseOnContentClick is not read, so a click inside the content leaves the menu open,
            // where the library closes it when that flag is set. Only the activator toggles Value.
            if (Value)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "m-menu__content");
                builder.AddAttribute(7, "style", "position:absolute;z-index:50;background:#fff;border:1px solid #ddd;padding:4px");
                builder.AddContent(8, ChildContent);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A date input: one date (DateOnly?) or, with Range, a first and a last date (List&lt;DateOnly&gt;).
    /// </summary>
    public class MDatePicker<TValue> : BDomComponentBase
    {
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public EventCallback OnInput { get; set; }
        [Parameter] public bool NoTitle { get; set; }
        [Parameter] public bool Scrollable { get; set; }
        [Parameter] public bool Range { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var dates = Value switch { DateOnly date => new List<DateOnly> { date }, List<DateOnly> list => list, _ => new List<DateOnly>() };
            OpenRoot(builder, "div", "m-date-picker");
            // Native date inputs, one per date and two with Range, stand in for the library's
            // calendar.
            for (var i = 0; i < (Range ? 2 : 1); i++)
            {
                var index = i;
                builder.OpenElement(4, "input");
                builder.AddAttribute(5, "type", "date");
                builder.AddAttribute(6, "value", index < dates.Count ? dates[index].ToString("yyyy-MM-dd") : null);
                builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnDateAsync(dates, index, e)));
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private async Task OnDateAsync(List<DateOnly> dates, int index, ChangeEventArgs e)
        {
            if (DateOnly.TryParseExact(e.Value?.ToString(), "yyyy-MM-dd", out var date))
            {
                var list = dates.Take(index).Append(date).Concat(dates.Skip(index + 1)).ToList();
                Value = (TValue)(Range ? list : (object)date);
                await ValueChanged.InvokeAsync(Value);
                await OnInput.InvokeAsync();
            }
        }
    }

    public class MProgressLinear : BDomComponentBase
    {
        [Parameter] public string Color { get; set; }
        [Parameter] public StringNumber Height { get; set; }
        [Parameter] public bool Indeterminate { get; set; }
        [Parameter] public double Value { get; set; }
        [Parameter] public EventCallback<double> ValueChanged { get; set; }
        [Parameter] public new RenderFragment<double> ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Color and Height are not read, where the library colours and sizes the bar.
            OpenRoot(builder, "div", "m-progress-linear", "display:flex;align-items:center;gap:4px");
            builder.OpenElement(4, "progress");
            builder.AddAttribute(5, "max", "100");
            builder.AddAttribute(6, "value", Indeterminate ? null : Value.ToString(CultureInfo.InvariantCulture));
            builder.CloseElement();
            builder.AddContent(7, ChildContent?.Invoke(Value));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// It draws the same linear bar, where the library draws a circle.
    /// </summary>
    public class MProgressCircular : MProgressLinear
    {
    }
}

namespace Selnovia.Blazor.Presets
{
    /// <summary>
    /// A modal with a title, a body and save and cancel buttons, shown while Value is true.
    /// </summary>
    public class PModal : BDomComponentBase
    {
        [Parameter] public string Title { get; set; }
        [Parameter] public string SaveText { get; set; } = "Save";
        [Parameter] public string CancelText { get; set; }
        [Parameter] public EventCallback<ModalActionEventArgs> OnSave { get; set; }
        [Parameter] public EventCallback<ModalActionEventArgs> OnCancel { get; set; }
        [Parameter] public StringNumber Width { get; set; }
        [Parameter] public StringNumber MaxWidth { get; set; }
        [Parameter] public bool Persistent { get; set; }
        [Parameter] public bool Value { get; set; }
        [Parameter] public EventCallback<bool> ValueChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MDialog>(0);
            builder.AddComponentParameter(1, "Value", Value);
            builder.AddComponentParameter(2, "ValueChanged", ValueChanged);
            builder.AddComponentParameter(3, "Width", Width);
            builder.AddComponentParameter(4, "MaxWidth", MaxWidth);
            builder.AddComponentParameter(5, "Persistent", Persistent);
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenElement(7, "h3");
                body.AddContent(8, Title);
                body.CloseElement();
                body.AddContent(9, ChildContent);
                body.OpenElement(10, "div");
                body.AddAttribute(11, "style", "display:flex;justify-content:flex-end;gap:4px");
                if (!string.IsNullOrEmpty(CancelText))
                {
                    AddButton(body, 12, CancelText, OnCancel);
                }
                AddButton(body, 13, SaveText, OnSave);
                body.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void AddButton(RenderTreeBuilder builder, int sequence, string text, EventCallback<ModalActionEventArgs> action)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MButton>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => action.InvokeAsync(new ModalActionEventArgs())));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(b => b.AddContent(3, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
