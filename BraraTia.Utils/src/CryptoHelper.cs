/*
 * Encrypts and decrypts strings and files with DES in the framework's default mode and padding,
 * and hashes strings to an uppercase hex MD5 digest. Each DES method builds its key from the first
 * eight characters of the passed key and uses the same fixed eight-byte IV, so output from
 * DesEncrypt or DesEncryptFile is read back by DesDecrypt or DesDecryptFile given a key with the
 * same first eight characters. String results travel as Base64, and any failure there becomes an
 * empty string. The file methods return false for a short key or a missing input file.
 */
#region 引用
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
#endregion
namespace BraraTia.Utils
{
    /// <summary>
    /// The private constructor keeps the class from being instantiated; every member is static.
    /// </summary>
    public class CryptoHelper
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        private CryptoHelper() { }
        #endregion

        #region 通过 Des 算法加密字符串
        /// <summary>
        /// 通过 Des 算法加密字符串 
        /// </summary>
        /// <param name="srcText">被加密的字符串</param>
        /// <param name="encryptKey">
        /// 加密过程中使用的 8 位密匙
        /// 如果长度小于 8 位则函数返回空字符""
        /// </param>
        /// <returns>加密的结果</returns>
        public static string DesEncrypt(string srcText, string encryptKey)
        {

            #region 判断长度
            // The check counts characters, not bytes; a null key throws here, before the try
            // block, instead of returning an empty string.
            if (encryptKey.Length < 8)
            {
                return "";
            }
            #endregion

            byte[] rgbKey = null;
            // Fixed IV repeated in all four DES methods; encryption and decryption must use
            // identical bytes, so changing it in one method but not in its counterpart breaks
            // round trips.
            var rgbIV = new byte[]{0x12, 0x34, 0x56, 0x78, 
                                  0x90, 0xab, 0xcd, 0xef};

            string encryptText;
            try
            {
                // Only the first eight characters matter, so "abcdefgh" and "abcdefgh123" give the
                // same key; if those characters include non-ASCII, UTF-8 yields more than 8 bytes,
                // CreateEncryptor throws, and the catch returns an empty string.
                rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
                var dSProvider = new DESCryptoServiceProvider();
                byte[] inputByteArray = Encoding.UTF8.GetBytes(srcText);
                var mStream = new MemoryStream();
                var cStream = new CryptoStream(mStream,
                    dSProvider.CreateEncryptor(rgbKey, rgbIV),
                    CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the last padded block; with the default padding the
                // output is whole 8-byte blocks, so 3 input bytes give 8 bytes (12 Base64
                // characters) and 8 input bytes give 16 (24 characters).
                cStream.FlushFinalBlock();
                encryptText = Convert.ToBase64String(mStream.ToArray());
            }
            catch
            {
                // Even empty input yields one padded block, so a successful result is never empty
                // and "" signals failure, including a null srcText.
                encryptText = "";
            }
            return encryptText;
        }
        #endregion

        #region 通过 Des 算法解密字符串
        /// <summary>
        /// 通过 Des 算法解密字符串
        /// </summary>
        /// <param name="encryptText">被解密的字符串</param>
        /// <param name="decryptKey">
        /// 解密过程中使用的 8 位密匙
        /// 如果长度小于 8 位则函数返回空字符""
        /// </param>
        /// <returns>解密的结果</returns>
        public static string DesDecrypt(string encryptText, string decryptKey)
        {

            #region 判断长度
            // Same eight-character rule as DesEncrypt; a null key throws here, outside the try.
            if (decryptKey.Length < 8)
            {
                return "";
            }
            #endregion

            byte[] rgbKey = null;
            var rgbIV = new byte[]{0x12, 0x34, 0x56, 0x78, 
                                  0x90, 0xab, 0xcd, 0xef};
            var inputByteArray = new byte[encryptText.Length];
            string decryptText;
            try
            {
                rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
                var dSProvider = new DESCryptoServiceProvider();
                // Text that is not valid Base64 throws here and ends in the catch.
                inputByteArray = Convert.FromBase64String(encryptText);
                var mStream = new MemoryStream();
                var cStream = new CryptoStream(mStream,
                    dSProvider.CreateDecryptor(rgbKey, rgbIV),
                    CryptoStreamMode.Write);

                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock checks and strips the padding; a wrong key or altered ciphertext
                // usually fails that check and yields an empty result, though it can also pass and
                // return garbled text.
                cStream.FlushFinalBlock();
                Encoding encoding = new UTF8Encoding();
                // Decoded as UTF-8 to mirror the encoding DesEncrypt applied to the source text.
                decryptText = encoding.GetString(mStream.ToArray());
            }
            catch
            {
                decryptText = "";
            }
            return decryptText;
        }
        #endregion

        #region 通过 DES 算法加密文件
        /// <summary>
        /// 通过 DES 算法加密文件
        /// </summary>
        /// <param name="inputFilePath">被加密的文件路径</param>
        /// <param name="outFilePath">加密结果的输出文件路径</param>
        /// <param name="encryptKey">
        /// 加密过程中使用的 8 位密匙
        /// 如果长度小于 8 位则函数返回 false
        /// </param>
        /// <returns></returns>
        public static bool DesEncryptFile(string inputFilePath, string outFilePath, string encryptKey)
        {
            var rgbIV = new byte[]{0x12, 0x34, 0x56, 0x78, 
                                  0x90, 0xab, 0xcd, 0xef};
            byte[] rgbKey = null;

            #region 判断密匙
            // Both checks run before outFilePath is opened, so a short key or missing input
            // neither creates nor empties the output file.
            if (encryptKey.Length < 8)
            {
                return false;
            }
            #endregion

            #region 判断文件
            if (!File.Exists(inputFilePath))
            {
                return false;
            }
            #endregion

            // Key derivation matches DesEncrypt; from here on nothing catches exceptions, so an
            // I/O error or a key that encodes to more than 8 bytes throws to the caller instead of
            // returning false.
            rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            var fin = new FileStream(inputFilePath, FileMode.Open, FileAccess.Read);
            // OpenOrCreate keeps an existing file's bytes, which is why the length is reset next;
            // otherwise a shorter result would leave old bytes after it.
            var fout = new FileStream(outFilePath, FileMode.OpenOrCreate, FileAccess.Write);
            //加密算法会导致文件的扩大，这里设置文件大小为0，把目标文件的内容清空
            fout.SetLength(0);

            var bin = new byte[100];

            long rdSum = 0;
            long totalSum = fin.Length;
            int count;
            var dSProvider = new DESCryptoServiceProvider();
            var encStream = new CryptoStream(fout, dSProvider.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            // Reads in 100-byte chunks until fin.Length bytes are consumed; a 250-byte file is
            // read as 100, 100 and 50, and closing the CryptoStream pads the output to 256 bytes.
            while (rdSum < totalSum)
            {
                count = fin.Read(bin, 0, 100);
                encStream.Write(bin, 0, count);
                rdSum += count;
            }
            // Closing the CryptoStream first writes the final padded block into fout; closing fout
            // before it would lose that block.
            encStream.Close();
            fout.Close();
            fin.Close();
            return true;
        }
        #endregion

        #region 通过 DES 算法解密文件
        /// <summary>
        /// 通过 DES 算法解密文件
        /// </summary>
        /// <param name="inputFilePath">被解密的文件路径</param>
        /// <param name="outFilePath">解密结果的输出文件路径</param>
        /// <param name="decryptKey">
        /// 加密过程中使用的 8 位密匙
        /// 如果长度小于 8 位则函数返回 false
        /// </param>
        /// <returns></returns>
        public static bool DesDecryptFile(string inputFilePath, string outFilePath, string decryptKey)
        {

            var rgbIV = new byte[]{0x12, 0x34, 0x56, 0x78, 
                                  0x90, 0xab, 0xcd, 0xef};
            byte[] rgbKey = null;

            #region 判断 decryptKey
            if (decryptKey.Length < 8)
            {
                return false;
            }
            #endregion

            #region 判断文件
            if (!File.Exists(inputFilePath))
            {
                return false;
            }
            #endregion

            // Same key derivation as DesEncryptFile; the input must have been encrypted with a key
            // sharing these eight characters.
            rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
            var fin = new FileStream(inputFilePath, FileMode.Open, FileAccess.Read);
            var fout = new FileStream(outFilePath, FileMode.OpenOrCreate, FileAccess.Write);
            //解密算法有可能导致文件的扩大，这里设置文件大小为0，把目标文件的内容清空
            fout.SetLength(0);

            var bin = new byte[100];
            long rdSum = 0;              //已经读出的数据
            long totalSum = fin.Length;  //源文件中所有数据的大小
            int count;
            var dSProvider = new DESCryptoServiceProvider();
            var encStream = new CryptoStream(fout, dSProvider.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            // Same chunk loop; for the 256-byte file above, closing the stream below strips the
            // padding and leaves the original 250 bytes.
            while (rdSum < totalSum)
            {
                count = fin.Read(bin, 0, 100);
                encStream.Write(bin, 0, count);
                rdSum += count;
            }
            // Close validates and removes padding; a wrong key or input whose length is not a
            // multiple of 8 can throw here, after fout already holds partial output.
            encStream.Close();
            fout.Close();
            fin.Close();
            return true;
        }
        #endregion

        #region 通过 MD5 算法哈希化字符串
        /// <summary>
        /// 计算指定字符串的哈希值
        /// </summary>
        /// <param name="srcText">要哈希化的字符串</param>
        /// <returns>哈希化的结果</returns>
        public static string MD5(string srcText)
        {
            // Delegates with UTF-8; hashing the same text under another encoding gives a different
            // digest whenever it contains non-ASCII characters.
            return MD5(Encoding.UTF8, srcText);
        }
        /// <summary>
        /// 计算指定字符串的哈希值
        /// </summary>
        /// <param name="ByteEncode">字符串的 Byte 编码</param>
        /// <param name="srcText">要哈希化的字符串</param>
        /// <returns>哈希化的结果</returns>
        public static string MD5(Encoding ByteEncode, string srcText)
        {
            // A null srcText or ByteEncode throws; nothing here catches it.
            byte[] byteArry = ByteEncode.GetBytes(srcText);
            var md5Provider = new MD5CryptoServiceProvider();
            byte[] md5Array = md5Provider.ComputeHash(byteArry);
            // BitConverter renders the 16 hash bytes as dash-separated hex pairs; removing the
            // dashes and uppercasing gives a 32-character string.
            var strResult = BitConverter.ToString(md5Array);
            strResult = strResult.Replace("-", "");
            strResult = strResult.ToUpper();
            return strResult;
        }
        #endregion
    }
}
