/*
 * Main pivot page that shows units, the new-word list and search results from the shared view
 * model, and sends taps on to the unit and word pages. A popup built in code holds the search box;
 * its text is kept in keyword and used when the search button is pressed. Each tap builds a query
 * string whose action value (newword or search) tells the word page which view-model list its
 * previous and next buttons walk. Removing a word from the new-word list writes back a copy with
 * WordIsNew cleared, then reloads that list and rebinds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace VocabularyApp
{
    public partial class MainPage : PhoneApplicationPage
    {
		/// <summary>
		/// View model taken from MainViewModel.GetInstance in the constructor; every handler on
		/// this page reads and refreshes its lists.
		/// </summary>
		private MainViewModel _ViewModel = null;
		/// <summary>
		/// Row found by BtnDel_Click; it is kept as the original passed to UpdateData next to its
		/// modified copy.
		/// </summary>
		private WordTable _Word = null;

		private System.Windows.Controls.Primitives.Popup pop;

		private string keyword = "";

        // Constructor
        public MainPage()
        {
            InitializeComponent();

			this._ViewModel = MainViewModel.GetInstance();

			// Built before the list boxes are bound, the popup is added to LayoutRoot closed and
			// is opened only by the search handlers.
			InitPop();

			this.NewListBox.DataContext = this._ViewModel.NewWordItems;
			this.UnitListBox.DataContext = this._ViewModel.UnitItems;
			
			this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

		private void InitPop()
		{
			this.pop = new System.Windows.Controls.Primitives.Popup();

			System.Windows.Controls.StackPanel myPopupContent = new System.Windows.Controls.StackPanel();
			myPopupContent.Opacity = 1;
			myPopupContent.Orientation = System.Windows.Controls.Orientation.Horizontal;
			myPopupContent.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
			myPopupContent.VerticalAlignment = System.Windows.VerticalAlignment.Top;
			myPopupContent.Height = 100;
			// The text box (380) and the button (100) together fill this 480-wide panel.
			myPopupContent.Width = 480;
			myPopupContent.Margin = new System.Windows.Thickness(0,150,0,0);
			myPopupContent.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
			myPopupContent.Background = new SolidColorBrush(Colors.Gray);    

			//创建弹出层内容
			System.Windows.Controls.TextBox txbKeyword = new System.Windows.Controls.TextBox(); 
			txbKeyword.Height = 100;
			txbKeyword.Width = 380;
			txbKeyword.FontSize = 40;
			txbKeyword.TextChanged +=new TextChangedEventHandler(txbKeyword_TextChanged);

			System.Windows.Controls.Image img = new Image();
			img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Images/appbar.feature.search.rest.png", UriKind.Relative));
			img.Stretch = System.Windows.Media.Stretch.Uniform;

			System.Windows.Controls.Button btnSearch = new Button(); 
			btnSearch.Height = 100;
			btnSearch.Width = 100;
			btnSearch.Content = img;
			btnSearch.Click+=new RoutedEventHandler(btnSearch_Click);

			myPopupContent.Children.Add(txbKeyword);       
			myPopupContent.Children.Add(btnSearch);    
                      //将 Popup弹出层内容设置为上面创建的内容 
			pop.Child = myPopupContent;
			this.LayoutRoot.Children.Add(pop);
			pop.IsOpen = false;
		}

       
		private void btnSearch_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// keyword is already trimmed on every change, so this stops empty or all-space
				// input before the view model is called.
				if(this.keyword.Trim()=="")
				{
					return;
				}

				// SearchWords runs first, then LBSearch is pointed at SearchWordItems, so the list
				// shows whatever that call left in the collection.
				_ViewModel.SearchWords(this.keyword);
				LBSearch.DataContext = _ViewModel.SearchWordItems;
				// The popup stays open after a search with no results so the user can type again,
				// and closes once results are listed.
				if(LBSearch.Items.Count==0)
				{
					pop.IsOpen=true;
				}
				else
				{
					pop.IsOpen=false;
				}
			}
			catch
			{
			}
		}

		private void txbKeyword_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Stores the trimmed text on every keystroke; the search button reads this field, not
			// the text box.
			this.keyword = (sender as TextBox).Text.Trim();
		}

		private void MainPage_Loaded(object sender, RoutedEventArgs e)
		{
			// Runs on each Loaded event and asks the view model for three loads: one with no
			// argument, then units, then new words.
			_ViewModel.SelectData();
			_ViewModel.SelectData("unit");
			_ViewModel.SelectData("newword");
		}

		private void UnitName_Click(object sender, MouseButtonEventArgs e)
		{
			// The tapped text block's text becomes the unit query value, which the unit page uses
			// as its title and filter.
			this.NavigationService.Navigate(new Uri("/Unit.xaml?unit=" + (sender as TextBlock).Text, UriKind.Relative));
		}

		private void NewWordName_Click(object sender, MouseButtonEventArgs e)
		{
			
			// Tag holds the word ID; action=newword makes the word page step through NewWordItems.
			this.NavigationService.Navigate(new Uri("/Word.xaml?wordid=" + ((TextBlock)(sender)).Tag.ToString()+"&action=newword", UriKind.Relative));
		}

		private void BtnDel_Click(object sender, RoutedEventArgs e)
		{
			MenuItem item=sender as MenuItem;
			string index=item.Tag.ToString();
			// The menu item's Tag holds the word ID; the first row in AllWordItems with that ID
			// becomes _Word.
			IEnumerable<WordTable> words = from WordTable item1 in _ViewModel.AllWordItems where item1.WordID == int.Parse(index) select item1;   
			foreach(WordTable word in words)   
			{   
				this._Word = word;   
				break;   
			}
			{
				// A separate copy that keeps every field of _Word but sets WordIsNew to false is
				// handed to UpdateData together with the original row.
				WordTable word = new WordTable();
				word.WordExample = _Word.WordExample;
				word.WordID = _Word.WordID;
				word.WordIsNew = false;
				word.WordName = _Word.WordName;
				word.WordNote = _Word.WordNote;
				word.WordPhoneticSymbol = _Word.WordPhoneticSymbol;
				word.WordUnit = _Word.WordUnit;

				_ViewModel.UpdateData(_Word,word);
				_ViewModel.SelectData("newword");
				// Rebinding after the reload keeps the list box on the collection that
				// NewWordItems holds now.
				this.NewListBox.DataContext = _ViewModel.NewWordItems;
			}
		}

		private void BtnAbout_Click(object sender, EventArgs e)
		{
			MessageBox.Show("制作人：","关于",MessageBoxButton.OKCancel);
		}

		private void AppBarSearch_Click(object sender, EventArgs e)
		{
			// Search results sit on pivot item 2, so the page moves there before the popup is
			// toggled.
			if(AppPivot.SelectedIndex!=2)
			{
				AppPivot.SelectedIndex = 2;
			}
			pop.IsOpen=!pop.IsOpen;
		}

		private void AppPivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Entering the search pivot with no results opens the popup for a new query; when
			// results are shown it is left as it is.
			if(AppPivot.SelectedIndex == 2 && LBSearch.Items.Count==0)
			{
				pop.IsOpen=true;
			}
		}

		private void TxtSearchWordName_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// action=search makes the word page walk SearchWordItems.
			this.NavigationService.Navigate(new Uri("/Word.xaml?wordid=" + ((TextBlock)(sender)).Tag.ToString()+"&action=search", UriKind.Relative));
		}
    }
}
