/*
 * Builds random passwords by drawing each of the length characters independently from the Chars
 * set, using the cryptographic random number generator.
 */
using System.Security.Cryptography;

namespace Selnovia.Lib
{
    public static class DatabaseHelper
    {
        private const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!@#$%^&*-_=+";

        /// <summary>
        /// 生成指定长度的随机密码
        /// </summary>
        public static string GenerateSecurePassword(int length)
        {
            return RandomNumberGenerator.GetString(Chars, length);
        }
    }
}
