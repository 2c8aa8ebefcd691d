using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class StringUtil
{
    /// <summary>
    /// 以零开头补足字串长度(目前只能为数字)
    /// </summary>
    /// <param name="num"></param>
    /// <param name="totalwidth"></param>
    public static String PadLeftZero(int num, byte totalwidth)
    {
        return num.ToString().PadLeft(totalwidth,'0');
    }
    
    /// <summary>
    /// 取得字串內容的原始 ByteArray
    /// </summary>
    /// <param name="iValue">目标字串</param>
    /// <returns>输出 ByteArray 格式转换结果</returns>
    public static byte[] ToByteArray(this string iValue)
    {
        // Encoding.Default depends on the platform, so bytes may differ between machines; use
        // ToUTF8ByteArray for portable results.
        return  Encoding.Default.GetBytes(iValue);
    }

    /// <summary>
    /// 取得字串內容的原始 ByteArray (采用 UTF-8)
    /// </summary>
    /// <param name="iValue">目标字串</param>
    /// <returns>输出 ByteArray 格式转换结果</returns>
    public static byte[] ToUTF8ByteArray(this string iValue)
    {
        return Encoding.UTF8.GetBytes(iValue);
    }

    /// <summary>
    /// 取得 ByteArray 的 MD5 校验码 (32 Bytes)
    /// </summary>
    /// <param name="iValueAy">目标 Box</param>
    /// <returns>输出 MD5 校验码</returns>
    public static string ToMD5(this byte[] iValueAy)
    {
        MD5CryptoServiceProvider tObj_MD5 = new MD5CryptoServiceProvider();
        Byte[] tAy_Result = tObj_MD5.ComputeHash(iValueAy);
        String tRet_MD5CheckStr = String.Empty;
        for (int i = 0; i < tAy_Result.Length; i++)
        {
            // Each byte becomes two uppercase hex digits, so 16 bytes give 32 characters; 0x0A
            // becomes "0A".
            tRet_MD5CheckStr += Convert.ToString(tAy_Result[i], 16).ToUpper().PadLeft(2, '0');
        }
        return tRet_MD5CheckStr.PadLeft(32, '0');
    }

    /// <summary>
    /// 依据 Box 內容建立字串 (采用 Default Encoding)
    /// </summary>
    /// <param name="boolFlag">暂时忽略此参数</param>
    /// <returns>传回字串</returns>
    public static string ToString(this byte[] iValueAy, bool boolFlag)
    {
        // The bool only selects this overload apart from object.ToString.
        return Encoding.Default.GetString(iValueAy);
    }

    /// <summary>
    /// 取得字串内容的 MD5 校验码 (32 Bytes)
    /// </summary>
    /// <param name="iValue">目标字串</param>
    /// <returns>输出 MD5 校验码</returns>
    public static string ToMD5(this string iValue)
    {
        UTF8Encoding tObj_Encoding = new UTF8Encoding();
        Byte[] originalBytes = tObj_Encoding.GetBytes(iValue);
        return ToMD5(originalBytes);
    }

    /// <summary>
    /// 立即将目标字串转换成 Integer 型别
    /// </summary>
    /// <param name="iValue">目标字串</param>
    /// <returns>输出转换结果</returns>
    public static int ToInt(this string iValue)
    {
        try
        {
            // Any conversion failure, such as "abc" or overflow, returns 0, so 0 cannot be told
            // apart from a real zero. Null also gives 0.
            return Convert.ToInt32(iValue);
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// 加密规则 Xor 相反
    /// </summary>
    /// <param name="iValueAy">byte数组</param>
    /// <param name="xorCode">异或码</param>
    public static void XorBytes(this byte[] iValueAy, byte xorCode)
    {
        // Applying the same xorCode twice restores the original bytes. The array is changed in
        // place.
        for (int i = 0; i < iValueAy.Length; i++)
        {
            iValueAy[i] = (byte)(iValueAy[i] ^ xorCode);
        }
    }

    /// <summary>
    /// 快速取得字串前 8 个字母
    /// </summary>
    /// <param name="iValue">目标字串</param>
    /// <returns>输出操作结果</returns>
    public static string Get8Char(this string iValue)
    {
        // Throws if the string is shorter than 8 characters.
        return iValue.Substring(0, 8);
    }

    /// <summary>
    /// 从字符串最后Get特定长度的字符，以供使用。当字符串不够长度的返回自己。
    /// </summary>
    /// <param name="iValue">目标字串</param>
    /// <param name="length">目标长度</param>
    /// <returns></returns>
    public static string GetLengthCharFromEnd(this string iValue, int length)
    {
        if (iValue.Length >= length)
        {
            return iValue.Substring(iValue.Length - length, length);
        }
        return iValue.Substring(0, iValue.Length);
    }

    /// <summary>
    /// 检查路径是否存在，否则建立路径
    /// </summary>
    /// <param name="pathStr">目标路径</param>
    public static void CheckDirectory(this string pathStr)
    {
        if (!Directory.Exists(pathStr))
        {
            Directory.CreateDirectory(pathStr);
        }
    }

    /// <summary>
    /// 检查档案或目录是否存在
    /// </summary>
    /// <param name="pathStr">目录或档案完整路径</param>
    public static bool ChkPathIsExist(this string pathStr)
    {
        // A path is judged a file only by having an extension, so a folder named "a.b" is checked
        // as a file.
        if (Path.HasExtension(pathStr))
        {   //档案
            return File.Exists(pathStr);
        }
        else
        {
            return Directory.Exists(pathStr);
        }
    }

}
