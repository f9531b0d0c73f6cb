/*
 * Empty subclass of MAutocomplete; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxAutocomplete<TItem, TItemValue, TValue> : MAutocomplete<TItem, TItemValue, TValue>
    {
        public MxAutocomplete()
        {
        }
    }
}
