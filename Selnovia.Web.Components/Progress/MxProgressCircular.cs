/*
 * Circular progress indicator that adds nothing to its base class.
 */
using Selnovia.Blazor;
using BlazorComponent;

namespace Selnovia.Web.Components.Progress;

public class MxProgressCircular : MProgressCircular
{
    public MxProgressCircular()
    {

    }
}
