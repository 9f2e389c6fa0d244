using System.IO.IsolatedStorage;
using VocabularyApp;
using Xunit;

namespace VocabularyApp.Tests
{
    // One class, so one collection: MainViewModel and its database live on through the whole run
    public class MainViewModelTests
    {
        private static readonly MainViewModel ViewModel;

        // Begins with an empty isolated store, as on the first run
        static MainViewModelTests()
        {
            IsolatedStorageFile.GetUserStoreForApplication().DeleteFile("/Word.sdf");
            ViewModel = MainViewModel.GetInstance();
            ViewModel.SelectData();
        }

        private static string[] Names(IEnumerable<WordTable> words)
        {
            return words.Select(w => w.WordName).ToArray();
        }

        [Fact]
        public void GetInstance_CopiesTheBundledDatabase_AndSelectDataLoadsItsWords()
        {
            Assert.True(IsolatedStorageFile.GetUserStoreForApplication().FileExists("/Word.sdf"));
            Assert.Equal(new[] { "apple", "banana", "orange", "pear", "book", "desk", "pen", "pencil", "cat", "dog", "bird", "fish" }, Names(ViewModel.AllWordItems.Take(12)));
        }

        [Fact]
        public void SelectDataUnit_GivesEachUnitOnce()
        {
            ViewModel.SelectData("unit");
            Assert.Equal(new[] { "Unit1", "Unit2", "Unit3" }, ViewModel.UnitItems.Select(w => w.WordUnit));
        }

        [Fact]
        public void SelectDataNewword_GivesTheNewWords()
        {
            ViewModel.SelectData("newword");
            Assert.Equal(new[] { "banana", "pen" }, Names(ViewModel.NewWordItems));
        }

        [Fact]
        public void SelectUnitWords_GivesTheUnitsWordsByName()
        {
            ViewModel.SelectUnitWords("Unit2");
            Assert.Equal(new[] { "book", "desk", "pen", "pencil" }, Names(ViewModel.UnitWordsItems));
        }

        [Fact]
        public void SearchWords_GivesTheWordsWithThePrefix()
        {
            ViewModel.SearchWords("pe");
            Assert.Equal(new[] { "pear", "pen", "pencil" }, Names(ViewModel.SearchWordItems));
        }

        [Fact]
        public void UpdateData_IsReadBackByANewContext()
        {
            WordTable dog = ViewModel.AllWordItems.Single(w => w.WordName == "dog");
            var copy = new WordTable { WordID = dog.WordID, WordName = "dog", WordNote = dog.WordNote, WordUnit = dog.WordUnit, WordIsNew = true };
            ViewModel.UpdateData(dog, copy);
            Assert.True(new MyDataContext().Rows.Single(w => w.WordName == "dog").WordIsNew);
            copy.WordIsNew = false;
            ViewModel.UpdateData(dog, copy);
            Assert.False(new MyDataContext().Rows.Single(w => w.WordName == "dog").WordIsNew);
        }

        [Fact]
        public void SaveData_GivesTheWordItsID_AndANewContextReadsIt()
        {
            var word = new WordTable { WordName = "zebra", WordNote = "斑马", WordUnit = "Unit3" };
            ViewModel.SaveData(word);
            Assert.Equal(13, word.WordID);
            Assert.Equal("zebra", new MyDataContext().Rows.Single(w => w.WordID == 13).WordName);
        }
    }
}
