/*
 * Builds a fixed-size modal dialog with a prompt, one text box and OK and Cancel buttons, and
 * returns the button that closed it. The caller's string fills the text box and gets back whatever
 * is typed, whatever the result, so Cancel overwrites it too. An optional validation runs from the
 * closing event, and only for OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ExcelDBTools
{
    /// <summary>
    /// Checks a typed value: "" accepts it, any other text is the reason it is refused.
    /// </summary>
    public delegate string InputBoxValidation(string value);

    /// <summary>
    /// Asks the user for one value; OK keeps the dialog open while the validation refuses.
    /// </summary>
    public static class InputBox
    {
        public static DialogResult Show(string title, string prompt, ref string value)
        {
            // Without validation, any text is accepted on OK.
            return Show(title, prompt, ref value, null);
        }

        public static DialogResult Show(string title, string prompt, ref string value, InputBoxValidation validation)
        {
            using (var form = new Form { Text = title, ClientSize = new Size(420, 110), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen, MinimizeBox = false, MaximizeBox = false })
            {
                var label = new Label { Text = prompt, Location = new Point(9, 9), AutoSize = true };
                var textBox = new TextBox { Text = value, Location = new Point(12, 36), Width = 396 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(252, 72) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(333, 72) };
                form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (validation != null)
                {
                    form.FormClosing += (sender, e) =>
                    {
                        // Cancel, Escape or the title bar's close button skip validation, so the
                        // dialog can be left without a valid value.
                        if (form.DialogResult != DialogResult.OK) { return; }
                        string error = validation(textBox.Text);
                        if (error != "")
                        {
                            MessageBox.Show(form, error, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Cancelling the close keeps the dialog open with the typed text, so
                            // the user can correct it and press OK again.
                            e.Cancel = true;
                        }
                    };
                }
                DialogResult result = form.ShowDialog();
                value = textBox.Text;
                return result;
            }
        }
    }
}
