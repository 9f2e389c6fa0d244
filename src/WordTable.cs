/*
 * Maps a word record with name, note, phonetic symbol, example, unit and a new-word flag to a LINQ
 * to SQL table, one column per public property. Each setter compares the incoming value with its
 * backing field and, only on a real change, raises PropertyChanging, stores the value, then raises
 * PropertyChanged. A DataContext or bound UI can use these two events to track edits to an entity.
 */
using System;
using System.Data.Linq;
using System.ComponentModel; 
using System.Data.Linq.Mapping;

namespace VocabularyApp
{
    /// <summary>
    /// With no Name given, the table takes the class name, and each bare Column attribute maps to a
    /// column named after its property.
    /// </summary>
    [Table]
    public class WordTable : INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// No Column sets Storage, so LINQ to SQL fills these fields through the public setters,
        /// which also raise the change events.
        /// </summary>
        int _wordId;
        string _wordName;
        string _wordNote;
        string _wordPhoneticSymbol;
        string _wordExample;
        string _wordUnit;
        bool _wordIsNew;

        //Id: INTEGER PRIMARY KEY NOT NULL
        [Column(IsPrimaryKey = true, IsDbGenerated = true,DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]        
        public Int32 WordID
        {
            // The database assigns this identity value, and AutoSync.OnInsert copies it back into
            // the property after an inserted row is submitted, so a new entity reads 0 until then.
            get
            {
                return _wordId;
            }
            set
            {
                // The equality guard means assigning the current value raises no events and marks
                // nothing as changed.
                if (_wordId != value)
                {                   
                    // Changing fires before the field is overwritten so listeners still see the
                    // old value, and Changed fires after it so they read the new one.
                    NotifyPropertyChanging("WordID");
                    _wordId = value;
                    NotifyPropertyChanged("WordID");
                }
            }
        }

        // Name
        [Column]
        public string WordName
        {
            get
            {
                return _wordName;
            }
            set
            {
                // String != compares contents, so an equal string raises nothing, while null and
                // an empty string count as different.
                if (_wordName != value)
                {
                    NotifyPropertyChanging("WordName");
                    _wordName = value;
                    NotifyPropertyChanged("WordName");
                }
            }
        }

        // Note
        [Column]
        public string WordNote
        {
            get
            {
                return _wordNote;
            }
            set
            {
                if (_wordNote != value)
                {
                    NotifyPropertyChanging("WordNote");
                    _wordNote = value;
                    NotifyPropertyChanged("WordNote");
                }
            }
        }

        // 音标
        [Column]
        public string WordPhoneticSymbol
        {
            get
            {
                return _wordPhoneticSymbol;
            }
            set
            {
                if (_wordPhoneticSymbol != value)
                {
                    NotifyPropertyChanging("WordPhoneticSymbol");
                    _wordPhoneticSymbol = value;
                    NotifyPropertyChanged("WordPhoneticSymbol");
                }
            }
        }
        
        [Column]
        public string WordExample
        {
            get
            {
                return _wordExample;
            }
            set
            {
                if (_wordExample != value)
                {
                    NotifyPropertyChanging("WordExample");
                    _wordExample = value;
                    NotifyPropertyChanged("WordExample");
                }
            }
        }

        [Column]
        public string WordUnit
        {
            get
            {
                return _wordUnit;
            }
            set
            {
                if (_wordUnit != value)
                {
                    NotifyPropertyChanging("WordUnit");
                    _wordUnit = value;
                    NotifyPropertyChanged("WordUnit");
                }
            }
        }
        
        [Column]
        public bool WordIsNew
        {
            get
            {
                return _wordIsNew;
            }
            set
            {
                // The field starts false, so setting false on a new object raises no events.
                if (_wordIsNew != value)
                {
                    NotifyPropertyChanging("WordIsNew");
                    _wordIsNew = value;
                    NotifyPropertyChanged("WordIsNew");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // Used to notify that a property changed
        private void NotifyPropertyChanged(String propertyName)
        {
            // With no subscribers the event is null and the notification is skipped.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        // Used to notify that a property is about to change
        private void NotifyPropertyChanging(String propertyName)
        {
            // This is the event INotifyPropertyChanging requires, raised before each field write.
            if (null != PropertyChanging)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
