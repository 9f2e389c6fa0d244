/*
 * Keeps in-memory word lists for data binding, and reads and writes them through a LINQ to SQL
 * context whose database file sits in isolated storage. The constructor copies a bundled Word.sdf
 * into isolated storage when no database exists yet. SelectData() fills AllWordItems from the Rows
 * table. The filter methods for new words, units, unit words and prefix search then query that
 * in-memory list, so SelectData() must run first or they produce empty lists. Inserts and updates
 * change both AllWordItems and the database, so the two stay in step without a reload.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.IO.IsolatedStorage;

namespace VocabularyApp
{
    public partial class MainViewModel
    {
        /// <summary>
        /// Starts true so the first SelectData() call loads from the database; once it is false,
        /// later calls keep the cached AllWordItems, and nothing in this class sets it back to
        /// true.
        /// </summary>
        private bool IsAddedToDB = true;

        private MainViewModel()
        {
            AllWordItems = new ObservableCollection<WordTable>();
            NewWordItems = new ObservableCollection<WordTable>();
            UnitItems = new ObservableCollection<WordTable>();
            UnitWordsItems = new ObservableCollection<WordTable>();
            SearchWordItems = new ObservableCollection<WordTable>();
            Word = new WordTable();
            _DB = new MyDataContext();

            // The bundled file is copied only when the context reports no database, so an existing
            // database with the user's edits is left in place.
            if (!_DB.DatabaseExists())//创建数据库文件并关闭 
            {
                // Reads the whole resource into one byte array sized from the stream length before
                // writing it out.
                Stream str = Application.GetResourceStream(new Uri("/VocabularyApp;component/Word.sdf", UriKind.Relative)).Stream;
                byte[] bytes = new byte[str.Length];
                str.Read(bytes, 0, (int)str.Length);
                str.Close();

                using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream fileStream = iso.CreateFile("/Word.sdf");
                    fileStream.Write(bytes, 0, bytes.Length);
                    fileStream.Close();

                }

            }
        }

        public ObservableCollection<WordTable> AllWordItems { get; private set; }
        public ObservableCollection<WordTable> NewWordItems { get; private set; }
        public ObservableCollection<WordTable> UnitItems { get; private set; }
        public ObservableCollection<WordTable> UnitWordsItems { get; private set; }
        public ObservableCollection<WordTable> SearchWordItems { get; private set; }
        public WordTable Word { get; set; }

        /// <summary>
        /// 查询所有数据
        /// </summary>
        public void SelectData()
        {
            // Loads only while the flag is set, so repeated calls after the first return without
            // touching the database.
            if (IsAddedToDB && _DB.DatabaseExists())
            {
                var rows = _DB.Rows.GetEnumerator();
                // Cleared first so a reload replaces the list instead of appending duplicates.
                AllWordItems.Clear();
                while (rows.MoveNext())
                {
                    AllWordItems.Add(rows.Current);
                }
                IsAddedToDB = false;
            }
        }

        /// <summary>
        /// 查询所有数据 根据条件
        /// </summary>
        /// <param name="strWhere"></param>
        public void SelectData(string strWhere)
        {
            // Both branches filter AllWordItems, not the database; any other strWhere value leaves
            // every list unchanged.
            if (strWhere == "newword")
            {
                if (_DB.DatabaseExists())
                {
                    
                    // Sorted by WordName, so for new words "cat" and "apple" plus a known word
                    // "dog" the list becomes apple, cat.
                    var item = from newWord in AllWordItems
                               where newWord.WordIsNew
                               orderby newWord.WordName
                               select newWord;

                    NewWordItems.Clear();

                    foreach (var _item in item)
                    {
                        NewWordItems.Add(_item);
                    }

                    // Clearing the flag here also stops a later SelectData() from reloading.
                    IsAddedToDB = false;
                }
            } 
            else if (strWhere == "unit")
            {
                if (_DB.DatabaseExists())
                {
                    var item = from unitItem in AllWordItems
                               select unitItem;

                    // Keeps one WordTable per distinct WordUnit, the first met in AllWordItems
                    // order, so UnitItems lists each unit once through a representative word.
                    IEnumerable<WordTable> w = item.Distinct<WordTable>(new GetUnitsComparer());

                    UnitItems.Clear();

                    foreach (WordTable i in w)
                    {
                        UnitItems.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// 按单元查询单词
        /// </summary>
        /// <param name="strWhere"></param>
        public void SelectUnitWords(string strWhere)
        {
            // Exact, case-sensitive match on WordUnit; results are sorted by WordName.
            if (_DB.DatabaseExists())
            {
                var item = from unitItem in AllWordItems
                           where unitItem.WordUnit == strWhere
                           orderby unitItem.WordName
                           select unitItem;

                UnitWordsItems.Clear();

                foreach (var _item in item)
                {
                    UnitWordsItems.Add(_item);
                }
            }
        }

        /// <summary>
        /// 搜索单词
        /// </summary>
        /// <param name="strWhere"></param>
        public void SearchWords(string strWhere)
        {
            // EndsWith 如果 System.String 对象的结尾与指定的字符串匹配返回true
            // StartsWith 如果 System.String 对象由指定的字符串开头则返回true
            // Contains 如果指定的子字符串与该字符串的子字符串匹配则返回true
            if (_DB.DatabaseExists())
            {
                SearchWordItems.Clear();
                foreach (var _item in AllWordItems)
                {
                    // Case-sensitive prefix match: "ab" finds "about" but not "About", and an
                    // empty strWhere matches every word.
                    if (_item.WordName.StartsWith(strWhere))
                    {
                        SearchWordItems.Add(_item);
                    }
                }
            } 

        }

        /// <summary>
        /// 更新word
        /// </summary>
        /// <param name="source">原对象</param>
        /// <param name="dest">目标对象</param>
        public bool UpdateData(WordTable source, WordTable dest)
        {
            // Matches on WordID alone, so the edited values reach the list entry even if source is
            // a different object.
            var filter = from item in AllWordItems
                         where item.WordID == source.WordID
                         select item;

            foreach (var _item in filter)
            {
                _item.WordName = dest.WordName;
                _item.WordNote = dest.WordNote;
                _item.WordPhoneticSymbol = dest.WordPhoneticSymbol;
                _item.WordExample = dest.WordExample;
                _item.WordUnit = dest.WordUnit;
                _item.WordIsNew = dest.WordIsNew;
                // Stops after the first match; any later entry with the same WordID keeps its old
                // values.
                break;
            }

            // The same dest values are copied onto the object the Rows table returns for source,
            // and SubmitChanges then writes to the database.
            var originalItem = _DB.Rows.GetOriginalEntityState(source);

            originalItem.WordName = dest.WordName;
            originalItem.WordNote = dest.WordNote;
            originalItem.WordPhoneticSymbol = dest.WordPhoneticSymbol;
            originalItem.WordExample = dest.WordExample;
            originalItem.WordUnit = dest.WordUnit;
            originalItem.WordIsNew = dest.WordIsNew;

            _DB.SubmitChanges();

            // Always true when SubmitChanges completes; a failed submit surfaces as an exception
            // instead.
            return true;

        }

        /// <summary>
        /// 往数据库里插入数据
        /// </summary>
        /// <param name="table"></param>
        public bool SaveData(WordTable table)
        {
            // Added to the cached list first, so views bound to AllWordItems show the word without
            // calling SelectData(), which would not reload once the flag is false.
            AllWordItems.Add(table);
            _DB.Rows.InsertOnSubmit(table);
            _DB.SubmitChanges();
            return true;
        }
    }

    /// <summary>
    /// Treats two words as equal when their WordUnit values match, whatever their other fields.
    /// </summary>
    public class GetUnitsComparer : IEqualityComparer<WordTable>
    {

        public bool Equals(WordTable t1, WordTable t2)
        {
            return t1.WordUnit == t2.WordUnit;
        }

        public int GetHashCode(WordTable t)
        {
            return t.ToString().GetHashCode();
        }
    }

}
