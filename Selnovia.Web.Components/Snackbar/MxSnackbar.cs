/*
 * Snackbar that adds nothing to its base; the constructor is empty.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components.Snackbar
{
    public class MxSnackbar : MSnackbar
    {
        public MxSnackbar()
        {
        }
    }
}
