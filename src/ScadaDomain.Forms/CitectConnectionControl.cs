/*
 * Lays out four labelled inputs for server, user name, password and period, and exposes each as a
 * property that reads or writes the control directly, so the values live only in the controls.
 * ValidateConnectionInput accepts any non-empty server name; otherwise it shows a message and
 * moves focus to the server field. ConnectionAdvancedOptionsForm also uses the static AddField
 * helper to lay out its own rows.
 */
namespace Syrofen.ScadaDomain.Forms {
    using System.Drawing;
    using System.Windows.Forms;
    using Syrofen.Support.Library;

    /// <summary>
    /// Edits the server, user, password and period of a Citect connection.
    /// </summary>
    public class CitectConnectionControl : UserControl {
        readonly TextBox m_serverName = new TextBox();
        readonly TextBox m_userName = new TextBox();
        readonly TextBox m_password = new TextBox { PasswordChar = '*' };
        /// <summary>
        /// Maximum is raised so any non-negative int fits; Minimum stays at the NumericUpDown
        /// default of 0, so setting Period below 0 throws ArgumentOutOfRangeException.
        /// </summary>
        readonly NumericUpDown m_period = new NumericUpDown { Maximum = int.MaxValue };

        public CitectConnectionControl() {
            AddField(this, "Server:", m_serverName, 0);
            AddField(this, "User name:", m_userName, 1);
            AddField(this, "Password:", m_password, 2);
            AddField(this, "Period (s):", m_period, 3);
        }

        /// <summary>
        /// Stored only; nothing in this control reads it.
        /// </summary>
        public ConnectionMode ConnectionMode { get; set; }

        public string ServerName {
            get { return m_serverName.Text; }
            set { m_serverName.Text = value; }
        }

        public string UserName {
            get { return m_userName.Text; }
            set { m_userName.Text = value; }
        }

        public string Password {
            get { return m_password.Text; }
            set { m_password.Text = value; }
        }

        public int Period {
            get { return (int)m_period.Value; }
            set { m_period.Value = value; }
        }

        public bool ValidateConnectionInput() {
            // Only emptiness is checked, so a server name of a single space passes.
            if (ServerName.Length > 0) {
                return true;
            }
            MessageBox.Show(this, TextManager.Current["hs.EnterServerName"], TextManager.Current["hs.ValidateMissingInputCaption"]);
            m_serverName.Focus();
            return false;
        }

        /// <summary>
        /// Puts a labelled field on the given row of a parent.
        /// </summary>
        internal static void AddField(Control parent, string text, Control field, int row) {
            // Rows are 28 pixels apart, and each label sits 3 pixels lower than its field. For
            // example, row 2 puts the label at y 59 and a 180x20 field at x 110, y 56.
            parent.Controls.Add(new Label { Text = text, Location = new Point(0, 3 + row * 28), AutoSize = true });
            field.SetBounds(110, row * 28, 180, 20);
            parent.Controls.Add(field);
        }
    }
}
