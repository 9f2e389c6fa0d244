/*
 * Holds a settable data context, null until assigned, and lazily creates one shared MainViewModel
 * instance.
 */
namespace VocabularyApp
{
    public partial class MainViewModel
    {
        private MyDataContext _DB = null;

        public MyDataContext DB
        {
            get { return _DB; }
            set { _DB = value; }
        }

        private static MainViewModel _Instance = null;
        public static MainViewModel GetInstance()
        {
            // The first call constructs the instance, and every later call returns that same
            // object.
            if (_Instance == null)
            {
                _Instance = new MainViewModel();
            }
            return _Instance;
        }

    }
}
