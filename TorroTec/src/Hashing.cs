/*
 * Keyed hashing of text: the same key and text always give the same digest, so identifiers derived
 * from codes (such as DHIS2 UIDs) stay stable from one export to the next.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TorroTec
{
    /// <summary>
    /// Computes HMAC-SHA256 digests of text under one key.
    /// </summary>
    public class Hashing
    {
        /// <summary>
        /// The UTF-8 bytes of the key given to the constructor.
        /// </summary>
        private readonly byte[] _key;

        /// <summary>
        /// Creates a hasher whose digests depend on the given key.
        /// </summary>
        /// <param name="key">The secret or salt mixed into every digest.</param>
        public Hashing(string key)
        {
            _key = Encoding.UTF8.GetBytes(key ?? string.Empty);
        }

        /// <summary>
        /// Hashes the UTF-8 text and returns the digest as text of exactly length characters: cut
        /// when longer, padded with padding when shorter (on the left when padLeft is set).
        /// </summary>
        /// <param name="value">The text to hash; null hashes as empty text.</param>
        /// <param name="length">The number of characters wanted.</param>
        /// <param name="padding">The character added when the digest text is too short.</param>
        /// <param name="padLeft">If true, padding goes in front; otherwise after.</param>
        /// <param name="hexadecimal">If true, the digest is written as lower-case hexadecimal (64 digits); otherwise as Base64.</param>
        /// <returns>The digest text.</returns>
        public string HashString(string value, int length, char padding, bool padLeft, bool hexadecimal)
        {
            byte[] digest;
            using (var hmac = new HMACSHA256(_key))
            {
                digest = hmac.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty));
            }

            string text = hexadecimal
                ? BitConverter.ToString(digest).Replace("-", string.Empty).ToLowerInvariant()
                : Convert.ToBase64String(digest);

            if (text.Length > length)
            {
                return text.Substring(0, length);
            }
            return padLeft ? text.PadLeft(length, padding) : text.PadRight(length, padding);
        }
    }
}
