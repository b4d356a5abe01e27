// Stand-in for the maker's Windows Forms library (Syrofen.Framework.Windows.Forms.Library): only the members the dialog calls.
namespace Syrofen.Framework.Windows.Forms.Library {
    using System;
    using System.Collections;
    using System.Windows.Forms;

    /// <summary>
    /// An object that can be renamed.
    /// </summary>
    public interface IEditNamable {
        string Name { get; set; }
    }

    /// <summary>
    /// The view that shows and edits the items of an ExtendedTreeView.
    /// </summary>
    public interface IUpdateSource {
        object CallBackUpdate(object source, string name, out bool validated);
        void ShowNewSource(object source);
        object UpdateName(object source, string newName, string oldName);
    }

    public static class MessageBoxLibrary {
        public static DialogResult ShowWarning(IWin32Window owner, string text, string caption, string helpFile, string helpTopic) {
            return MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                   MessageBoxDefaultButton.Button1, 0, helpFile, helpTopic);
        }
    }

    /// <summary>
    /// A tree of named items kept in a dictionary; the update source writes the shown item back before
    /// the selection leaves it, shows the new one, and renames.
    /// </summary>
    public class ExtendedTreeView : TreeView {
        IDictionary m_items;
        string m_newNameTemplate;
        IUpdateSource m_updateSource;

        public void Initialize(IDictionary items, string newNameTemplate, IUpdateSource updateSource) {
            m_items = items;
            m_newNameTemplate = newNameTemplate;
            m_updateSource = updateSource;
        }

        public void LoadData(ICollection names) {
            ArrayList sortedNames = new ArrayList(names);
            sortedNames.Sort();
            Nodes.Clear();
            foreach (string name in sortedNames) {
                Nodes.Add(name);
            }
        }

        /// <summary>
        /// The template filled with the first number that no item's name has.
        /// </summary>
        public string CreateNewName() {
            int number = 1;
            while (m_items.Contains(string.Format(m_newNameTemplate, number))) {
                number++;
            }
            return string.Format(m_newNameTemplate, number);
        }

        public void Add(string name, object item, bool select) {
            m_items.Add(name, item);
            TreeNode node = Nodes.Add(name);
            if (select) {
                SelectedNode = node;
            }
        }

        public void Rename() {
            if (SelectedNode != null) {
                SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// Adds a copy of the selected item, with what the update source shows, under a new name.
        /// </summary>
        public void Duplicate() {
            if (SelectedNode == null) {
                return;
            }
            string name = CreateNewName();
            bool validated;
            object copy = m_updateSource.CallBackUpdate(((ICloneable)m_items[SelectedNode.Text]).Clone(), name, out validated);
            if (validated) {
                Add(name, copy, true);
            }
        }

        public void Remove() {
            if (SelectedNode != null) {
                m_items.Remove(SelectedNode.Text);
                SelectedNode.Remove();
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e) {
            if (SelectedNode != null && m_items.Contains(SelectedNode.Text)) {
                bool validated;
                m_updateSource.CallBackUpdate(m_items[SelectedNode.Text], SelectedNode.Text, out validated);
                e.Cancel = !validated;
            }
            base.OnBeforeSelect(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e) {
            if (e.Node != null) {
                m_updateSource.ShowNewSource(m_items[e.Node.Text]);
            }
            base.OnAfterSelect(e);
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e) {
            if (e.Label != null) {
                e.CancelEdit = e.Label.Length == 0 || m_items.Contains(e.Label)
                    || m_updateSource.UpdateName(m_items[e.Node.Text], e.Label, e.Node.Text) == null;
            }
            base.OnAfterLabelEdit(e);
        }
    }
}
