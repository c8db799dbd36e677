/*
 * Shows one subject's details and reviews. The page reads the subject ID from the query string,
 * creates the matching Subject subtype, loads it from cache, picks a template by type, and makes
 * the subject the DataContext once loading completes. App bar actions reload the subject or its
 * reviews, open settings, or share the page link.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Navigation;
using Microsoft.Phone.Tasks;

namespace DouBanSearch
{
    public partial class DetailPage : PhoneApplicationPage
    {
        public DetailPage()
        {
            InitializeComponent();
        }

        Subject subject;
        Reviews reviews;
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Expects an "id" query parameter; its text decides the subject type in
            // Subject.Create.
            string subjectID = this.NavigationContext.QueryString["id"];

            this.subject = Subject.Create(subjectID);
            // The handler is attached before LoadSubject so the completion callback has a target
            // when it fires.
            subject.OnLoadSubjectCompleted += new Subject.LoadSubjectCompleted(UpdateUi);
            subject.LoadSubject(false);
            switch (this.subject.SubType)
            {
                case SubjectType.Book:
                    this.txbPageTitle.Text = "图书详情";
                    this.mainContentPanel.Template = this.Resources["BookContentPanel"] as ControlTemplate;
                    break;
                case SubjectType.Music:
                    this.txbPageTitle.Text = "音乐详情";
                    this.mainContentPanel.Template = this.Resources["MusicContentPanel"] as ControlTemplate;
                    break;
                case SubjectType.Movie:
                    this.txbPageTitle.Text = "电影详情";
                    this.mainContentPanel.Template = this.Resources["MovieContentPanel"] as ControlTemplate;
                    break;
                default:
                    this.txbPageTitle.Text = "参数有误";
                    return;
            }
        }

        private void UpdateUi()
        {
            this.DataContext = subject;
        }

        /// <summary>
        /// Each click builds a new Reviews object; the list box binds to its ReviewList collection,
        /// which fills in when the download finishes.
        /// </summary>
        private void hlbRefreshReviews_Click(object sender, RoutedEventArgs e)
        {
            reviews = new Reviews(subject.ID);
            reviews.LoadReviews();

            this.lbReviews.DataContext = reviews.ReviewList;
        }

        private void barButtonSetting_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/SettingPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void barButtonRefreshSubject_Click(object sender, EventArgs e)
        {
            subject.LoadSubject(true);
        }

        private void barButtonRefreshReviews_Click(object sender, EventArgs e)
        {
            // The click handler ignores its arguments, so null is passed for both.
            hlbRefreshReviews_Click(null, null);
        }

        private void barMenuShareBySms_Click(object sender, EventArgs e)
        {
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            string prefix = "Hello,听豆瓣的朋友说这个很不错哦！推荐给你！";
            // The body is the prefix, then the title inside 《》 marks, then the subject's web page
            // URI.
            smsComposeTask.Body = string.Format("{0}《{1}》{2}", prefix, subject.Title, subject.PageUri);
            smsComposeTask.Show();
        }

        private void barMenuViewByBrowser_Click(object sender, EventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            webBrowserTask.URL = subject.PageUri;
            webBrowserTask.Show();
        }
    }
}
