/*
 * The constructor only stores the file, password and target folder; once the form is first shown,
 * OnShown calls IO.ExtractZipFile with them on the UI thread and closes the form when that call
 * returns.
 */
namespace EvroTra
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog shown while a ZIP file is extracted.
    /// </summary>
    public class ZipDlg : Form
    {
        private string m_file;
        private string m_password;
        private string m_outFolder;

        public ZipDlg(string file, string password, string outFolder, string title)
        {
            m_file = file;
            m_password = password;
            m_outFolder = outFolder;
            Text = title;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            IO.ExtractZipFile(m_file, m_password, m_outFolder);
            // If IO.ExtractZipFile throws, this line is not reached and the form stays open.
            Close();
        }
    }
}
