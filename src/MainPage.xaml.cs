/*
 * Code-behind for the main search page. It builds a popup with a keyword box and a search button.
 * For the selected pivot tab, it creates a Books, Musics or Movies searcher. It runs the search
 * and binds that tab's list box to the resulting SubjectList. Application-bar handlers toggle the
 * popup, rerun the current tab's search, or open the settings page. The typed keyword is kept in a
 * field between the TextChanged and Click events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;

namespace DouBanSearch
{
    public partial class MainPage : PhoneApplicationPage
    {
        private Popup pop;
        private string keyword;
        /// <summary>
        /// Indexed by the int value of SubjectType, so slots 0, 1 and 2 hold the Book, Music and
        /// Movie searchers. None has no slot. A slot stays null until a search runs on that tab.
        /// </summary>
        private Subjects[] subjectsList = new Subjects[3];

        // Constructor
        public MainPage()
        {
            InitializeComponent();
            InitPop();
        }

        private void InitPop()
        {
            pop = new Popup();
            StackPanel stkpnlSearch = new StackPanel();
            stkpnlSearch.Orientation = System.Windows.Controls.Orientation.Vertical;
            stkpnlSearch.HorizontalAlignment = HorizontalAlignment.Center;
            stkpnlSearch.VerticalAlignment = VerticalAlignment.Top;

            stkpnlSearch.Height = 100;
            stkpnlSearch.Width = 480;
            stkpnlSearch.Margin = new Thickness(0, 150, 0, 0);
            stkpnlSearch.VerticalAlignment = VerticalAlignment.Center;

            TextBox txbKeyword = new TextBox();
            txbKeyword.Height = 100;
            txbKeyword.Width = 380;
            txbKeyword.FontSize = 40;
            // The text is set before the TextChanged handler is attached, so it does not fire
            // here. The keyword stays null until the user edits the box.
            txbKeyword.Text = " ";
            txbKeyword.Background = null;
            txbKeyword.TextChanged += new TextChangedEventHandler(txbKeyword_TextChanged);


            Button btnSearch = new Button();
            btnSearch.Height = 100;
            btnSearch.Width = 100;
            btnSearch.Content = "搜";
            btnSearch.Click += new RoutedEventHandler(btnSearch_Click);
            stkpnlSearch.Children.Add(txbKeyword);
            stkpnlSearch.Children.Add(btnSearch);
            pop.Child = stkpnlSearch;
            LayoutRoot.Children.Add(pop);
            pop.IsOpen = true;
        }

        private void txbKeyword_TextChanged(object sender,TextChangedEventArgs e)
        {
            // Trimmed, so the box's initial space or stray padding never reaches the search
            // keyword.
            keyword = ((TextBox)sender).Text.Trim();
        }

        private void btnSearch_Click(object sender,RoutedEventArgs e)
        {
            // The pivot's SelectedIndex is matched against SubjectType values. The tab order must
            // be Book (0), Music (1), Movie (2). Any other index does nothing and leaves the popup
            // open.
            switch (rootPivot.SelectedIndex)
            {
                case (int)SubjectType.Book:
                    // A fresh instance on every search, so the tab's earlier results object is
                    // replaced rather than reused.
                    subjectsList[(int)SubjectType.Book] = new Books();
                    subjectsList[(int)SubjectType.Book].Keyword = keyword;
                    subjectsList[(int)SubjectType.Book].SearchKeyword(false);
                    lbBooks.DataContext = subjectsList[(int)SubjectType.Book].SubjectList;
                    pop.IsOpen = false;
                    break;
                case (int)SubjectType.Music:
                    subjectsList[(int)SubjectType.Music] = new Musics();
                    subjectsList[(int)SubjectType.Music].Keyword = keyword;
                    subjectsList[(int)SubjectType.Music].SearchKeyword(false);
                    lbMusics.DataContext = subjectsList[(int)SubjectType.Music].SubjectList;
                    pop.IsOpen = false;
                    break;
                case (int)SubjectType.Movie:
                    subjectsList[(int)SubjectType.Movie] = new Movies();
                    subjectsList[(int)SubjectType.Movie].Keyword = keyword;
                    subjectsList[(int)SubjectType.Movie].SearchKeyword(false);
                    lbMovies.DataContext = subjectsList[(int)SubjectType.Movie].SubjectList;
                    pop.IsOpen = false;
                    break;
                default:
                    break;
            }

        }

        private void barButtonSearch_Click(object sender, EventArgs e)
        {
            pop.IsOpen = !pop.IsOpen;
        }

        private void barButtonRefreshList_Click(object sender,EventArgs e)
        {
            // Refresh only applies to a tab that has already been searched. Otherwise its slot is
            // null and nothing happens.
            if (subjectsList[rootPivot.SelectedIndex]!=null)
            {
                subjectsList[rootPivot.SelectedIndex].SearchKeyword(true);
            }
        }

        private void barButtonSetting_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/SettingPage.xaml", UriKind.Relative));
        }
    }
}
