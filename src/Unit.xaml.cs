/*
 * Lists the words of one unit, named by the unit query value, and lets the user open a word or add
 * it to the new-word list. The list box is bound to UnitWordsItems in the constructor, and
 * SelectUnitWords fills it on load; adding writes back a copy flagged WordIsNew true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace VocabularyApp
{
    public partial class Page1 : PhoneApplicationPage
    {
		private MainViewModel _ViewModel = null;
		private WordTable _Word = null;

		private string unit = "";

        // Constructor
        public Page1()
        {
            InitializeComponent();
			this._ViewModel = MainViewModel.GetInstance();

			this.UnitListBox.DataContext = this._ViewModel.UnitWordsItems;

			this.Loaded += new RoutedEventHandler(Page1_Loaded);
        }

        private void Page1_Loaded(object sender, RoutedEventArgs e)
        {
			// Example: navigating to /Unit.xaml?unit=U1 sets the title to U1 and loads that unit's
			// words.
			this.unit = this.NavigationContext.QueryString["unit"].ToString();
			this.PageTitle.Text = this.unit;
			_ViewModel.SelectUnitWords(this.unit);
        }

		private void UnitWord_Click(object sender, MouseButtonEventArgs e)
		{
			// action=unit makes the word page step through UnitWordsItems.
			this.NavigationService.Navigate(new Uri("/Word.xaml?wordid=" + ((TextBlock)(sender)).Tag.ToString() + "&action=unit", UriKind.Relative));
		}

		private void BtnAdd_Click(object sender, RoutedEventArgs e)
		{
			MenuItem item = sender as MenuItem;
			string index = item.Tag.ToString();
			IEnumerable<WordTable> words = from WordTable item1 in this._ViewModel.AllWordItems where item1.WordID == int.Parse(index) select item1;   
			foreach(WordTable word in words)   
			{   
				// A word already in the new-word list shows a message and leaves the data
				// unchanged.
				if(word.WordIsNew==true)
				{
					MessageBox.Show("已经加入生词本");
					return;
				}

				this._Word = word;   
				break;   
			}
			{
				// A copy of _Word with WordIsNew set to true is passed with the original to
				// UpdateData.
				WordTable word = new WordTable();
				word.WordExample = _Word.WordExample;
				word.WordID = _Word.WordID;
				word.WordIsNew = true;
				word.WordName = _Word.WordName; 
				word.WordNote = _Word.WordNote;
				word.WordPhoneticSymbol = _Word.WordPhoneticSymbol;
				word.WordUnit = _Word.WordUnit;
				_ViewModel.UpdateData(_Word,word);
			}
		}

    }
}
