using System.Security.Cryptography;
using System.Text;

public class md5
{
    /// <summary>
    /// Lower-case hex MD5 of the UTF-8 text.
    /// </summary>
    public static string Md5Sum(string strToEncrypt)
    {
        return System.Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt)));
    }
}
