/*
 * Book-specific fields are read from a subject's db:attribute elements after the shared subject
 * fields are loaded. LoadSubjectFromXml extends the base parser: authors and translators go into
 * lists, and the other recognized attributes are stored as strings.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Windows;

namespace DouBanSearch
{
    public class Book : Subject
    {
        
        public string Isbn10 { get; set; }
        public string Isbn13 { get; set; }
        public string Issn { get; set; }
        public string Pages { get; set; }
        /// <summary>
        /// Filled only by LoadSubjectFromXml; null until the first parse.
        /// </summary>
        public List<string> Translators { get; set; }
        public string Price { get; set; }
        public string Publisher { get; set; }
        public string PubDate { get; set; }
        public string Binding{ get; set; }
        public string AuthorIntro { get; set; }
        public string Subtitle { get; set; }
        public string Aka { get; set; }

        /// <summary>
        /// The base call must come first because it reads the common fields and creates the fresh,
        /// empty Authors list that the "author" case adds to; calling it later would wipe those
        /// authors.
        /// </summary>
        public override void LoadSubjectFromXml(XElement entry)
        {
            base.LoadSubjectFromXml(entry);
            XNamespace db = "http://www.douban.com/xmlns/";

            // Translators is rebuilt on each parse, so reloading the same book does not duplicate
            // entries.
            this.Translators = new List<string>();

            foreach (XElement attrElem in entry.Elements(db + "attribute"))
            {
                // Each db:attribute needs a name attribute. Names not listed below are ignored,
                // and for single-value fields a repeated name keeps the last value read.
                string name = attrElem.Attribute("name").Value;
                switch (name)
                {
                    case "author":
                        this.Authors.Add(attrElem.Value);
                        break;
                    case "translator":
                        this.Translators.Add(attrElem.Value);
                        break;
                    case "author-intro":
                        this.AuthorIntro = attrElem.Value;
                        break;
                    case "isbn10":
                        this.Isbn10 = attrElem.Value;
                        break;
                    case "isbn13":
                        this.Isbn13 = attrElem.Value;
                        break;
                    case "issn":
                        this.Issn = attrElem.Value;
                        break;
                    // The price is stored wrapped in brackets, so "25.00" becomes "[25.00]".
                    case "price":
                        this.Price ="["+attrElem.Value+"]";
                        break;
                    case "publisher":
                        this.Publisher = attrElem.Value;
                        break;
                    case "pubdate":
                        this.PubDate = attrElem.Value;
                        break;
                    case "pages":
                        this.Pages = attrElem.Value;
                        break;
                    case "binding":
                        this.Binding = attrElem.Value;
                        break;
                    case "aka":
                        this.Aka = attrElem.Value;
                        break;
                    case "subtitle":
                        this.Subtitle = attrElem.Value;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
