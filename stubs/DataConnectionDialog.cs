// Stand-in for Microsoft.Data.ConnectionUI.DataConnectionDialog, which no package registry serves:
// the user fills in the connection properties of the provider that the configuration chose.
namespace Microsoft.Data.ConnectionUI {
    using System;
    using System.Data.Common;
    using System.Drawing;
    using System.Windows.Forms;

    public class DataConnectionDialog : Form {
        readonly PropertyGrid m_properties = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

        /// <summary>
        /// How Show asks the user; a test answers in its place.
        /// </summary>
        public static Func<DataConnectionDialog, DialogResult> Prompt = dialog => dialog.ShowDialog();

        public DataConnectionDialog() {
            Text = "Connection Properties";
            ClientSize = new Size(400, 360);
            StartPosition = FormStartPosition.CenterParent;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(230, 8) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(315, 8) };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            Controls.AddRange(new Control[] { m_properties, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The chosen provider's connection-string builder, whose properties the user fills in.
        /// </summary>
        public DbConnectionStringBuilder ConnectionStringBuilder {
            get { return (DbConnectionStringBuilder)m_properties.SelectedObject; }
            set { m_properties.SelectedObject = value; }
        }

        public string ConnectionString {
            get { return ConnectionStringBuilder.ConnectionString; }
        }

        public static DialogResult Show(DataConnectionDialog dialog) {
            return dialog.DialogResult = Prompt(dialog);
        }
    }
}
