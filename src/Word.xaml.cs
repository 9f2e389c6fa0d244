/*
 * Shows one word, chosen by the wordid and action query values, and lets the user step to the
 * previous or next word. The word is looked up in AllWordItems whatever the action is; the action
 * only decides which view-model list the up and down buttons walk: NewWordItems, UnitWordsItems or
 * SearchWordItems. Each step replaces _Word and the page DataContext together so the bindings show
 * the new word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace VocabularyApp
{
    public partial class Page2 : PhoneApplicationPage
    {
		private MainViewModel _ViewModel = null;
		/// <summary>
		/// Word now shown; it is the page DataContext and the position both step buttons start
		/// from.
		/// </summary>
		private WordTable _Word = null;
		private string wordid ="";
		/// <summary>
		/// One of newword, unit or search, set by the page that navigated here.
		/// </summary>
		private string action="";
        // Constructor
        public Page2()
        {
            InitializeComponent();
			this._ViewModel = MainViewModel.GetInstance();
			this.Loaded += new RoutedEventHandler(Page2_Loaded);
        }

		private void Page2_Loaded(object sender, RoutedEventArgs e)
		{
			this.wordid = this.NavigationContext.QueryString["wordid"].ToString();
			this.action = this.NavigationContext.QueryString["action"].ToString();
			// All three branches run the same lookup: the first AllWordItems row whose WordID
			// equals the parsed wordid becomes the shown word.
			if(this.action=="newword")
			{
				IEnumerable<WordTable> words = from WordTable item1 in this._ViewModel.AllWordItems where item1.WordID == int.Parse(this.wordid) select item1;   
				foreach(WordTable word in words)   
				{   
					this._Word = word;
					this.DataContext = this._Word;
					break;   
				}
			}
			else if(this.action=="unit")
			{
				IEnumerable<WordTable> words = from WordTable item1 in this._ViewModel.AllWordItems where item1.WordID == int.Parse(this.wordid) select item1;   
				foreach(WordTable word in words)   
				{   
					this._Word = word;
					this.DataContext = this._Word;
					break;   
				}
			}
			else if(this.action=="search")
			{
				IEnumerable<WordTable> words = from WordTable item1 in this._ViewModel.AllWordItems where item1.WordID == int.Parse(this.wordid) select item1;   
				foreach(WordTable word in words)   
				{   
					this._Word = word;
					this.DataContext = this._Word;
					break;   
				}
			}
		}

		private void BtnUp_Click(object sender, EventArgs e)
		{
			if(this.action=="newword")
			{
				int index = 0;
				// IndexOf finds the shown word in the list; index 0 means there is no previous
				// word, so a message is shown instead of moving.
				index = this._ViewModel.NewWordItems.IndexOf(this._Word);
				if(index==0)
				{
					MessageBox.Show("已经是第一个！");
					return;
				}
				else
				{
					// Example: with the shown word at index 3, the word at index 2 becomes
					// current.
					this._Word = this._ViewModel.NewWordItems[index-1];
					this.DataContext = this._Word;
				}
			}
			else if(this.action=="unit")
			{
				int index = 0;
				index = this._ViewModel.UnitWordsItems.IndexOf(this._Word);
				if(index==0)
				{
					MessageBox.Show("已经是第一个！");
					return;
				}
				else
				{
					// Same step back for the unit list; the first unit word shows the message.
					this._Word = this._ViewModel.UnitWordsItems[index-1];
					this.DataContext = this._Word;
				}
			}
			else if(this.action=="search")
			{
				int index = 0;
				index = this._ViewModel.SearchWordItems.IndexOf(this._Word);
				if(index==0)
				{
					MessageBox.Show("已经是第一个！");
					return;
				}
				else
				{
					// Same step back for the search results.
					this._Word = this._ViewModel.SearchWordItems[index-1];
					this.DataContext = this._Word;
				}
			}
		}

		private void BtnDown_Click(object sender, EventArgs e)
		{
			if(this.action=="newword")
			{
				int index = 0;
				index = this._ViewModel.NewWordItems.IndexOf(this._Word);
				// The last position is Count-1; in a list of 5 words, index 4 shows the message
				// and index 2 moves to index 3.
				if(index==this._ViewModel.NewWordItems.Count-1)
				{
					MessageBox.Show("已经是最后一个！");
					return;
				}
				else
				{
					this._Word = this._ViewModel.NewWordItems[index+1];
					this.DataContext = this._Word;
				}
			}
			else if(this.action=="unit")
			{
				int index = 0;
				index = this._ViewModel.UnitWordsItems.IndexOf(this._Word);
				// Same bound for the unit list as for the new-word list above.
				if(index==this._ViewModel.UnitWordsItems.Count-1)
				{
					MessageBox.Show("已经是最后一个！");
					return;
				}
				else
				{
					this._Word = this._ViewModel.UnitWordsItems[index+1];
					this.DataContext = this._Word;
				}
			}
			else if(this.action=="search")
			{
				int index = 0;
				index = this._ViewModel.SearchWordItems.IndexOf(this._Word);
				// Same bound for the search results.
				if(index==this._ViewModel.SearchWordItems.Count-1)
				{
					MessageBox.Show("已经是最后一个！");
					return;
				}
				else
				{
					this._Word = this._ViewModel.SearchWordItems[index+1];
					this.DataContext = this._Word;
				}
			}
		}
    }
}
