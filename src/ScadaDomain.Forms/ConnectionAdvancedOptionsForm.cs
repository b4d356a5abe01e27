/*
 * Builds a fixed-size modal dialog with four text rows for the field-name and date/time prefixes
 * and suffixes, plus OK and Cancel buttons. The rows are laid out inside a panel by
 * CitectConnectionControl.AddField. Callers set the four properties before showing the dialog and
 * read them back afterwards. The properties read and write the text boxes directly, so nothing is
 * kept apart from the controls. Each button carries a DialogResult, so clicking it ends ShowDialog
 * with that result.
 */
namespace Syrofen.ScadaDomain.Forms {
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Edits the prefixes and suffixes that a connection puts around field names and date/time values in SQL.
    /// </summary>
    public class ConnectionAdvancedOptionsForm : Form {
        readonly TextBox m_fieldnamePrefix = new TextBox();
        readonly TextBox m_fieldnameSuffix = new TextBox();
        readonly TextBox m_dateTimePrefix = new TextBox();
        readonly TextBox m_dateTimeSuffix = new TextBox();

        public ConnectionAdvancedOptionsForm() {
            Text = "Advanced Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(310, 160);
            // The panel is 110 high, enough for rows 0 to 3 at 28-pixel spacing (the last field
            // ends at y 104 inside it); the buttons at y 125 sit below it in the 160-high client
            // area.
            Panel fields = new Panel { Location = new Point(10, 10), Size = new Size(300, 110) };
            CitectConnectionControl.AddField(fields, "Field name prefix:", m_fieldnamePrefix, 0);
            CitectConnectionControl.AddField(fields, "Field name suffix:", m_fieldnameSuffix, 1);
            CitectConnectionControl.AddField(fields, "Date/time prefix:", m_dateTimePrefix, 2);
            CitectConnectionControl.AddField(fields, "Date/time suffix:", m_dateTimeSuffix, 3);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(140, 125) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(225, 125) };
            Controls.AddRange(new Control[] { fields, ok, cancel });
            // These map Enter to OK and Esc to Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string FieldnamePrefix {
            get { return m_fieldnamePrefix.Text; }
            set { m_fieldnamePrefix.Text = value; }
        }

        public string FieldnameSuffix {
            get { return m_fieldnameSuffix.Text; }
            set { m_fieldnameSuffix.Text = value; }
        }

        public string DateTimePrefix {
            get { return m_dateTimePrefix.Text; }
            set { m_dateTimePrefix.Text = value; }
        }

        public string DateTimeSuffix {
            get { return m_dateTimeSuffix.Text; }
            set { m_dateTimeSuffix.Text = value; }
        }
    }
}
