/*
 * Builds the TD157 left navigation menu: five entries, each a Chinese label paired with a route
 * under /TD157/.
 */
using ZenveRel.Model.Abstract;
using System.Collections.Generic;

namespace ZenveRel.Model.Spec.TD157
{
    public class TD157_LeftMenu : IMenu
    {
        private List<VMMenu> Menu;
        /// <summary>
        /// The entries keep the order written here.
        /// </summary>
        public TD157_LeftMenu()
        {
            Menu = new List<VMMenu>
            {
                new VMMenu("基本信息","/TD157/Info",""),
                new VMMenu("呼叫及记录","/TD157/CallAndRecord",""),
                new VMMenu("功能设置","/TD157/FunctionSetting",""),
                new VMMenu("修改密码","/TD157/SetPwd",""),
                new VMMenu("恢复出厂设置","/TD157/Reset",""),
            };
        }
        /// <summary>
        /// Hands back the same list instance every time, not a copy.
        /// </summary>
        public List<VMMenu> GetLeftMenu()
        {
            return Menu;
        }
    }
}
