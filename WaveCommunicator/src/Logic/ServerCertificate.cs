using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Wave_API_Communicator.Logic
{
    public static class ServerCertificate
    {
        /// <summary>
        /// Wave servers present self-signed certificates, issued to the server rather than to the
        /// address it is reached at, so chain and name errors are accepted; a connection without
        /// any certificate is not.
        /// </summary>
        public static bool Validate(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
        {
            return certificate != null && (sslPolicyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) == 0;
        }
    }
}
