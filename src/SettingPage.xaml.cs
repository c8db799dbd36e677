/*
 * Lets the user edit App.AppConfig through bound sliders, then save it, roll it back, restore the
 * defaults, or delete the isolated store.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Windows;

namespace DouBanSearch
{
    public partial class SettingPage : PhoneApplicationPage
    {
        /// <summary>
        /// Snapshot of the limits taken on load, used by Cancel.
        /// </summary>
        private int maxSearchResultsCount;
        private int maxReviewsCount;

        public SettingPage()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The sliders bind TwoWay to this shared instance, so moving them changes
            // App.AppConfig at once. Save only writes it to isolated storage; Cancel puts back the
            // values read here.
            this.maxSearchResultsCount = App.AppConfig.MaxSearchResultsCount;
            this.maxReviewsCount = App.AppConfig.MaxReviewsCount;
            this.LayoutRoot.DataContext = App.AppConfig;
        }

        private void barButtonSave_Click(object sender, EventArgs e)
        {
            // Stores the instance that the bindings have already changed, then goes back.
            App.AppConfig.Save();
            this.NavigationService.GoBack();
        }

        private void barButtonCancel_Click(object sender, EventArgs e)
        {
            // Writing the snapshot back undoes slider changes made since the page loaded; nothing
            // is written to storage.
            App.AppConfig.MaxSearchResultsCount = this.maxSearchResultsCount;
            App.AppConfig.MaxReviewsCount = this.maxReviewsCount;
            this.NavigationService.GoBack();
        }

        private void barMenuClearCache_Click(object sender, EventArgs e)
        {
            // Remove deletes the whole per-application isolated store.
            IsolatedStorageFile.GetUserStoreForApplication().Remove();
        }

        private void barMenuLoadDefault_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("恢复默认设置会丢失你的自定义配置,但不会删除你的缓存数据。确认请按OK!", "你确认要恢复默认设置吗？", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // ClearAppConfig removes the stored key, so GetAppConfig then builds a new
                // instance with the defaults 30 and 10. App.AppConfig is replaced with that
                // instance, not edited.
                App.AppConfig.ClearAppConfig();
                App.AppConfig = Config.GetAppConfig();

                this.NavigationService.GoBack();
            }
        }
    }
}
