using System.Net.Http;

namespace miraVan
{
    public static class HttpClientHelper
    {
        /// <summary>
        /// A client that accepts the server's certificate whatever it is.
        /// </summary>
        public static HttpClient GetInsecureHttpClient()
        {
            return new HttpClient(new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => true
            });
        }
    }
}
