/*
 * Builds a form at run time from a list of DynamicFormItem descriptions and renders them in index
 * order. Each item becomes an Mx_DynamicComponent that hosts the concrete input chosen by its
 * type. FormItems maps each item's uuid to its host: OnInitializedAsync and RefreshForm seed it
 * with unrendered hosts, and the reference capture in BuildRenderTree stores the live host after
 * each render. IsValidate and GetFormData read the rendered inputs through each host's Instance
 * and identify the concrete component by its type name, so both give meaningful results only after
 * the form has rendered.
 */
using Selnovia.Web.Components.DynamicForm.DForm;
using System.Dynamic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MessagePack;
using System.Threading.Tasks;

namespace Selnovia.Web.Components.DynamicForm;

/// <summary>
/// The true argument makes MessagePack use member names as keys, so these lower-case property names
/// are the serialized field names.
/// </summary>
[MessagePackObject(true)]
public class DynamicFormItem<SelectedItem>
{
    /// <summary>
    /// Used as the sequence number of the item's host frame in BuildRenderTree, so Blazor's diff
    /// matches the host across renders by this value.
    /// </summary>
    public int sequence { get; set; }
    /// <summary>
    /// Key into FormItems; it must be unique within FormContent, because Dictionary.Add throws on a
    /// repeated key when the form is initialized or refreshed.
    /// </summary>
    public string uuid { get; set; }
    /// <summary>
    /// Picks the component BuildRenderTree renders for this item; a value with no case there
    /// renders nothing.
    /// </summary>
    public CompEnum type { get; set; }
    /// <summary>
    /// Sort key for rendering and for the order in which FormItems is seeded; inputs also receive
    /// it as Sort.
    /// </summary>
    public int index { get; set; }
    public string title { get; set; }
    public string placeholder { get; set; }
    public bool required { get; set; }
    /// <summary>
    /// Option list passed as Items to radio groups and selects; the form's ItemText and ItemValue
    /// turn each entry into its label and value.
    /// </summary>
    public List<SelectedItem> items { get; set; }
    /// <summary>
    /// Columns per row, mapped by GetColumsClass; only 1 to 4 change the width, and any other value
    /// renders full width.
    /// </summary>
    public int colums { get; set; } = 1;
}

/// <summary>
/// 从端口过来的数据结构为，DynamicFormItem<Item>。将生成的控件用Mx_DynamicComponent组合,并用FormItems保存。
/// 运行时候，通过循环 FormItems的控件.
/// </summary>
public class Mx_DForm<SelectedItem> : ComponentBase where SelectedItem : class
{
    /// <summary>
    /// IsValidate
    /// </summary>
    public bool IsValidate()
    {
        // Stops at the first required control that is empty and returns false; returns true when
        // every required control has a value, or when FormItems is empty.
        foreach (var item in FormItems)
        {
            var compParam = item.Value;
            // Required is read back from the parameter dictionary built in BuildRenderTree; bool
            // true turns into "True", so lower-casing lets the comparison match.
            if (compParam.Parameters != null && compParam.Parameters.ContainsKey("Required") && compParam.Parameters["Required"].ToString().ToLower() == "true")
            {
                // Generic type names carry an arity suffix, e.g. "Mx_Input_DF`1"; splitting on the
                // backtick leaves "Mx_Input_DF", which equals nameof(Mx_Input_DF<string>).
                switch (compParam.Type.Name.Split('`')[0])
                {
                    case nameof(Mx_Input_DF<string>):
                        //输入框
                        if (string.IsNullOrEmpty((compParam.Instance as Mx_Input_DF<string>).InternalValue))
                            return false;

                        break;
                    case nameof(Mx_Textarea_DF):
                        if (string.IsNullOrEmpty((compParam.Instance as Mx_Textarea_DF).InternalValue))
                            return false;

                        break;
                    case nameof(Mx_RadioGroup_DF<SelectedItem, string, string>):
                        if (string.IsNullOrEmpty((compParam.Instance as Mx_RadioGroup_DF<SelectedItem, string, string>).Value))
                            return false;

                        break;
                    case nameof(Mx_Select_DF<SelectedItem, string, string>):
                        if (string.IsNullOrEmpty((compParam.Instance as Mx_Select_DF<SelectedItem, string, string>).InternalValue))
                            return false;

                        break;
                    case nameof(Mx_MultiSelect_DF<SelectedItem, string, List<string>>):
                        var multiSelect = compParam.Instance as Mx_MultiSelect_DF<SelectedItem, string, List<string>>;
                        // A multi-select counts as empty when its list is null or has no entries.
                        if (multiSelect.InternalValue == null || multiSelect.InternalValue.Count == 0)
                            return false;

                        break;

                    case nameof(Mx_DateTimePicker_DF):
                        // The picker's Value is nullable; having no value means the required date
                        // is unfilled.
                        if (!(compParam.Instance as Mx_DateTimePicker_DF).Value.HasValue)
                            return false;

                        break;

                    // Other component types, including the div and h2 elements, are not checked
                    // and never fail validation.
                    default:
                        break;
                }
            }

        }

        return true;
    }

    /// <summary>
    /// 获取表单里所有控件值
    /// </summary>
    public List<(string Label, string Value)> GetFormData()
    {
        // Collects one (label, value) pair per rendered input, in FormContent's list order rather
        // than by index.
        List<(string, string)> inputValue = new List<(string, string)>();
        foreach (var item in FormContent)
        {
            string uuid = item.uuid;
            // On a dictionary, FirstOrDefault returns a default pair with a null Key when the uuid
            // is absent, and the check below skips such items.
            var compParamKey = FormItems.FirstOrDefault(it => it.Key == uuid);
            if (!string.IsNullOrEmpty(compParamKey.Key))
            {
                var compParam = compParamKey.Value;
                // Type is null for a host that has not yet rendered, such as one seeded by
                // OnInitializedAsync or RefreshForm, so such items add nothing.
                if (compParam.Type != null)
                {
                    switch (compParam.Type.Name.Split('`')[0])
                    {
                        case nameof(Mx_Input_DF<string>):
                            //输入框
                            var instance1 = compParam.Instance as Mx_Input_DF<string>;
                            // Falls back to the placeholder when the input has no title, so
                            // untitled inputs still get a label.
                            string label1 = "";
                            if (!string.IsNullOrEmpty(instance1.Label))
                            {
                                label1 = instance1.Label;
                            }
                            else
                            {
                                label1 = instance1.Placeholder;
                            }
                            inputValue.Add((label1, instance1.InternalValue));
                            break;
                        case nameof(Mx_Textarea_DF):
                            var instance2 = compParam.Instance as Mx_Textarea_DF;
                            string label2 = "";
                            if (!string.IsNullOrEmpty(instance2.Label))
                            {
                                label2 = instance2.Label;
                            }
                            else
                            {
                                label2 = instance2.Placeholder;
                            }
                            inputValue.Add((label2, instance2.InternalValue));
                            break;
                        case nameof(Mx_RadioGroup_DF<SelectedItem, string, string>):
                            var mxRadio = compParam.Instance as Mx_RadioGroup_DF<SelectedItem, string, string>;
                            var label3 = mxRadio.Label;
                            inputValue.Add((label3, mxRadio.Value));
                            break;
                        case nameof(Mx_Checkbox_DF<bool>):
                            var checkbox = compParam.Instance as Mx_Checkbox_DF<bool>;
                            var checkLabel = checkbox.Label;
                            // The checkbox value is recorded as the bool's text, "True" or
                            // "False".
                            inputValue.Add((checkLabel, checkbox.InternalValue.ToString()));
                            break;
                        case nameof(Mx_Select_DF<SelectedItem, string, string>):
                            var mx_Select = compParam.Instance as Mx_Select_DF<SelectedItem, string, string>;
                            var mx_SelectLabel = mx_Select.Label;
                            inputValue.Add((mx_SelectLabel, mx_Select.InternalValue));
                            break;
                        case nameof(Mx_MultiSelect_DF<SelectedItem, string, List<string>>):
                            var mx_multiSelect = compParam.Instance as Mx_MultiSelect_DF<SelectedItem, string, List<string>>;
                            var mx_multiSelectLabel = mx_multiSelect.Label;
                            // Selected values are joined with commas, e.g. ["a","b"] gives "a,b";
                            // a null selection yields an empty string.
                            var multiSelectInternalValue = "";
                            if (mx_multiSelect.InternalValue != null)
                            {
                                multiSelectInternalValue = string.Join(',', mx_multiSelect.InternalValue);
                            }
                            inputValue.Add((mx_multiSelectLabel, multiSelectInternalValue));
                            break;

                        case nameof(Mx_DateTimePicker_DF):
                            var mx_DateTimePicker = compParam.Instance as Mx_DateTimePicker_DF;
                            var mx_DateTimePickerLabel = mx_DateTimePicker.LabelText;
                            // ToString on a nullable with no value returns an empty string, so an
                            // unset date is reported as "".
                            inputValue.Add((mx_DateTimePickerLabel, mx_DateTimePicker.Value.ToString()));

                            break;
                        // Heading elements and unknown types add no entry.
                        default:
                            break;
                    }
                }
            }
        }

        return inputValue;
    }

    /// <summary>
    /// 刷新FormItems集合
    /// </summary>
    public async Task RefreshForm()
    {
        // Rebuilds the map from FormContent so that removed items lose their keys and new ones
        // gain them; the fresh entries stay unrendered hosts until the render requested below
        // captures the live ones.
        FormItems.Clear();
        foreach (var it in FormContent.OrderBy(it => it.index).ToList())
        {
            var item = new Mx_DynamicComponent();
            FormItems.Add(it.uuid, item);
        }

        // InvokeAsync runs StateHasChanged on the renderer's dispatcher, so this method can be
        // called from outside the render context.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Maps a column count to grid classes that split a 12-column row, e.g. 3 gives col-4 at base,
    /// md and lg widths (12 / 3 = 4) and col-12 at sm; counts outside 1 to 4 get full width.
    /// </summary>
    protected string GetColumsClass(int colums)
    {
        var className = "col-12 col-sm-12 col-md-12 col-lg-12";
        switch (colums)
        {
            case 1:
                className = "col-12 col-sm-12 col-md-12 col-lg-12";
                break;
            case 2:
                className = "col-6 col-sm-12 col-md-6 col-lg-6";
                break;
            case 3:
                className = "col-4 col-sm-12 col-md-4 col-lg-4";
                break;
            case 4:
                className = "col-3 col-sm-12 col-md-3 col-lg-3";
                break;
            default:
                className = "col-12 col-sm-12 col-md-12 col-lg-12";
                break;
        }
        return className;
    }


    /// <summary>
    /// Each pass sorts a copy of this list by index, so the caller's own order is left untouched.
    /// </summary>
    [Parameter]
    public List<DynamicFormItem<SelectedItem>> FormContent { get; set; } = new();

    private object Model { get; set; } = new ExpandoObject();
    /// <summary>
    /// Seeded with keys before the first render; the reference captures in BuildRenderTree then set
    /// each entry by uuid, adding it if absent.
    /// </summary>
    public Dictionary<string, Mx_DynamicComponent> FormItems { get; set; } = new(10);


    /// <summary>
    /// ItemText and ItemValue are forwarded unchanged to every radio group and select to read each
    /// option's label and value.
    /// </summary>
    [Parameter]
    public Func<SelectedItem, string> ItemText { get; set; }
    [Parameter]
    public Func<SelectedItem, string> ItemValue { get; set; }
    /// <summary>
    /// Seeds FormItems in index order with hosts that have not rendered; a repeated uuid in
    /// FormContent throws here.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        foreach (var it in FormContent.OrderBy(it => it.index).ToList())
        {
            var item = new Mx_DynamicComponent();
            FormItems.Add(it.uuid, item);
        }
    }

    private int ControlIndex { get; set; } = 0;

    /// <summary>
    /// Emits one host per item in index order; only the concrete component and its parameters vary
    /// by type, and every branch follows the same steps: open, Type, Parameters, reference capture,
    /// close.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.Clear();
        var rid = 0;

        foreach (var item in FormContent.OrderBy(it => it.index).ToList())
        {
            ControlIndex += 1;
            rid++;
            switch (item.type)
            {
                case CompEnum.MxInput:
                    // Keys are the target component's parameter names taken through nameof, so
                    // DynamicComponent can assign each value to the matching parameter.
                    var parameterInput = new Dictionary<string, object>(5)
                {
                    { nameof(Mx_Input_DF<string>.Required),item.required},
                    { nameof(Mx_Input_DF<string>.Label),item.title},
                    { nameof(Mx_Input_DF<string>.ShowLabel), !string.IsNullOrEmpty(item.title)},
                    { nameof(Mx_Input_DF<string>.Placeholder), item.placeholder },
                    { nameof(Mx_Input_DF<string>.Sort), item.index },
                    { nameof(Mx_Input_DF<string>.ColumsName), GetColumsClass(item.colums) },
                } ;
                    var uuid1 = item.uuid; // 局部变量，确保捕获当前item
                    builder.OpenComponent<Mx_DynamicComponent>(item.sequence);
                    builder.AddAttribute(1, nameof(Mx_DynamicComponent.Type), typeof(Mx_Input_DF<string>));
                    builder.AddAttribute(2, nameof(Mx_DynamicComponent.Parameters), parameterInput);
                    // After render, this stores the live host under the item's uuid, replacing any
                    // seeded entry; IsValidate and GetFormData reach the input's Instance through
                    // it.
                    builder.AddComponentReferenceCapture(3, c => FormItems[uuid1] = c as Mx_DynamicComponent);
                    builder.CloseComponent();
                    break;
                case CompEnum.MxTextarea:
                    var parameterMxTextarea = new Dictionary<string, object>(5)
                {
                    { nameof(Mx_Textarea_DF.Required),item.required},
                    { nameof(Mx_Textarea_DF.Label),item.title},
                    { nameof(Mx_Textarea_DF.ShowLabel), !string.IsNullOrEmpty(item.title)},
                    { nameof(Mx_Textarea_DF.Placeholder), item.placeholder },
                    { nameof(Mx_Textarea_DF.Sort), item.index },
                    { nameof(Mx_Textarea_DF.ColumsName), GetColumsClass(item.colums) },
                } ;
                    var uuid2 = item.uuid; // 局部变量，确保捕获当前item
                    builder.OpenComponent<Mx_DynamicComponent>(item.sequence);
                    builder.AddAttribute(1, nameof(Mx_DynamicComponent.Type), typeof(Mx_Textarea_DF));
                    builder.AddAttribute(2, nameof(Mx_DynamicComponent.Parameters), parameterMxTextarea);
                    builder.AddComponentReferenceCapture(3, c => FormItems[uuid2] = c as Mx_DynamicComponent);
                    builder.CloseComponent();
                    break;
                case CompEnum.MxRadio:
                    // Radio groups get the option list and the form's item selectors, but no
                    // placeholder or ShowLabel.
                    var parameteRadio = new Dictionary<string, object>(5)
                    {

                        { nameof(Mx_RadioGroup_DF<SelectedItem, string, string>.Required),item.required},
                        { nameof(Mx_RadioGroup_DF<string,string, string>.Label),item.title},
                        { nameof(Mx_RadioGroup_DF<string,string, string>.Items), item.items },
                        { nameof(Mx_RadioGroup_DF<SelectedItem, string, string>.ColumsName), GetColumsClass(item.colums) },
                        { nameof(Mx_RadioGroup_DF<SelectedItem, string, string>.ItemText), ItemText },
                        { nameof(Mx_RadioGroup_DF<SelectedItem, string, string>.ItemValue), ItemValue },
                        { nameof(Mx_RadioGroup_DF<SelectedItem, string, string>.Row), true },
                        { nameof(Mx_RadioGroup_DF<SelectedItem, string, string>.Column), true },

                    };

                    var uuid3 = item.uuid; // 局部变量，确保捕获当前item
                    builder.OpenComponent<Mx_DynamicComponent>(item.sequence);
                    builder.AddAttribute(1, nameof(Mx_DynamicComponent.Type), typeof(Mx_RadioGroup_DF<SelectedItem, string, string>));
                    builder.AddAttribute(2, nameof(Mx_DynamicComponent.Parameters), parameteRadio);
                    builder.AddComponentReferenceCapture(3, c => FormItems[uuid3] = c as Mx_DynamicComponent);
                    builder.CloseComponent();

                    break;
                case CompEnum.MxCheckbox:
                    var parameterCheckbox = new Dictionary<string, object>(5)
                {
                    { nameof(Mx_Checkbox_DF<bool>.Required), false},
                    { nameof(Mx_Checkbox_DF<bool>.Label),item.title},
                    { nameof(Mx_Checkbox_DF<bool>.ShowLabel), !string.IsNullOrEmpty(item.title)},
                    { nameof(Mx_Checkbox_DF<bool>.Sort), item.index },
                    { nameof(Mx_Checkbox_DF<bool>.ColumsName), GetColumsClass(item.colums) },
                } ;
                    var uuid4 = item.uuid; // 局部变量，确保捕获当前item
                    builder.OpenComponent<Mx_DynamicComponent>(item.sequence);
                    builder.AddAttribute(1, nameof(Mx_DynamicComponent.Type), typeof(Mx_Checkbox_DF<bool>));
                    builder.AddAttribute(2, nameof(Mx_DynamicComponent.Parameters), parameterCheckbox);
                    builder.AddComponentReferenceCapture(3, c => FormItems[uuid4] = c as Mx_DynamicComponent);
                    builder.CloseComponent();
                    break;
                case CompEnum.MxSelect:
                    var parameterSelect = new Dictionary<string, object>(5)
                {
                    { nameof(Mx_Select_DF<SelectedItem,string, string>.Required),item.required},
                    { nameof(Mx_Select_DF<SelectedItem, string, string>.Label),item.title},
                    { nameof(Mx_Select_DF<SelectedItem,string, string>.ShowLabel), !string.IsNullOrEmpty(item.title)},
                    { nameof(Mx_Select_DF<SelectedItem,string, string>.Items), item.items },
                    { nameof(Mx_Select_DF<SelectedItem,string, string>.Placeholder), item.placeholder },
                    { nameof(Mx_Select_DF<SelectedItem,string, string>.ShowSearch), true },
                    { nameof(Mx_Select_DF<SelectedItem,string, string>.Sort), item.index },
                    { nameof(Mx_Select_DF<SelectedItem, string, string>.ColumsName), GetColumsClass(item.colums) },
                    { nameof(Mx_Select_DF<SelectedItem,string, string>.Multiple), false },
                    { nameof(Mx_Select_DF<SelectedItem, string, string>.ItemText), ItemText },
                    { nameof(Mx_Select_DF<SelectedItem, string, string>.ItemValue), ItemValue },

                };
                    var uuid5 = item.uuid; // 局部变量，确保捕获当前item
                    builder.OpenComponent<Mx_DynamicComponent>(item.sequence);
                    builder.AddAttribute(1, nameof(Mx_DynamicComponent.Type), typeof(Mx_Select_DF<SelectedItem, string, string>));
                    builder.AddAttribute(2, nameof(Mx_DynamicComponent.Parameters), parameterSelect);
                    builder.AddComponentReferenceCapture(3, c => FormItems[uuid5] = c as Mx_DynamicComponent);
                    builder.CloseComponent();
                    break;
                case CompEnum.MultiSelect:
                    var parameterMultiSelect = new Dictionary<string, object>(5)
                {
                    { nameof(Mx_MultiSelect_DF<SelectedItem,string, string>.Required),item.required},
                    { nameof(Mx_MultiSelect_DF<SelectedItem, string, string>.Label),item.title},
                    { nameof(Mx_MultiSelect_DF<SelectedItem,string, string>.ShowLabel), !string.IsNullOrEmpty(item.title)},
                    { nameof(Mx_MultiSelect_DF<SelectedItem,string, string>.Items), item.items },
                    { nameof(Mx_MultiSelect_DF<SelectedItem,string, string>.Placeholder), item.placeholder },
                    { nameof(Mx_MultiSelect_DF<SelectedItem,string, string>.ShowSearch), true },
                    { nameof(Mx_MultiSelect_DF<SelectedItem,string, string>.CollapseTags), false },
                    { nameof(Mx_MultiSelect_DF<SelectedItem,string, string>.Sort), item.index },
                    { nameof(Mx_MultiSelect_DF<SelectedItem, string, string>.ColumsName), GetColumsClass(item.colums) },
                    { nameof(Mx_MultiSelect_DF<SelectedItem,string, string>.Multiple), true },
                    { nameof(Mx_MultiSelect_DF<SelectedItem, string, string>.ItemText), ItemText },
                    { nameof(Mx_MultiSelect_DF<SelectedItem, string, string>.ItemValue), ItemValue },
                };
                    var uuid6 = item.uuid; // 局部变量，确保捕获当前item
                    builder.OpenComponent<Mx_DynamicComponent>(item.sequence);
                    // The host's value type is List<string> so the select can hold several values;
                    // IsValidate and GetFormData cast to this same closed type.
                    builder.AddAttribute(1, nameof(Mx_DynamicComponent.Type), typeof(Mx_MultiSelect_DF<SelectedItem, string, List<string>>));
                    builder.AddAttribute(2, nameof(Mx_DynamicComponent.Parameters), parameterMultiSelect);
                    builder.AddComponentReferenceCapture(3, c => FormItems[uuid6] = c as Mx_DynamicComponent);
                    builder.CloseComponent();

                    break;
                case CompEnum.DateTimePicker:
                    // The date picker receives only Required and LabelText, so it gets no column
                    // class, placeholder or sort value.
                    var parameteDateTimePicker = new Dictionary<string, object>(5)
                    {
                        { nameof(Mx_DateTimePicker_DF.Required),item.required},
                        { nameof(Mx_DateTimePicker_DF.LabelText),item.title},
                    };
                    var uuid7 = item.uuid; // 局部变量，确保捕获当前item
                    builder.OpenComponent<Mx_DynamicComponent>(item.sequence);
                    builder.AddAttribute(1, nameof(Mx_DynamicComponent.Type), typeof(Mx_DateTimePicker_DF));
                    builder.AddAttribute(2, nameof(Mx_DynamicComponent.Parameters), parameteDateTimePicker);
                    builder.AddComponentReferenceCapture(3, c => FormItems[uuid7] = c as Mx_DynamicComponent);
                    builder.CloseComponent();
                    break;
                case CompEnum.div:
                    var parameterdiv = new Dictionary<string, object>(5)
                    {
                        { nameof(Mx_DynamicElement_DF.Label),item.title},
                        { nameof(Mx_DynamicElement_DF.Sort), item.index },
                    };
                    // Renders the title inside a padded div as the element's child content;
                    // AddMarkupContent inserts the title as markup, so any HTML tags in it are
                    // rendered rather than shown as text.
                    RenderFragment renderFragment = builder2 =>
                    {
                        builder2.OpenElement(0, "div");
                        builder2.AddAttribute(1, "Class", "py-2");
                        builder2.AddMarkupContent(2, item.title);
                        builder2.CloseElement();
                    };
                    parameterdiv.Add(nameof(Mx_DynamicElement_DF.ChildContent), renderFragment);

                    parameterdiv.Add(nameof(Mx_DynamicElement_DF.ColumsName), GetColumsClass(item.colums));
                    var uuid81 = item.uuid; // 局部变量，确保捕获当前item
                    builder.OpenComponent<Mx_DynamicComponent>(item.sequence);
                    builder.AddAttribute(1, nameof(Mx_DynamicComponent.Type), typeof(Mx_DynamicElement_DF));
                    builder.AddAttribute(2, nameof(Mx_DynamicComponent.Parameters), parameterdiv);
                    builder.AddComponentReferenceCapture(3, c => FormItems[uuid81] = c as Mx_DynamicComponent);
                    builder.CloseComponent();

                    break;
                case CompEnum.h2:
                    var parameterh2 = new Dictionary<string, object>(5)
                    {
                        { nameof(Mx_DynamicElement_DF.Label),item.title},
                        { nameof(Mx_DynamicElement_DF.Sort), item.index },
                    };
                    // Same as the div case, except the title goes into an h2 with heading classes.
                    RenderFragment renderFragment1 = builder3 =>
                    {
                        builder3.OpenElement(0, "h2");
                        builder3.AddAttribute(1, "Class", "tw-form-head text-2xl py-2 h2");
                        builder3.AddAttribute(2, "TagName", "h2");
                        builder3.AddMarkupContent(3, item.title);
                        builder3.CloseElement();
                    };
                    parameterh2.Add(nameof(Mx_DynamicElement_DF.ChildContent), renderFragment1); 
                    parameterh2.Add(nameof(Mx_DynamicElement_DF.ColumsName), GetColumsClass(item.colums));
                    var uuid8 = item.uuid; // 局部变量，确保捕获当前item
                    builder.OpenComponent<Mx_DynamicComponent>(item.sequence);
                    builder.AddAttribute(1, nameof(Mx_DynamicComponent.Type), typeof(Mx_DynamicElement_DF));
                    builder.AddAttribute(2, nameof(Mx_DynamicComponent.Parameters), parameterh2);
                    builder.AddComponentReferenceCapture(3, c => FormItems[uuid8] = c as Mx_DynamicComponent);
                    builder.CloseComponent();
                    break;
            }
        }
    }
}
