/*
 * Handles music search results: RestUri supplies the music subjects endpoint, and LoadListFromXml
 * turns each Atom entry of the returned feed into a Music item in SubjectList.
 */
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using System.Windows;

namespace DouBanSearch
{
    public class Musics:Subjects
    {
        protected override string RestUri
        {
            get
            {
                return "http://api.douban.com/music/subjects";
            }
        }

        protected override void LoadListFromXml(string xmlMusicList)
        {
            // The list is emptied before parsing, so a feed that fails to parse leaves it empty.
            this.SubjectList.Clear();

            XNamespace atom = "http://www.w3.org/2005/Atom";

            XElement xml = XElement.Parse(xmlMusicList);
            foreach (XElement entry in xml.Elements(atom + "entry"))
            {
                Music music = new Music();
                music.LoadSubjectFromXml(entry);
                this.SubjectList.Add(music);
            }
        }
    }
}
