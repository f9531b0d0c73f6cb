/*
 * Empty subclass of MSelect; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxSelect<TItem, TItemValue, TValue> : MSelect<TItem, TItemValue, TValue>
    {
        public MxSelect()
        {
        }
    }
}
