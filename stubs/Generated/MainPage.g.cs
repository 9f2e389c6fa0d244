// Stand-in for the code that the phone's build generates from MainPage.xaml.
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace VocabularyApp
{
    public partial class MainPage
    {
        internal Grid LayoutRoot;
        internal Pivot AppPivot;
        internal ListBox UnitListBox;
        internal ListBox NewListBox;
        internal ListBox LBSearch;

        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/VocabularyApp;component/MainPage.xaml", UriKind.Relative));
            LayoutRoot = (Grid)FindName("LayoutRoot");
            AppPivot = (Pivot)FindName("AppPivot");
            UnitListBox = (ListBox)FindName("UnitListBox");
            NewListBox = (ListBox)FindName("NewListBox");
            LBSearch = (ListBox)FindName("LBSearch");
        }
    }
}
