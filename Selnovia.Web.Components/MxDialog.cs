/*
 * Empty subclass of MDialog; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxDialog : MDialog
    {
        public MxDialog()
        {
        }
    }
}
