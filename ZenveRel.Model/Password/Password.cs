/*
 * Holds the three password strings, each starting as string.Empty.
 */
namespace ZenveRel.Model.Password
{
    public class Password
    {
        public string Pwd_FreqRead = string.Empty;
        public string Pwd_FreqWrite = string.Empty;
        public string Pwd_PowerOn = string.Empty;
    }
}
