/*
 * Empty subclass of MDatePicker; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MkDatePicker<TValue> : MDatePicker<TValue>
    {
        public MkDatePicker()
        {
        }
    }
}
