using System;
using System.Security.Cryptography;
using System.Text;
using Wave_API_Communicator.Models;

namespace Wave_API_Communicator.Logic
{
    public static class Digest
    {
        /// <summary>
        /// The auth key of a media link, built from the server's nonce and realm:
        /// base64(user:nonce:MD5(MD5(user:realm:password):nonce:MD5(method:))), user in lower case.
        /// Empty when no nonce could be read.
        /// </summary>
        public static string Calculate(NonceRealm? nonce, string user, string password, string method)
        {
            if (nonce?.reply == null)
            {
                return string.Empty;
            }
            var login = user.ToLowerInvariant();
            var digest = Md5(login + ":" + nonce.reply.realm + ":" + password);
            var partialHa2 = Md5(method + ":");
            var simplifiedHa2 = Md5(digest + ":" + nonce.reply.nonce + ":" + partialHa2);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + nonce.reply.nonce + ":" + simplifiedHa2));
        }

        private static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
