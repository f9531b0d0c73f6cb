/*
 * Empty subclass of MCheckbox; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxCheckbox<TValue> : MCheckbox<TValue>
    {
        public MxCheckbox()
        {
        }
    }
}
