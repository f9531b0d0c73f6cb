/*
 * Builds a hex password field: "00" followed by the read password for a read, or "01" followed by
 * the write password otherwise. A null password is treated as empty.
 */
namespace ZenveRel.Utils
{
    public class PasswordUtil
    {
        public static string GetPwd(string pwd_read, string pwd_write, bool IsRead)
        {
            if (pwd_read == null) { pwd_read = string.Empty; }
            if (pwd_write == null) { pwd_write = string.Empty; }
            string pwdStr = "";
            if (IsRead)
            {
                // "abc" becomes "616263", which is right-padded to 16 digits, giving
                // "006162630000000000". Longer passwords are not cut.
                pwdStr = "00" + DataConvertUtil.ASCIItoHEX(pwd_read).PadRight(16, '0');
            }
            else
            {
                pwdStr = "01" + DataConvertUtil.ASCIItoHEX(pwd_write).PadRight(16, '0');
            }
            return pwdStr;
        }
    }
}
