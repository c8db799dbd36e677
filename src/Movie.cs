/*
 * Fills a Movie from one Atom entry. The base class loads the common fields first. Then each
 * db:attribute element is routed by its name attribute into a movie-specific property or list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace DouBanSearch
{
    public class Movie : Subject
   {
      /// <summary>
      /// 相关用户正在看/想看/看过的地址
      /// </summary>
        public string CollectionUri { get; set; }

      /// <summary>
      /// 电影imdb ID
      /// </summary>
      public string Imdb { get; set; }
      /// <summary>
      /// 导演
      /// </summary>
      public string Director { get; set; }
      /// <summary>
      /// 编剧
      /// </summary>
      public List<string> Writers { get; set; }
      /// <summary>
      /// 演员
      /// </summary>
      public List<string> Casts { get; set; }
      /// <summary>
      /// 年代
      /// </summary>
      public string Year { get; set; }
      /// <summary>
      /// 国家
      /// </summary>
      public List<string> Countrys { get; set; }
      /// <summary>
      /// 语言种类
      /// </summary>
      public List<string> Languages { get; set; }
      /// <summary>
      /// 上映日期
      /// </summary>
      public string PubDate { get; set; }
      /// <summary>
      /// 电影官方网站
      /// </summary>
      public string Site { get; set; }
      /// <summary>
      /// 发行商
      /// </summary>
      public string Publisher { get; set; }

        public override void LoadSubjectFromXml(XElement entry)
        {
            base.LoadSubjectFromXml(entry);
            // Attribute elements live in the douban namespace, not the Atom namespace used for the
            // feed.
            XNamespace ns = "http://www.douban.com/xmlns/";
            // The lists are recreated on each load, so calling it again on the same object does
            // not accumulate old values.
            this.Languages = new List<string>();
            this.Writers = new List<string>();
            this.Casts = new List<string>();
            this.Countrys = new List<string>();

            foreach (XElement oneElement in entry.Elements(ns + "attribute"))
            {
                // Every attribute element must carry a name attribute. Reading Value on a missing
                // one throws NullReferenceException.
                switch (oneElement.Attribute("name").Value)
                {
                    case "author":
                        // Authors is not reset here. It comes from the base class, so author
                        // values are added to whatever the base load left in it.
                        this.Authors.Add(oneElement.Value);
                        break;
                    case "director":
                        // Single-valued fields keep the last occurrence, while list fields collect
                        // all of them. For example, two director elements leave Director as the
                        // second one, but two cast elements give Casts two entries.
                        this.Director = oneElement.Value;
                        break;
                    case "year":
                        this.Year = oneElement.Value;
                        break;
                    case "pubdate":
                        this.PubDate = oneElement.Value;
                        break;
                    case "imdb":
                        this.Imdb = oneElement.Value;
                        break;
                    case "writer":
                        this.Writers.Add(oneElement.Value);
                        break;
                    case "cast":
                        this.Casts.Add(oneElement.Value);
                        break;
                    case "country":
                        this.Countrys.Add(oneElement.Value);
                        break;
                    case "language":
                        this.Languages.Add(oneElement.Value);
                        break;
                    case "site":
                        this.Site = oneElement.Value;
                        break;
                    case "publisher":
                        this.Publisher = oneElement.Value;
                        break;
                    // Unrecognized attribute names are ignored.
                    default:
                        break;
                }
            }
        }
   }
}
