/*
 * Base type for a searchable item. Create picks Book, Movie or Music from the ID text, and
 * LoadSubject fetches the entry through DataAccess from the cache or the network. The completion
 * handler parses it with the virtual LoadSubjectFromXml, then raises OnLoadSubjectCompleted, and
 * subclasses extend the parser with their own attributes.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Windows;

namespace DouBanSearch
{
    public class Subject
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public List<string> Authors { get; set; }
        public string PageUri { get; set; }
        public string ApiUri { get; set; }
        public string ImageUri { get; set; }
        public Dictionary<string, int> Tags { get; set; }
        public Rate Rating { get; set; }
        public string ShortID { get; set; }
        public SubjectType SubType { get; set; }
        
        public static Subject Create(string subjectID)
        {
            Subject subject = null;
            // The ID must contain "book", "movie" or "music"; the checks run in that order, and
            // the first word found decides the type.
            if (subjectID.Contains("book"))
            {
                subject = new Book();
                subject.SubType = SubjectType.Book;
            }
            else if (subjectID.Contains("movie"))
            {
                subject = new Movie();
                subject.SubType = SubjectType.Movie;
            }
            else if (subjectID.Contains("music"))
            {
                subject = new Music();
                subject.SubType = SubjectType.Music;
            }

            subject.ID = subjectID;
            // The short ID is the text after the last slash, so ".../subject/1234" gives "1234";
            // with no slash, LastIndexOf returns -1 and the whole ID is used.
            subject.ShortID = subjectID.Substring(subjectID.LastIndexOf('/') + 1);

            return subject;
        }
        public delegate void LoadSubjectCompleted();
        /// <summary>
        /// Must be set before LoadSubject, because the completion handler invokes it directly.
        /// </summary>
        public LoadSubjectCompleted OnLoadSubjectCompleted;
        public void LoadSubject(bool isRefresh)
        {
            // Each call creates a new DataAccess. A refresh goes to the network; otherwise the
            // cache is read.
            DataAccess dataAccess = new DataAccess();
            dataAccess.OnLoadDataCompleted += new DataAccess.LoadDataCompleted(OnLoadDataCompleted);
            if (isRefresh)
            {
                dataAccess.GetDataFromNet(this.ID, true);
            }
            else
            {
                dataAccess.GetDataFromCache(this.ID);
            }

        }

        private void OnLoadDataCompleted(string result)
        {
            // The response is parsed as a single Atom entry and passed to the virtual parser, so
            // the subtype's fields are filled too.
            XElement xml = XElement.Parse(result);
            LoadSubjectFromXml(xml);

            OnLoadSubjectCompleted();
        }

        public virtual void LoadSubjectFromXml(XElement entry)
        {
            XNamespace atom = "http://www.w3.org/2005/Atom";
            XNamespace db = "http://www.douban.com/xmlns/";
            XNamespace gd = "http://schemas.google.com/g/2005";

            this.ID = entry.Element(atom + "id").Value;
            this.Title = entry.Element(atom + "title").Value;

            // Summary is optional; when it is absent, the previous value stays.
            if (entry.Element(atom + "summary") != null)
            {
                this.Summary = entry.Element(atom + "summary").Value;
            }

            var links = entry.Elements(atom + "link");
            // Links are taken by position: API, then web page, then image, so at least three are
            // needed.
            this.ApiUri = links.ElementAt(0).Attribute("href").Value;
            this.PageUri = links.ElementAt(1).Attribute("href").Value;
            this.ImageUri = links.ElementAt(2).Attribute("href").Value;

            // The gd:rating element and its max, min, numRaters and average attributes must be
            // present.
            XElement ratingEntry = entry.Element(gd + "rating");
            Rate rating = new Rate();
            rating.Max = Convert.ToInt32(ratingEntry.Attribute("max").Value);
            rating.Min = Convert.ToInt32(ratingEntry.Attribute("min").Value);
            rating.NumRates = Convert.ToInt32(ratingEntry.Attribute("numRaters").Value);
            rating.Average = Convert.ToDouble(ratingEntry.Attribute("average").Value);
            this.Rating = rating;

            // Authors starts empty here and is filled only by subclass parsers.
            this.Authors = new List<string>();
            this.Tags = new Dictionary<string, int>();
            foreach (XElement tag in entry.Elements(db + "tag"))
            {
                string name = tag.Attribute("name").Value;
                int count = Convert.ToInt32(tag.Attribute("count").Value);
                // A repeated tag name keeps the last count.
                this.Tags[name] = count;
            }
        }
    }
}
