// Stand-in for the maker's support library (Syrofen.Support.Library): only the members the dialog and the domain call.
namespace Syrofen.Support.Library {
    using System;
    using System.Collections;
    using System.IO;

    /// <summary>
    /// The product's texts, read from the lines "key=text" of Strings.txt beside the program.
    /// A key with no text is its own text.
    /// </summary>
    public class TextManager {
        static TextManager s_current;
        readonly Hashtable m_texts = new Hashtable();

        TextManager(string fileName) {
            foreach (string line in File.ReadAllLines(fileName)) {
                int separator = line.IndexOf('=');
                if (separator > 0) {
                    m_texts[line.Substring(0, separator)] = line.Substring(separator + 1);
                }
            }
        }

        public static TextManager Current {
            get {
                if (s_current == null) {
                    s_current = new TextManager(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Strings.txt"));
                }
                return s_current;
            }
        }

        public string this[string key] {
            get { return (string)m_texts[key] ?? key; }
        }

        public string this[string key, params object[] args] {
            get { return string.Format(this[key], args); }
        }
    }

    public static class ProcessLibrary {
        public static bool IsRunningAs64Bit {
            get { return IntPtr.Size == 8; }
        }
    }

    public static class OleDbLibrary {
        /// <summary>
        /// A 64-bit process has no Jet 4.0 provider: it takes the ACE provider instead.
        /// </summary>
        public static string FixupOleDbJetConnectionStringsIfX64(string connectionString) {
            return ProcessLibrary.IsRunningAs64Bit
                ? connectionString.Replace("Microsoft.Jet.OLEDB.4.0", "Microsoft.ACE.OLEDB.12.0")
                : connectionString;
        }
    }
}
