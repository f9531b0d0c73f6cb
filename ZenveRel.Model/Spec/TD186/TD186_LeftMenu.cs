/*
 * Builds the TD186 left navigation menu: five entries, each a Chinese label paired with a route
 * under /TD186/.
 */
using ZenveRel.Model.Abstract;
using System.Collections.Generic;

namespace ZenveRel.Model.Spec.TD186
{
    public class TD186_LeftMenu : IMenu
    {
        private List<VMMenu> Menu;
        /// <summary>
        /// The entries keep the order written here.
        /// </summary>
        public TD186_LeftMenu()
        {
            Menu = new List<VMMenu>
            {
                new VMMenu("基本信息","/TD186/Info",""),
                new VMMenu("呼叫及记录","/TD186/CallAndRecord",""),
                new VMMenu("功能设置","/TD186/FunctionSetting",""),
                new VMMenu("修改密码","/TD186/SetPwd",""),
                new VMMenu("恢复出厂设置","/TD186/Reset",""),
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
