/*
 * Toolbar that defaults to dense; a Dense parameter can override this.
 */
using BlazorComponent;
using Selnovia.Blazor;


namespace Selnovia.Web.Components
{
    public class MxToolbar : MToolbar
    {
        public MxToolbar()
        {
            Dense = true;
        }

    }
}
