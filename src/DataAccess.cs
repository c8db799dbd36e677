using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace DouBanSearch
{
    /// <summary>
    /// Downloads API responses and keeps them in isolated storage, one file per uri.
    /// </summary>
    public class DataAccess
    {
        public delegate void LoadDataCompleted(string result);
        public event LoadDataCompleted OnLoadDataCompleted;

        /// <summary>
        /// Raises OnLoadDataCompleted when the download completes, after caching the text if isCache
        /// is set. A failed download raises nothing and shows its error.
        /// </summary>
        public void GetDataFromNet(string uri, bool isCache)
        {
            WebClient webClient = new WebClient();
            webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(webClient_DownloadStringCompleted);
            // The user state is the uri to cache the text under, or null when it is not cached.
            webClient.DownloadStringAsync(new Uri(uri), isCache ? uri : null);
        }

        /// <summary>
        /// Answers from the cache at once when it holds the uri, else from the network.
        /// </summary>
        public void GetDataFromCache(string uri)
        {
            string result = null;
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                string fileName = GetCacheFileName(uri);
                if (storage.FileExists(fileName))
                {
                    using (StreamReader reader = new StreamReader(storage.OpenFile(fileName, FileMode.Open)))
                    {
                        result = reader.ReadToEnd();
                    }
                }
            }
            if (result != null)
            {
                OnLoadDataCompleted(result);
            }
            else
            {
                GetDataFromNet(uri, true);
            }
        }

        private void webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            string cacheUri = e.UserState as string;
            if (cacheUri != null)
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                using (StreamWriter writer = new StreamWriter(storage.CreateFile(GetCacheFileName(cacheUri))))
                {
                    writer.Write(e.Result);
                }
            }
            OnLoadDataCompleted(e.Result);
        }

        /// <summary>
        /// The same name for the same uri in every run.
        /// </summary>
        private static string GetCacheFileName(string uri)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(uri))).Replace("-", "") + ".xml";
            }
        }
    }
}
