// Stand-in for the phone's LINQ to SQL on SQL CE (System.Data.Linq, System.Data.Linq.Mapping): the rows
// live in SQLite, through Microsoft.Data.Sqlite, in the application's isolated storage.
using System.Collections;
using System.Data.Linq.Mapping;
using System.IO.IsolatedStorage;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace System.Data.Linq
{
    /// <summary>
    /// Keeps table rows in SQLite, on a copy of a file in isolated storage. The DataContext
    /// constructor gives each Table&lt;T&gt; field a table. A read loads every row and tracks it by
    /// key with its original values. SubmitChanges inserts the queued rows and updates the changed
    /// ones, then writes the file back.
    /// </summary>
    public class DataContext
    {
        private readonly string _File;
        private readonly List<ITable> _Tables = new List<ITable>();

        // "Data Source=isostore:/Name.sdf" names the file Name.sdf of the isolated store
        public DataContext(string fileOrConnection)
        {
            _File = fileOrConnection.Split("isostore:")[1];
            foreach (FieldInfo field in GetType().GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Table<>)))
            {
                var table = (ITable)Activator.CreateInstance(field.FieldType, true);
                table.Context = this;
                _Tables.Add(table);
                field.SetValue(this, table);
            }
        }

        public bool DatabaseExists()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.FileExists(_File);
            }
        }

        public void SubmitChanges()
        {
            Use(connection => _Tables.ForEach(table => table.Submit(connection)), true);
        }

        // SQLite needs a path: works on a copy of the stored file, and writes it back when save is true
        internal void Use(Action<SqliteConnection> work, bool save)
        {
            string path = Path.GetTempFileName();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (Stream file = store.OpenFile(_File, FileMode.Open), copy = File.Create(path))
                {
                    file.CopyTo(copy);
                }
                using (var connection = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
                {
                    connection.Open();
                    work(connection);
                }
                if (save)
                {
                    using (Stream copy = File.OpenRead(path), file = store.CreateFile(_File))
                    {
                        copy.CopyTo(file);
                    }
                }
            }
            File.Delete(path);
        }
    }

    internal interface ITable
    {
        DataContext Context { set; }
        void Submit(SqliteConnection connection);
    }

    // The rows of table T, one instance per key, each kept with its original column values
    public sealed class Table<T> : IEnumerable<T>, ITable
    {
        private static readonly PropertyInfo[] Columns = typeof(T).GetProperties().Where(p => p.IsDefined(typeof(ColumnAttribute))).ToArray();
        private static readonly PropertyInfo Key = Columns.First(p => p.GetCustomAttribute<ColumnAttribute>().IsPrimaryKey);
        private static readonly string Name = typeof(T).GetCustomAttribute<TableAttribute>().Name ?? typeof(T).Name;
        private readonly Dictionary<object, T> _Rows = new Dictionary<object, T>();
        private readonly Dictionary<object, object[]> _Originals = new Dictionary<object, object[]>(ReferenceEqualityComparer.Instance);
        private readonly List<T> _Inserts = new List<T>();

        private Table() { }

        public DataContext Context { private get; set; }

        /// <summary>
        /// Loads the whole table each time, so a LINQ query filters in memory, where the library
        /// translates the query to SQL.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            var rows = new List<T>();
            Context.Use(connection =>
            {
                using (SqliteDataReader reader = Command(connection, "SELECT * FROM " + Name, new PropertyInfo[0], default).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (!_Rows.TryGetValue(Convert.ChangeType(reader[Key.Name], Key.PropertyType), out T row))
                        {
                            row = Activator.CreateInstance<T>();
                            foreach (PropertyInfo column in Columns)
                            {
                                column.SetValue(row, reader[column.Name] is DBNull ? null : Convert.ChangeType(reader[column.Name], column.PropertyType));
                            }
                            Track(row);
                        }
                        rows.Add(row);
                    }
                }
            }, false);
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void InsertOnSubmit(T entity)
        {
            _Inserts.Add(entity);
        }

        public T GetOriginalEntityState(T entity)
        {
            T original = Activator.CreateInstance<T>();
            for (int i = 0; i < Columns.Length; i++)
            {
                Columns[i].SetValue(original, _Originals[entity][i]);
            }
            return original;
        }

        // INSERTs the new rows, reading the generated key back, and UPDATEs the changed ones by key
        void ITable.Submit(SqliteConnection connection)
        {
            PropertyInfo[] values = Columns.Where(c => c != Key).ToArray();
            foreach (T row in _Inserts)
            {
                string sql = $"INSERT INTO {Name} ({string.Join(", ", values.Select(c => c.Name))}) VALUES ({string.Join(", ", values.Select(c => "@" + c.Name))}); SELECT last_insert_rowid()";
                Key.SetValue(row, Convert.ChangeType(Command(connection, sql, values, row).ExecuteScalar(), Key.PropertyType));
                Track(row);
            }
            _Inserts.Clear();
            foreach (T row in _Rows.Values.Where(r => !Values(r).SequenceEqual(_Originals[r])))
            {
                // Updates by key alone, with no check against the original values as the library's
                // optimistic concurrency does, and this table offers no DeleteOnSubmit.
                string sql = $"UPDATE {Name} SET {string.Join(", ", values.Select(c => c.Name + " = @" + c.Name))} WHERE {Key.Name} = @{Key.Name}";
                Command(connection, sql, Columns, row).ExecuteNonQuery();
                _Originals[row] = Values(row);
            }
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, PropertyInfo[] columns, T row)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (PropertyInfo column in columns)
            {
                command.Parameters.AddWithValue("@" + column.Name, column.GetValue(row) ?? DBNull.Value);
            }
            return command;
        }

        private static object[] Values(T row)
        {
            return Columns.Select(c => c.GetValue(row)).ToArray();
        }

        private void Track(T row)
        {
            _Rows[Key.GetValue(row)] = row;
            _Originals[row] = Values(row);
        }
    }
}

namespace System.Data.Linq.Mapping
{
    public sealed class TableAttribute : Attribute
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Only IsPrimaryKey is read here; each column takes its property's name, and DbType, CanBeNull
    /// and the other settings are ignored.
    /// </summary>
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
        public string DbType { get; set; }
        public bool CanBeNull { get; set; }
        public AutoSync AutoSync { get; set; }
    }

    public enum AutoSync { OnInsert }
}
