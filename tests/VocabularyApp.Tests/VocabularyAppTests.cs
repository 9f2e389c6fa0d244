/*
 * Drives the vocabulary app by the text on its screen. Each test starts the app's root frame, taps
 * or holds items by the text they show, and compares the lines of Phone.Screen() with the expected
 * pages, lists and message boxes. Some tests also read the stored words through a fresh
 * MyDataContext, so they check what was saved rather than what the view model holds.
 */
using System.IO.IsolatedStorage;
using Microsoft.Phone;
using Xunit;

namespace VocabularyApp.Tests
{
    // One class, so one collection: MainViewModel and its database live on through the whole run.
    // A test that changes the new-word book changes it back.
    public class VocabularyAppTests
    {
        private const string SearchIcon = "/Images/appbar.feature.search.rest.png";

        // Begins with an empty isolated store, as on the first run
        static VocabularyAppTests()
        {
            IsolatedStorageFile.GetUserStoreForApplication().DeleteFile("/Word.sdf");
        }

        /// <summary>
        /// Taps each text in order, so Start("Unit2", "pen") opens Unit2 and then the word pen; a
        /// tap that finds nothing fails the test at that step.
        /// </summary>
        private static string[] Start(params string[] taps)
        {
            Phone.Start(new App().RootFrame);
            foreach (string text in taps)
            {
                Do(Phone.Tap, text);
            }
            return Phone.Screen().Split('\n');
        }

        /// <summary>
        /// Returns the screen as it is after the step, so the caller can check what the tap or hold
        /// caused.
        /// </summary>
        private static string[] Do(Func<string, bool> step, string text)
        {
            Assert.True(step(text), "nothing shown as " + text);
            return Phone.Screen().Split('\n');
        }

        /// <summary>
        /// Single throws unless exactly one stored row has this name.
        /// </summary>
        private static bool IsNewInStore(string name)
        {
            return new MyDataContext().Rows.Single(w => w.WordName == name).WordIsNew;
        }

        [Fact]
        public void Start_CopiesTheBundledDatabase_AndLoadsAllWords()
        {
            Start();
            Assert.True(IsolatedStorageFile.GetUserStoreForApplication().FileExists("/Word.sdf"));
            string[] words = { "apple", "banana", "orange", "pear", "book", "desk", "pen", "pencil", "cat", "dog", "bird", "fish" };
            // Only the first twelve words are compared, so a row added later, such as zebra, does
            // not break this check.
            Assert.Equal(words, App.ViewModel.AllWordItems.Take(12).Select(w => w.WordName));
        }

        [Fact]
        public void MainPage_ListsEachUnitOnce()
        {
            string[] page = { "page: MainPage", "pivot (selected): 单元", "pivot: 生词本", "pivot: 搜索", "Unit1", "Unit2", "Unit3", "app bar: 查找", "app bar menu: 关于" };
            Assert.Equal(page, Start());
        }

        [Fact]
        public void TapUnit_OpensItsPage_WithItsWordsByName()
        {
            Assert.Equal(new[] { "page: Page1", "Unit2", "book", "desk", "pen", "pencil" }, Start("Unit2"));
        }

        [Fact]
        public void NewWordBook_ListsTheNewWords_AgainAfterComingBack()
        {
            string[] book = { "banana", "pen", "app bar: 查找" };
            // Skip(4) drops the page line and the three pivot headers; the app bar line in the
            // expected list shows that the book ends after pen.
            Assert.Equal(book, Start("生词本").Skip(4).Take(3));
            // Index 1 is the line under the page header, which is the word the page shows.
            Assert.Equal("banana", Do(Phone.Tap, "banana")[1]);
            Phone.Back();
            Assert.Equal(book, Phone.Screen().Split('\n').Skip(4).Take(3));
        }

        [Fact]
        public void TapWord_ShowsItsPage()
        {
            string[] page = { "page: Page2", "pen", "/pen/", "钢笔", "May I use your pen?", "app bar: 上一个", "app bar: 下一个" };
            Assert.Equal(page, Start("Unit2", "pen"));
        }

        [Fact]
        public void AddToNewWordBook_SavesTheWord_AndAnswersWhenItIsNewAlready()
        {
            Start("Unit1");
            Assert.Contains("  context menu: 加入生词本", Do(Phone.Hold, "apple"));
            Assert.DoesNotContain("message box: 已经加入生词本", Do(Phone.Tap, "加入生词本"));
            Assert.True(IsNewInStore("apple"));
            // Adding the same word a second time must bring up the message box that the first add
            // did not show.
            Phone.Hold("apple");
            Assert.Contains("message box: 已经加入生词本", Do(Phone.Tap, "加入生词本"));
            Phone.Back();
            Assert.Equal(new[] { "apple", "banana", "pen" }, Do(Phone.Tap, "生词本").Skip(4).Take(3));
            Phone.Hold("apple");
            Phone.Tap("删除");
        }

        [Fact]
        public void RemoveFromNewWordBook_TakesTheWordOff_Saved()
        {
            Start("生词本");
            Phone.Hold("banana");
            Assert.DoesNotContain("banana", Do(Phone.Tap, "删除"));
            Assert.False(IsNewInStore("banana"));
            // Banana is added back through Unit1 so the book again holds banana and pen.
            Start("Unit1");
            Phone.Hold("banana");
            Phone.Tap("加入生词本");
        }

        [Fact]
        public void Search_ListsTheWordsWithThePrefix_AndKeepsThePopupOpenWithoutOne()
        {
            string[] screen = Start("查找");
            Assert.Contains("pivot (selected): 搜索", screen);
            // The first tap on 查找 only selects the search pivot; the icon button appears after the
            // second tap.
            Assert.DoesNotContain("button: " + SearchIcon, screen);
            string[] open = Do(Phone.Tap, "查找");
            Assert.Contains("button: " + SearchIcon, open);
            // With no text typed, tapping the icon leaves the screen unchanged and the popup open.
            Assert.Equal(open, Do(Phone.Tap, SearchIcon));
            Phone.Type("pe");
            screen = Do(Phone.Tap, SearchIcon);
            // The prefix pe matches pear, pen and pencil, and the app bar line confirms nothing
            // follows them.
            Assert.Equal(new[] { "pear", "pen", "pencil", "app bar: 查找" }, screen.Skip(4).Take(4));
            Phone.Tap("查找");
            Phone.Type("xyz");
            screen = Do(Phone.Tap, SearchIcon);
            Assert.Contains("button: " + SearchIcon, screen);
            Assert.DoesNotContain("pear", screen);
        }

        [Fact]
        public void PreviousAndNext_WalkTheList_AndAnswerAtItsEnds()
        {
            // Opening pen from the search list of pear, pen and pencil starts in the middle, so
            // both ends can be reached.
            Start("搜索");
            Phone.Type("pe");
            Phone.Tap(SearchIcon);
            Phone.Tap("pen");
            Assert.Equal("pear", Do(Phone.Tap, "上一个")[1]);
            Assert.Contains("message box: 已经是第一个！", Do(Phone.Tap, "上一个"));
            Phone.Tap("下一个");
            Assert.Equal("pencil", Do(Phone.Tap, "下一个")[1]);
            Assert.Contains("message box: 已经是最后一个！", Do(Phone.Tap, "下一个"));
        }

        [Fact]
        public void About_ShowsAMessageBox()
        {
            Start();
            Assert.Contains("message box: 关于: 制作人：", Do(Phone.Tap, "关于"));
        }

        [Fact]
        public void SaveData_GivesTheWordItsID_AndANewContextReadsIt()
        {
            var word = new WordTable { WordName = "zebra", WordNote = "斑马", WordUnit = "Unit3" };
            MainViewModel.GetInstance().SaveData(word);
            // The store is expected to hold rows with IDs up to 12, so the saved word gets 13, and
            // a new context can read it back.
            Assert.Equal(13, word.WordID);
            Assert.Equal("zebra", new MyDataContext().Rows.Single(w => w.WordID == 13).WordName);
        }
    }
}
