using System.Collections.ObjectModel;
using Microsoft.Phone.Controls;
using System.Windows;


namespace DouBanSearch
{
    /// <summary>
    /// Base for keyword searches. Subclasses supply RestUri and parse the returned feed into
    /// SubjectList.
    /// </summary>
    public class Subjects
    {
        public ObservableCollection<Subject> SubjectList = new ObservableCollection<Subject>();
        public string Keyword { get; set; }

        protected virtual string RestUri
        {
            get { return ""; }
        }

        protected DataAccess dataAccess = new DataAccess();
        public Subjects()
        {
            dataAccess.OnLoadDataCompleted += new DataAccess.LoadDataCompleted(OnLoadDataCompleted);
        }
        
        public void SearchKeyword(bool isRefresh)
        {
            int maxResults = App.AppConfig.MaxSearchResultsCount;
            // For Musics with keyword "jazz" and limit 30 this gives
            // ".../music/subjects?tag=jazz&max-results=30". The keyword is escaped, so "C++" or
            // "R&B" stays one tag; a null keyword searches the empty tag.
            string uri = string.Format("{0}?tag={1}&max-results={2}", RestUri, System.Uri.EscapeDataString(Keyword ?? ""), maxResults);

            // isRefresh fetches from the network; otherwise the cached copy for the same uri is
            // used.
            if (isRefresh)
            {
                dataAccess.GetDataFromNet(uri, true);
            }
            else
            {
                dataAccess.GetDataFromCache(uri);
            }
        }

        private void OnLoadDataCompleted(string result)
        {
            LoadListFromXml(result);
        }

        protected virtual void LoadListFromXml(string xmlList)
        {

        }

    }
}
