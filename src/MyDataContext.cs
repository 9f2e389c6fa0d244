/*
 * LINQ to SQL context over the Word.sdf database in isolated storage, with one table, Rows, mapped
 * to WordTable; creating an instance connects through ConnectionStr.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace VocabularyApp
{
    public class MyDataContext : DataContext
    {
        // 指定连接字符串，可使用值“isostore:/”组合称为 isolated storage 的特殊路径。
        public const string ConnectionStr = "Data Source=isostore:/Word.sdf";
        // 构造函数，初始化数据库的路径。
        public MyDataContext() : base(ConnectionStr)
        { }

        // Word.sdf 数据库包含一个表，即 Rows 表，我们在这里声明它。
        public Table<WordTable> Rows;
    }
}
