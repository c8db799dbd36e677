/*
 * Parses an Atom feed of book search results into Book objects, and gives the base Subjects class
 * the address it queries through RestUri.
 */
using System.Xml.Linq;


namespace DouBanSearch
{
    public class Books:Subjects
    {
        protected override string RestUri
        {
            get { return "http://api.douban.com/book/subjects"; }
        }

        protected override void LoadListFromXml(string xmlBookList)
        {
            
            // The list is cleared first, so each parse replaces the previous results instead of
            // appending to them.
            SubjectList.Clear();
            XNamespace ns = "http://www.w3.org/2005/Atom";
            XElement feed = XElement.Parse(xmlBookList);
            foreach (XElement entry in feed.Elements(ns+"entry"))
            {
                Book b = new Book();
                b.LoadSubjectFromXml(entry);
                SubjectList.Add(b);
            }
            
            
        }
    }
   
}
