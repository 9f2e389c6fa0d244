// Stand-in for the code that the phone's build generates from Unit.xaml.
using System;
using System.Windows;
using System.Windows.Controls;

namespace VocabularyApp
{
    public partial class Page1
    {
        internal TextBlock PageTitle;
        internal ListBox UnitListBox;

        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/VocabularyApp;component/Unit.xaml", UriKind.Relative));
            PageTitle = (TextBlock)FindName("PageTitle");
            UnitListBox = (ListBox)FindName("UnitListBox");
        }
    }
}
