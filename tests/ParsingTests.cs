using System.Collections.Generic;
using System.Xml.Linq;
using Xunit;

namespace DouBanSearch.Tests
{
    /// <summary>Reading one Atom entry, the choice of type, and the two converters: no network.</summary>
    public class ParsingTests
    {
        private static XElement Entry(string kind, string attributes)
        {
            return XElement.Parse(
                "<entry xmlns='http://www.w3.org/2005/Atom' xmlns:db='http://www.douban.com/xmlns/' xmlns:gd='http://schemas.google.com/g/2005'>" +
                "<id>http://api.douban.com/" + kind + "/subject/7</id><title>标题</title>" +
                "<link rel='self' href='http://api.douban.com/" + kind + "/subject/7'/><link rel='alternate' href='http://" + kind + ".douban.com/subject/7/'/><link rel='image' href='http://img3.douban.com/spic/s7.jpg'/>" +
                "<summary>简介</summary>" + attributes +
                "<db:tag name='a' count='3'/><db:tag name='a' count='5'/><db:tag name='b' count='1'/>" +
                "<gd:rating min='1' max='10' numRaters='42' average='8.5'/></entry>");
        }

        [Fact]
        public void BookReadsAuthorsTranslatorsBracketedPriceAndTheSharedFields()
        {
            Book book = new Book();
            book.LoadSubjectFromXml(Entry("book",
                "<db:attribute name='author'>甲</db:attribute><db:attribute name='author'>乙</db:attribute>" +
                "<db:attribute name='translator'>丙</db:attribute><db:attribute name='price'>29.00</db:attribute>" +
                "<db:attribute name='publisher'>旧社</db:attribute><db:attribute name='publisher'>新社</db:attribute><db:attribute name='unknown'>x</db:attribute>"));

            Assert.Equal(new List<string> { "甲", "乙" }, book.Authors);
            Assert.Equal(new List<string> { "丙" }, book.Translators);
            Assert.Equal("[29.00]", book.Price);
            Assert.Equal("新社", book.Publisher);
            Assert.Equal("标题", book.Title);
            Assert.Equal("简介", book.Summary);
            Assert.Equal("http://api.douban.com/book/subject/7", book.ApiUri);
            Assert.Equal("http://book.douban.com/subject/7/", book.PageUri);
            Assert.Equal("http://img3.douban.com/spic/s7.jpg", book.ImageUri);
            Assert.Equal(new Dictionary<string, int> { { "a", 5 }, { "b", 1 } }, book.Tags);
            Assert.Equal(8.5, book.Rating.Average);
            Assert.Equal(42, book.Rating.NumRates);
        }

        [Fact]
        public void MusicReadsSingersLanguagesAndDisks()
        {
            Music music = new Music();
            music.LoadSubjectFromXml(Entry("music",
                "<db:attribute name='singer'>甲</db:attribute><db:attribute name='singer'>乙</db:attribute>" +
                "<db:attribute name='language'>English</db:attribute><db:attribute name='disks'>2</db:attribute>"));

            Assert.Equal(new List<string> { "甲", "乙" }, music.Singers);
            Assert.Equal(new List<string> { "English" }, music.Languages);
            Assert.Equal(2, music.Disks);
            Assert.Empty(music.Authors);
        }

        [Fact]
        public void MovieReadsCastsAsManyAndDirectorAsOne()
        {
            Movie movie = new Movie();
            movie.LoadSubjectFromXml(Entry("movie",
                "<db:attribute name='cast'>甲</db:attribute><db:attribute name='cast'>乙</db:attribute>" +
                "<db:attribute name='director'>丙</db:attribute><db:attribute name='director'>丁</db:attribute><db:attribute name='author'>戊</db:attribute>"));

            Assert.Equal(new List<string> { "甲", "乙" }, movie.Casts);
            Assert.Equal("丁", movie.Director);
            Assert.Equal(new List<string> { "戊" }, movie.Authors);
        }

        [Fact]
        public void CreateChoosesTheTypeByTheFirstOfBookMovieMusicInTheId()
        {
            Subject music = Subject.Create("http://api.douban.com/music/subject/2001");
            Assert.IsType<Music>(music);
            Assert.Equal(SubjectType.Music, music.SubType);
            Assert.Equal("2001", music.ShortID);
            Assert.Equal(SubjectType.Movie, Subject.Create("http://api.douban.com/movie/subject/3").SubType);
            Assert.IsType<Book>(Subject.Create("http://api.douban.com/book/subject/music"));
            Assert.IsType<Movie>(Subject.Create("movie-music"));
        }

        [Fact]
        public void ConvertersJoinAListAndMakeTheDetailPageUri()
        {
            ListToStringConverter join = new ListToStringConverter();
            Assert.Equal("A/B", join.Convert(new List<string> { "A", "B" }, typeof(string), null, null));
            Assert.Equal("", join.Convert(new List<string>(), typeof(string), null, null));
            Assert.Equal("/DetailPage.xaml?id=http://api.douban.com/book/subject/1",
                new SubjectIdToDetailUri().Convert("http://api.douban.com/book/subject/1", typeof(System.Uri), null, null));
        }
    }
}
