/*
 * Checks for internet access through Xamarin.Essentials and downloads the text at
 * server_url/folder/filename, creating and disposing a new HttpClient for each call.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace miraVan.Services
{
    // Reads text documents from the company's web server.
    public static class HttpService
    {
        public static bool IsConnected() => Connectivity.NetworkAccess == NetworkAccess.Internet;

        public static async Task<string> GetAsync(string folder, string filename)
        {
            using (var client = new HttpClient())
            {
                return await client.GetStringAsync($"{CompanyInfoClass.server_url}/{folder}/{filename}");
            }
        }
    }
}
