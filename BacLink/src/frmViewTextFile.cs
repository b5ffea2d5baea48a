/*
 * Shows the conversion log file in a multiline text box when the form loads, cutting the text to
 * its first 10,000 characters when the file is large; the single button closes the form.
 */
using System;
using System.Diagnostics;
using System.IO;
using TorroTec;
using TorroTec.TorroTec_Resources;

namespace BacLink
{
    internal partial class frmViewTextFile : FormTemplate
    {
        [DebuggerNonUserCode()]
        public frmViewTextFile() : base()
        {
            InitializeComponent();
        }

        private void cmdAction_Click(object eventSender, EventArgs eventArgs)
        {
            Close();
        }

        private void frmViewTextFile_Load(object eventSender, EventArgs eventArgs)
        {
            try
            {
                // read file only partially if it is big
                bool bigFile = false;
                string sBuf;
                if (File.Exists(Globals.ApplicationPath + Globals.BaclinkLogFileName) == true)
                {
                    var fi = new FileInfo(Globals.ApplicationPath + Globals.BaclinkLogFileName);
                    // Size is checked in bytes here and in characters below, and the text is cut
                    // only when both exceed 10,000; a 12,000-byte file holding 12,000 characters
                    // shows its first 10,000 followed by a line break and "...".
                    if (fi.Length > 10000L)
                        bigFile = true;
                    // The whole file is read before cutting, so the limit only bounds what the
                    // text box shows.
                    using (var sr = new StreamReader(Globals.ApplicationPath + Globals.BaclinkLogFileName))
                    {
                        sBuf = sr.ReadToEnd();
                        if (bigFile == true && sBuf.Length > 10000)
                            sBuf = sBuf.Substring(0, 10000) + "\r\n...";
                    }

                    txtTextFile.Text = sBuf;
                }
            }
            catch (Exception ex)
            {
                bool hasMore = false;
                // Read and access errors go to the shared handler rather than escaping the Load
                // event.
                MainModule.SystemErrorHandler(ex, "frmViewTextFile_Load", "frmViewTextFile", false, ref hasMore);
            }
        }

        #region Initialization

        protected override void ApplyTranslations()
        {
            cmdAction.Text = "E&xit";
            this.Text = Resources.BacLinkLog;
        }

        #endregion
    }
}
