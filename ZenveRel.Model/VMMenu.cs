/*
 * Menu node with a name, a page route, an icon and optional child nodes.
 */
using System.Collections.Generic;

namespace ZenveRel.Model
{
    public class VMMenu
    {
        public VMMenu() { }
        public VMMenu(string name, string pageUrl, string icon)
        {
            this.Name = name;
            this.PageUrl = pageUrl;
            this.Icon = icon;
        }

        /// <summary>
        /// Chains to the three-argument constructor, then attaches the children; the other
        /// constructors leave Children null.
        /// </summary>
        public VMMenu(string name, string pageUrl, string icon, List<VMMenu> children) : this(name, pageUrl, icon)
        {
            this.Children = children;
        }


        public string Name { get; set; }

        public string PageUrl { get; set; }
        public string Icon { get; set; }
        public List<VMMenu> Children { get; set; }
    }
}
