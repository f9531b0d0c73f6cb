/*
 * Builds the TD037 left navigation menu: six entries, each a Chinese label paired with a route
 * under /TD037/.
 */
using ZenveRel.Model.Abstract;
using System.Collections.Generic;

namespace ZenveRel.Model.Spec.TD037
{
    public class TD037_LeftMenu : IMenu
    {
        private List<VMMenu> Menu;
        /// <summary>
        /// The list is built once per instance, and the entries keep the order written here.
        /// </summary>
        public TD037_LeftMenu()
        {
            Menu = new List<VMMenu>
            {
                new VMMenu("基本信息","/TD037/Info",""),
                new VMMenu("呼叫及记录","/TD037/CallAndRecord",""),
                new VMMenu("发射机设置","/TD037/TransmitterSetting",""),
                new VMMenu("接收机功能设置","/TD037/FunctionSetting",""),
                new VMMenu("修改密码","/TD037/SetPwd",""),
                new VMMenu("恢复出厂设置","/TD037/Reset","")
            };
        }
        /// <summary>
        /// Returns the same list object on every call, not a copy, so a caller's edits persist in
        /// this menu.
        /// </summary>
        public List<VMMenu> GetLeftMenu()
        {
            return Menu;
        }
    }
}
