/*
 * Downloads and parses the reviews of one subject. The constructor hooks the data-access
 * completion event, LoadReviews builds the request URI from the subject ID and the configured
 * limit, and the callback parses the Atom feed into Review objects. ReviewList keeps one
 * collection instance throughout, so UI bindings to it see each new result.
 */
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Linq;
using System;

namespace DouBanSearch
{
    public class Reviews
    {
        /// <summary>
        /// Bound by the UI, so it is refilled in place rather than replaced.
        /// </summary>
        public ObservableCollection<Review> ReviewList = new ObservableCollection<Review>();
        DataAccess dataAccess = new DataAccess();
        public string SubjectID { get; set; }

        public Reviews(string subjectID)
        {
            dataAccess.OnLoadDataCompleted += new DataAccess.LoadDataCompleted(OnLoadDataComplete);

            this.SubjectID = subjectID;
        }
        public void LoadReviews()
        {
            // With a limit of 10, the URI is the subject ID followed by
            // "/reviews?orderby=time&max-results=10". Reviews are requested through
            // GetDataFromNet, never from the cache.
            string uri = string.Format("{0}/reviews?orderby=time&max-results={1}", SubjectID, App.AppConfig.MaxReviewsCount);
            dataAccess.GetDataFromNet(uri, false);
        }

        private void OnLoadDataComplete(string result)
        {
            LoadListFromXml(result);
        }

        protected void LoadListFromXml(string xmlList)
        {
            XNamespace atom = "http://www.w3.org/2005/Atom";
            XNamespace db = "http://www.douban.com/xmlns/";
            XNamespace gd = "http://schemas.google.com/g/2005";

            // Entries are parsed into a separate list first, so a parse error leaves ReviewList
            // unchanged.
            ObservableCollection<Review> tempReviewList = new ObservableCollection<Review>();
            XElement xml = XElement.Parse(xmlList);

            var entries = xml.Elements(atom + "entry");
            foreach (XElement entry in entries)
            {
                Review review = new Review();

                review.ID = entry.Element(atom + "id").Value;
                review.Title = entry.Element(atom + "title").Value;
                review.Summary = entry.Element(atom + "summary").Value;
                review.PublishedTime = Convert.ToDateTime(entry.Element(atom + "published").Value);
                review.UpdatedTime= Convert.ToDateTime(entry.Element(atom+"updated").Value);

                var links = entry.Elements(atom + "link");
                // Links are taken by position, so each entry needs at least three atom:link
                // elements: API, then web page, then image.
                review.ApiUri = links.ElementAt(0).Attribute("href").Value;
                review.PageUri = links.ElementAt(1).Attribute("href").Value;
                review.ImageUri = links.ElementAt(2).Attribute("href").Value;

                var authorLinks = entry.Element(atom + "author").Elements(atom + "link");

                // Author links are matched by their rel value; other rel values are skipped.
                foreach (XElement link in authorLinks)
                {
                    string href = link.Attribute("href").Value;
                    switch (link.Attribute("rel").Value)
                    {
                        case "self":
                            review.AuthorApiUri = href;
                            break;
                        case "alternate":
                            review.AuthorPageUri = href;
                            break;
                        case "icon":
                            review.AuthorHeadUri = href;
                            break;
                        default:
                            break;
                    }
                }
                review.AuthorName = entry.Element(atom + "author").Element(atom + "name").Value;
                tempReviewList.Add(review);
            }

            // Clearing and then adding to the same collection raises change notifications that
            // bound views follow.
            ReviewList.Clear();
            foreach(Review r in tempReviewList)
            {
                ReviewList.Add(r);
            }

        }
    }
}
