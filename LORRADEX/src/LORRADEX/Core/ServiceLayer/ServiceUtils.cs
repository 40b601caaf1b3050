/*
 * Helpers for request signing. ComputeHash makes the HMAC-SHA256 signature placed in the
 * Authentication header, and BuildParameterMessage turns key/value pairs into a sorted query-style
 * string.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace LORRADEX.Core.ServiceLayer
{
    public class ServiceUtils
    {
        /// <summary>
        /// The key is the UTF-8 bytes of hashedPassword upper-cased, and the result is the Base64
        /// of the 32-byte digest (44 characters). On any exception, such as null input, it returns
        /// an empty string.
        /// </summary>
        public static string ComputeHash(string hashedPassword, string message)
        {
            string res = "";
            try
            {
                UTF8Encoding encoding = new UTF8Encoding();
                using (HMACSHA256 hmac = new HMACSHA256(encoding.GetBytes(hashedPassword.ToUpper())))
                {
                    res = Convert.ToBase64String(hmac.ComputeHash(encoding.GetBytes(message)));
                }
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }
            return res;
        }

        /// <summary>
        ///  parametri devono essere in ordine alfabetico
        /// </summary>
        public static string BuildParameterMessage(List<KeyValuePair<string, string>> ParamList)
        {
            // Sorted with the default string comparer, so [(b,2),(a,1)] yields a=1&b=2. Keys and
            // values are inserted as given, without encoding.
            List<KeyValuePair<string, string>> pars = ParamList.OrderBy(pair => pair.Key).ToList();
            if (!pars.Any())
                return string.Empty;

            var pairs = pars.Select(pair => string.Format("{0}={1}", pair.Key, pair.Value));
            return string.Join("&", pairs);
        }
    }
}
