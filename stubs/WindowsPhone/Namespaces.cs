// Stand-in for the phone's namespaces that src/ names only in a using: declared empty, and compiled
// into VocabularyApp too, since a namespace without types is not seen from another assembly.
namespace System.Windows.Ink { }
namespace System.Windows.Media.Animation { }
namespace System.Windows.Documents { }
