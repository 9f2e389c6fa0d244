// Stand-in for the code that the phone's build generates from App.xaml.
using System;
using System.Windows;

namespace VocabularyApp
{
    public partial class App
    {
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/VocabularyApp;component/App.xaml", UriKind.Relative));
        }
    }
}
