/*
 * Handles movie search results: RestUri supplies the movie subjects endpoint, and LoadListFromXml
 * turns each Atom entry of the returned feed into a Movie in SubjectList.
 */
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using System.Windows;

namespace DouBanSearch
{
    public class Movies:Subjects
    {

        protected override string RestUri
        {
            get
            {
                return "http://api.douban.com/movie/subjects";
            }
        }
        protected override void LoadListFromXml(string xmlMovieList)
        {
            // The list is emptied before parsing, so it holds only this feed's entries.
            this.SubjectList.Clear();

            XNamespace atom = "http://www.w3.org/2005/Atom";

            XElement xml = XElement.Parse(xmlMovieList);
            foreach (XElement entry in xml.Elements(atom + "entry"))
            {
                Movie movie = new Movie();
                movie.LoadSubjectFromXml(entry);
                this.SubjectList.Add(movie);
            }
        }
    }
}
