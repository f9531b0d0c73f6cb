/*
 * Contract for supplying a model's left-side navigation menu as a list of VMMenu entries.
 */
using System.Collections.Generic;

namespace ZenveRel.Model.Abstract
{
    public interface IMenu
    {
        List<VMMenu> GetLeftMenu();
    }
}
