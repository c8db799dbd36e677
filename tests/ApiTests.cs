using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Xunit;

namespace DouBanSearch.Tests
{
    /// <summary>Search, subject and review loading, and DataAccess's rules, against the API's stand-in.</summary>
    [Collection("api")]
    public class ApiTests
    {
        private const string Api = "http://api.douban.com/";

        public ApiTests(DoubanApiServer server)
        {
            WebRequest.DefaultWebProxy = new WebProxy(server.Proxy);
            // Completions come on the network's threads, as nothing here is a UI thread.
            SynchronizationContext.SetSynchronizationContext(null);
        }

        private static void WaitFor(Func<bool> done)
        {
            Assert.True(SpinWait.SpinUntil(done, TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void SearchKeywordListsTheTaggedSubjectsUpToTheSetCount()
        {
            App.AppConfig.MaxSearchResultsCount = 2;
            Subjects[] searches = { new Books(), new Musics(), new Movies() };
            string[] tags = { "小说", "jazz", "经典" };
            for (int i = 0; i < searches.Length; i++)
            {
                searches[i].Keyword = tags[i];
                searches[i].SearchKeyword(true);
            }
            WaitFor(() => searches.All(s => s.SubjectList.Count == 2));

            Assert.Equal(new[] { "红楼梦", "Pride and Prejudice" }, searches[0].SubjectList.Select(s => s.Title));
            Assert.Equal(new[] { "Kind of Blue", "Time Out" }, searches[1].SubjectList.Select(s => s.Title));
            Assert.Equal(new[] { "大闹天宫", "Modern Times" }, searches[2].SubjectList.Select(s => s.Title));
            Assert.IsType<Music>(searches[1].SubjectList[0]);
            App.AppConfig.MaxSearchResultsCount = 30;

            Books cpp = new Books();
            cpp.Keyword = "C++";
            cpp.SearchKeyword(true);
            WaitFor(() => cpp.SubjectList.Count == 1);
            Assert.Equal("算法导论", cpp.SubjectList[0].Title);
        }

        [Fact]
        public void LoadSubjectFillsTheSubjectAndCallsBack()
        {
            Book book = (Book)Subject.Create(Api + "book/subject/1002");
            bool completed = false;
            book.OnLoadSubjectCompleted += new Subject.LoadSubjectCompleted(() => completed = true);
            book.LoadSubject(true);
            WaitFor(() => completed);

            Assert.Equal("Pride and Prejudice", book.Title);
            Assert.Equal("Elizabeth Bennet and Mr Darcy.", book.Summary);
            Assert.Equal("[18.00]", book.Price);
            Assert.Equal("http://book.douban.com/subject/1002/", book.PageUri);
        }

        [Fact]
        public void LoadReviewsListsTheNewestFirstUpToTheSetCount()
        {
            App.AppConfig.MaxReviewsCount = 2;
            Reviews reviews = new Reviews(Api + "book/subject/1001");
            reviews.LoadReviews();
            WaitFor(() => reviews.ReviewList.Count > 0);
            App.AppConfig.MaxReviewsCount = 10;

            Assert.Equal(new[] { "人物众多", "百读不厌" }, reviews.ReviewList.Select(r => r.Title));
            Assert.Equal("读者乙", reviews.ReviewList[0].AuthorName);
            Assert.Equal("http://www.douban.com/people/102/", reviews.ReviewList[0].AuthorPageUri);
            Assert.Equal(new DateTime(2011, 5, 20, 1, 30, 0, DateTimeKind.Utc), reviews.ReviewList[0].PublishedTime.ToUniversalTime());
        }

        [Fact]
        public void DataAccessCachesOnlyWhenAskedAndAnswersACachedUriAtOnce()
        {
            string cached = Api + "movie/subject/3001?" + Guid.NewGuid();
            string notCached = Api + "movie/subject/3002?" + Guid.NewGuid();
            string result = null;
            bool answeredAtOnce = false;
            int testThread = Environment.CurrentManagedThreadId;
            DataAccess dataAccess = new DataAccess();
            dataAccess.OnLoadDataCompleted += new DataAccess.LoadDataCompleted(text =>
            {
                answeredAtOnce = Environment.CurrentManagedThreadId == testThread;
                result = text;
            });

            dataAccess.GetDataFromNet(cached, true);
            WaitFor(() => result != null);
            string fromNet = result;
            result = null;
            dataAccess.GetDataFromNet(notCached, false);
            WaitFor(() => result != null);

            result = null;
            dataAccess.GetDataFromCache(cached);
            Assert.True(answeredAtOnce);
            Assert.Equal(fromNet, result);

            result = null;
            dataAccess.GetDataFromCache(notCached);
            WaitFor(() => result != null);
            Assert.False(answeredAtOnce);
            Assert.Contains("Modern Times", result);
        }

        [Fact]
        public void AFailedDownloadShowsItsErrorAndRaisesNothing()
        {
            bool completed = false;
            DataAccess dataAccess = new DataAccess();
            dataAccess.OnLoadDataCompleted += new DataAccess.LoadDataCompleted(text => completed = true);
            TextWriter console = Console.Out;
            StringWriter shown = new StringWriter();
            Console.SetOut(shown);
            try
            {
                dataAccess.GetDataFromNet(Api + "nothing/here", true);
                WaitFor(() => shown.ToString().Contains("message: "));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("404", shown.ToString());
            Assert.False(completed);
        }
    }
}
