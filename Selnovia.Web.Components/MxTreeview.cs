/*
 * Tree view over TItem keyed by TKey that adds nothing to its base.
 */
using BlazorComponent;
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxTreeview<TItem, TKey> : MTreeview<TItem, TKey>
    {
        public MxTreeview()
        {
        }
    }
}
