/*
 * Provides static helpers for keyed hashing, for serializing dictionaries to JSON with keys in
 * sorted order, and for building request bytes from that JSON.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace Lanretor.Data {
    public static class CryptoHelper {
        /// <summary>
        /// The secret is MD5-hashed and written as 32 lowercase hex characters. The ASCII bytes of
        /// that text, not the raw digest, key an HMAC-SHA1 over the input's ASCII bytes. The
        /// 20-byte result comes back as 28 base64 characters, or as 40 lowercase hex characters
        /// when base64 is false. Encoding.ASCII turns non-ASCII characters into '?', so inputs that
        /// differ only in such characters give the same output.
        /// </summary>
        public static string Encode(string input, string secret, bool base64 = true) {
            string hashString = MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(secret)).Aggregate(string.Empty,
                (s, e) => s + string.Format("{0:x2}", e), s => s);
            
            // hash input with a key in this case we retrieved previously and the byte encoded secret
            var hashBytes = Encoding.ASCII.GetBytes(hashString);
            var dataBytes = Encoding.ASCII.GetBytes(input);
            
            using (var hmac = new HMACSHA1(hashBytes)) {
                var hashvalue = hmac.ComputeHash(dataBytes);
                
                if (base64) {
                    // finally convert the result to a base64 string
                    return Convert.ToBase64String(hashvalue);
                }
                
                return hashvalue.Aggregate(string.Empty, (s, e) => s + string.Format("{0:x2}", e), s => s);
            }
        }

        /// <summary>
        /// Copying into a SortedDictionary orders entries by key with the default comparer, so
        /// equal dictionaries serialize to the same text whatever their insertion order.
        /// </summary>
        public static string Format<T1, T2>(Dictionary<T1, T2> dictionary) {
            return Format(new SortedDictionary<T1, T2>(dictionary));
        }

        public static string Format<T1, T2>(SortedDictionary<T1, T2> sortedDictionary) {
            var result = MiniJSON.Json.Serialize(sortedDictionary);

            return result;
        }

        public static byte[] CreateRequestData(string code, string data) {
            SortedDictionary<string, string> algo = new SortedDictionary<string, string>();
            algo.Add("code", code);
            algo.Add("data", data);
		
            var json = Format(algo);

            return Encoding.ASCII.GetBytes(json);
        }

        public static void SendRequest(string url, string json) {
            var bytes = Encoding.ASCII.GetBytes(json);

            SendRequest(url, bytes);
        }

        public static void SendRequest(string url, byte[] data) {
            Hashtable headers = new Hashtable();
            headers.Add("Accept", "application/json");
            headers.Add("Content-Type", "application/json");
            headers.Add("Content-Length", data.Length);
        }
    }
}
