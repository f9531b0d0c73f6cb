/*
 * Password-change request holding a record id, the machine type, the old password and the new one.
 */
namespace ZenveRel.Model.Spec
{
    public class LoginPassWord
    {
        public int Id { get; set; }
        //修改机种
        public string machineType { get; set; }
        //修改原密码
        public string oldpassword { get; set; }
        //修改后的密码
        public string password { get; set; }
    }
}
