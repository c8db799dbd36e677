/*
 * Music-specific fields are read from db:attribute elements after the shared subject fields.
 * Multi-valued attributes such as singer, country and language go into lists, the rest go into
 * single properties, and the disk count is parsed as an integer.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Windows;

namespace DouBanSearch
{
    public class Music : Subject
    {
        /// <summary>
        /// Filled from the "imdb" attribute; null when the entry has none.
        /// </summary>
        public string Imdb { get; set; }
        public List<string> Singers { get; set; }
        public string Year { get; set; }
        public string PubDate { get; set; }
        public List<string> Countrys { get; set; }
        public List<string> Languages { get; set; }
        public string Site { get; set; }
        public string Publisher { get; set; }
        public int Disks { get; set; }
        public string Ean { get; set; }
        public string Tracks { get; set; }
        public string Version { get; set; }
        public string Media { get; set; }
        public override void LoadSubjectFromXml(XElement entry)
        {
            // The base call comes first because it creates the empty Authors list that the
            // "author" case fills.
            base.LoadSubjectFromXml(entry);
            XNamespace db = "http://www.douban.com/xmlns/";
            

            // These lists are rebuilt on each parse, so a reload does not append to old values.
            this.Languages = new List<string>();
            this.Singers = new List<string>();
            this.Countrys = new List<string>();

            foreach (XElement attrElem in entry.Elements(db + "attribute"))
            {
                // Unlisted attribute names are ignored; a repeated single-value name keeps the
                // last value read.
                string name = attrElem.Attribute("name").Value;
                switch (name)
                {
                    case "author":
                        this.Authors.Add(attrElem.Value);
                        break;
                    case "year":
                        this.Year = attrElem.Value;
                        break;
                    case "pubdate":
                        this.PubDate = attrElem.Value;
                        break;
                    case "imdb":
                        this.Imdb = attrElem.Value;
                        break;
                    case "singer":
                        this.Singers.Add(attrElem.Value);
                        break;
                    case "country":
                        this.Countrys.Add(attrElem.Value);
                        break;
                    case "language":
                        this.Languages.Add(attrElem.Value);
                        break;
                    case "site":
                        this.Site = attrElem.Value;
                        break;
                    case "publisher":
                        this.Publisher = attrElem.Value;
                        break;
                    case "disks":
                        // int.Parse throws a FormatException unless the value is a whole number,
                        // so "2" gives 2. Without a "disks" attribute, Disks stays at 0 on a new
                        // object.
                        this.Disks = int.Parse(attrElem.Value);
                        break;
                    case "ean":
                        this.Ean = attrElem.Value;
                        break;
                    case "tracks":
                        this.Tracks = attrElem.Value;
                        break;
                    case "version":
                        this.Version = attrElem.Value;
                        break;
                    case "media":
                        this.Media = attrElem.Value;
                        break;
                    default:
                        break;
                }
            }
        }
    }
    
}
