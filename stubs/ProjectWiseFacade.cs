// Stand-in for the maker's ProjectWise facade (Syrofen.ProjectWiseFacade, Syrofen.Framework.ProjectWiseFacade).
// ProjectWise is a document server that is not here: the file proxy serves local files and the open dialog is
// the ordinary OpenFileDialog.
namespace Syrofen.ProjectWiseFacade {
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// A file that may live on a document server, with the local copy the program reads.
    /// </summary>
    public interface IFileProxy {
        string LocalFileName { get; }
        string Serialize();
        void EnsureFileIsUpToDate();
    }

    /// <summary>
    /// A local file; the empty proxy has no file. Its serialized form is the file's path.
    /// </summary>
    public class LocalFileProxy : IFileProxy {
        public LocalFileProxy() {
        }

        public LocalFileProxy(string localFileName) {
            LocalFileName = localFileName;
        }

        public string LocalFileName { get; private set; }

        public string Serialize() {
            return LocalFileName ?? string.Empty;
        }

        public void EnsureFileIsUpToDate() {
            if (LocalFileName != null && !File.Exists(LocalFileName)) {
                throw new FileNotFoundException("Could not find file '" + LocalFileName + "'.", LocalFileName);
            }
        }

        public override string ToString() {
            return Serialize();
        }
    }

    /// <summary>
    /// Lets the user choose a file and hands it back as a proxy.
    /// </summary>
    public class OpenFileWrapper {
        readonly OpenFileDialog m_dialog = new OpenFileDialog();

        public bool CheckFileExists { set { m_dialog.CheckFileExists = value; } }
        public bool CheckPathExists { set { m_dialog.CheckPathExists = value; } }
        public string DefaultExt { set { m_dialog.DefaultExt = value; } }
        public string Filter { set { m_dialog.Filter = value; } }
        public bool ShowReadOnly { set { m_dialog.ShowReadOnly = value; } }
        public string Title { set { m_dialog.Title = value; } }
        public IFileProxy FileProxy { get; private set; }

        public DialogResult ShowPrompt(IWin32Window owner, bool useProjectWise) {
            DialogResult result = m_dialog.ShowDialog(owner);
            FileProxy = result == DialogResult.OK ? new LocalFileProxy(m_dialog.FileName) : null;
            return result;
        }
    }
}

namespace Syrofen.Framework.ProjectWiseFacade {
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A small window that says what is being done while the program is busy.
    /// </summary>
    public static class NonModalProgress {
        static Form s_window;

        public static void ShowBusyAnimation(string message) {
            HideBusyAnimation();
            s_window = new Form { Text = message, FormBorderStyle = FormBorderStyle.FixedToolWindow, ShowInTaskbar = false,
                                  StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(240, 50), TopMost = true };
            s_window.Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            s_window.Show();
            s_window.Refresh();
        }

        public static void HideBusyAnimation() {
            if (s_window != null) {
                s_window.Dispose();
                s_window = null;
            }
        }
    }
}
