/*
 * Thin subclasses of the library's select, radio and text-area components add one parameter,
 * ColumsName, which carries the grid width class that Mx_DForm computes with GetColumsClass. Each
 * one overrides SetComponentCss so the base styling runs first. The width class is then merged
 * into the same CssProvider, where it sits alongside the base classes instead of replacing them.
 */
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using System.Dynamic;

namespace Selnovia.Web.Components.DynamicForm;

/// <summary>
/// 有select
/// </summary>
public class Mx_MultiSelect_DF<TItem, TItemValue, TValue> : MxSelect<TItem, TItemValue, TValue>
{
    /// <summary>
    /// Defaults to full width; Mx_DForm passes a grid class here, such as "col-6 col-sm-12 col-md-6
    /// col-lg-6" for a two-column item.
    /// </summary>
    [Parameter]
    public string ColumsName { get; set; } = "w-full";

    protected override void SetComponentCss()
    {
        base.SetComponentCss();
        // AddFirstIf adds the class only when ColumsName is non-empty, so null or "" leaves just
        // the base classes.
        CssProvider.Merge(cssBuilder =>
        {
            cssBuilder
            .AddFirstIf((ColumsName, () => !string.IsNullOrEmpty(ColumsName)))
            ;
        });
    }

}

/// <summary>
/// 有select
/// </summary>
public class Mx_Select_DF<TItem, TItemValue, TValue> : MxSelect<TItem, TItemValue, TValue>
{
    [Parameter]
    public string ColumsName { get; set; } = "w-full";

    protected override void SetComponentCss()
    {
        base.SetComponentCss();
        CssProvider.Merge(cssBuilder =>
        {
            cssBuilder
            .AddFirstIf((ColumsName, () => !string.IsNullOrEmpty(ColumsName)))
            ;
        });
    }

}

public class Mx_Radio_DF<TValue> : MxRadio<TValue> where TValue : class
{
    [Parameter]
    public string ColumsName { get; set; } = "w-full";

    protected override void SetComponentCss()
    {
        base.SetComponentCss();
        CssProvider.Merge(cssBuilder =>
        {
            cssBuilder
            .AddFirstIf((ColumsName, () => !string.IsNullOrEmpty(ColumsName)))
            ;
        });
    }

}



public class Mx_Textarea_DF :MxTextArea
{
    [Parameter]
    public string ColumsName { get; set; } = "w-full";

    protected override void SetComponentCss()
    {
        base.SetComponentCss();
        CssProvider.Merge(cssBuilder =>
        {
            cssBuilder
            .AddFirstIf((ColumsName, () => !string.IsNullOrEmpty(ColumsName)))
            ;
        });
    }

}
