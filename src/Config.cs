/*
 * Keeps the two result limits and persists the whole object under the "AppConfig" key in the
 * application's isolated storage settings; GetAppConfig reads that object back or builds defaults.
 */
using System.IO.IsolatedStorage;

namespace DouBanSearch
{
    public class Config
    {
        public int MaxSearchResultsCount { get; set; }
        public int MaxReviewsCount { get; set; }

        /// <summary>
        /// Protected, so outside code gets instances through GetAppConfig.
        /// </summary>
        protected Config()
        {
        }

        public static Config GetAppConfig()
        {
            Config appConfig;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("AppConfig"))
            {
                appConfig = IsolatedStorageSettings.ApplicationSettings["AppConfig"] as Config;
            }
            else
            {
                // With nothing stored, the defaults are 30 search results and 10 reviews; they are
                // not persisted until Save is called.
                appConfig = new Config();
                appConfig.MaxSearchResultsCount = 30;
                appConfig.MaxReviewsCount = 10;
            }
            return appConfig;
        }

        /// <summary>
        /// Removes only the stored copy; this instance keeps its values.
        /// </summary>
        public void ClearAppConfig()
        {
            IsolatedStorageSettings.ApplicationSettings.Remove("AppConfig");
            IsolatedStorageSettings.ApplicationSettings.Save();
        }

        public void Save()
        {
            IsolatedStorageSettings.ApplicationSettings["AppConfig"] = this;
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }
}
