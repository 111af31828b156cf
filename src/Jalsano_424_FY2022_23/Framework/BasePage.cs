using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.UI;

namespace Jalsano
{
    /// <summary>
    /// The base of the program's pages.
    /// </summary>
    public class BasePage : Page
    {
        /// <summary>
        /// The text of a query string value that the program's links encrypt: AES with the key of appSettings
        /// "QueryStringKey" (Base64), the IV before the cipher text, URL token encoded.
        /// Null when the value is missing or doesn't decrypt.
        /// </summary>
        protected string Decrypt_Query_String_Master(string value)
        {
            try
            {
                // A malformed token gives null or a FormatException, and both end as null.
                byte[] data = String.IsNullOrEmpty(value) ? null : HttpServerUtility.UrlTokenDecode(value);
                // Under 32 bytes there is no room for the 16-byte IV plus one 16-byte AES block.
                if (data == null || data.Length < 32)
                    return null;
                byte[] iv = new byte[16];
                Array.Copy(data, iv, iv.Length);
                // Aes.Create defaults to CBC with PKCS7 padding, as AckPage.Encrypt uses. A wrong
                // key or altered text mostly fails the padding check.
                using (Aes aes = Aes.Create())
                using (ICryptoTransform decryptor = aes.CreateDecryptor(Convert.FromBase64String(ConfigurationManager.AppSettings["QueryStringKey"]), iv))
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
            {
                // Only format and cryptographic failures give null. Others, such as a missing key
                // setting, reach the caller.
                return null;
            }
        }

        /// <summary>
        /// Shows a JavaScript alert; the message may hold JavaScript escapes such as \n.
        /// </summary>
        protected void ShowAlertMessage(string message)
        {
            // The key is fixed, and ScriptManager ignores a second registration under the same
            // type and key, so only the first alert of a request is shown.
            ScriptManager.RegisterStartupScript(this, GetType(), "alert", "alert('" + message + "');", true);
        }
    }
}
