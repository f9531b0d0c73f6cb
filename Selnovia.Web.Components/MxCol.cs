/*
 * Empty subclass of MCol; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxCol : MCol
    {
        public MxCol()
        {
        }
    }
}
