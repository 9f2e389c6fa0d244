// Stand-in for the code that the phone's build generates from Word.xaml.
using System;
using System.Windows;

namespace VocabularyApp
{
    public partial class Page2
    {
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/VocabularyApp;component/Word.xaml", UriKind.Relative));
        }
    }
}
