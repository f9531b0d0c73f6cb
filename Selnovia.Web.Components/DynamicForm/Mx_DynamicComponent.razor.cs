/*
 * Named subclass of Blazor's DynamicComponent that adds no behaviour.
 */
using Microsoft.AspNetCore.Components;

namespace Selnovia.Web.Components.DynamicForm;

public class Mx_DynamicComponent : DynamicComponent
{
}
