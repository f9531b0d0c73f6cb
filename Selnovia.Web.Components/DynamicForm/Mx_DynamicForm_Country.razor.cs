/*
 * Extends Mx_DForm with a country select. After the base form renders its items, a second pass
 * over the same index-ordered list adds a single-choice select for each CountrySelect item. Its
 * options come from GetCountriesFunc on every render. Its host is captured into FormItems by uuid
 * like the base controls, so IsValidate and GetFormData handle it as an ordinary select.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Selnovia.Web.Components.DynamicForm;

public class Mx_DForm_Country<SelectedItem> : Mx_DForm<SelectedItem> where SelectedItem : class
{
    [Parameter]
    public Func<List<SelectedItem>> GetCountriesFunc { get; set; }

    [Parameter]
    public bool IsHasCountry { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.Clear();
        // The base pass has no CountrySelect case and skips those items, so the country hosts are
        // emitted after all other controls in the tree.
        base.BuildRenderTree(builder);
        var formContent = FormContent.OrderBy(it => it.index).ToList();
        var rid = 0;
        foreach (var item in formContent)
        {
            ++rid;
            switch (item.type)
            {
                case CompEnum.CountrySelect:
                    // When no function is set, countries is null and the select receives null
                    // Items.
                    var countries = GetCountriesFunc?.Invoke();
                    var parameterCountrySelect = new Dictionary<string, object>(5)
                        {
                            { nameof(Mx_Select_DF<SelectedItem,string, string>.Required),item.required},
                            { nameof(Mx_Select_DF<SelectedItem, string, string>.Label),item.title},
                            { nameof(Mx_Select_DF<SelectedItem, string, string>.IsShowLabel), !string.IsNullOrEmpty(item.title)},
                            { nameof(Mx_Select_DF<SelectedItem, string, string>.Items), countries },
                            { nameof(Mx_Select_DF<SelectedItem, string, string>.Placeholder), item.placeholder },
                            { nameof(Mx_Select_DF<SelectedItem, string, string>.ShowSearch), true },
                            { nameof(Mx_Select_DF<SelectedItem, string, string>.ColumsName), GetColumsClass(item.colums) },
                            { nameof(Mx_Select_DF<SelectedItem, string, string>.Multiple), false },
                            { nameof(Mx_Select_DF<SelectedItem, string, string>.ItemText), ItemText },
                            { nameof(Mx_Select_DF<SelectedItem, string, string>.ItemValue), ItemValue },
                        };
                    // Captured per item so the reference capture below writes to this item's uuid.
                    var uuid = item.uuid; // 局部变量，确保捕获当前item
                    builder.OpenComponent<Mx_DynamicComponent>(item.sequence);
                    builder.AddAttribute(1, nameof(Mx_DynamicComponent.Type), typeof(Mx_Select_DF<SelectedItem, string, string>));
                    builder.AddAttribute(2, nameof(Mx_DynamicComponent.Parameters), parameterCountrySelect);
                    builder.AddComponentReferenceCapture(3, c => FormItems[uuid] = c as Mx_DynamicComponent);
                    builder.CloseComponent();

                    break;
            }
        }
    }
    /// <summary>
    /// 刷新集合
    /// </summary>
    public async Task Refresh()
    {
        // Only requests a re-render; unlike RefreshForm it does not clear FormItems, so entries
        // for items removed from FormContent stay in the map.
        await InvokeAsync(StateHasChanged);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
    }
}
