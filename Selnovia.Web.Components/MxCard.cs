/*
 * Empty subclass of MCard; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxCard : MCard
    {
        public MxCard()
        {
        }
    }
}
