/*
 * Empty subclass of MSwitch; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxSwitch<TValue> : MSwitch<TValue>
    {
        public MxSwitch()
        {
        }
    }
}
