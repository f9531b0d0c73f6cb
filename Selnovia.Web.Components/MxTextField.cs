/*
 * Text field defaulting to dense, single-line and outlined, with details shown; parameters can
 * override these defaults.
 */
using BlazorComponent;
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxTextField<TValue> : MTextField<TValue>
    {
        public MxTextField()
        {
            Dense = true;
            SingleLine = true;
            Outlined = true;
            HideDetails = false;
        }
    }
}
