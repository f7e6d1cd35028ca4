/*
 * Opens the settings database once and shows a single ErrorViewer window, recreating the window if
 * it has been disposed. ShowCTP reads a shared database path through registry.read_registry_value
 * on every call, but the path only matters while no database is cached. DeleteCTP removes the pane
 * held in ctp. The handlers report the pane's visibility and dock position, the latter through
 * MyUserControl's label.
 */
using ExcelDBTools;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ExcelDna.Integration.CustomUI;
using System.Data.SqlServerCe;



namespace RalroRo
{
    static class CTPManager
    {
        #region Fields
        private const string CNSTregistrysubdir = @"";        
        private static CustomTaskPane ctp;
        private static string _sharedDatabase = "";
        #endregion

        #region PublicMethods

        static DraleTraEntities _excelDb;

        static ErrorViewer ErrorViewer;


        public static void ShowCTP()
        {
            _sharedDatabase = registry.read_registry_value("", "_seltevan5", "", true);

            // A failed open returns null and leaves this null, so the next ShowCTP call tries
            // again.
            if (_excelDb == null)
            {
                _excelDb = util.getSettingsDatabaseConnection(true, _sharedDatabase);

            }

            if (ErrorViewer == null || ErrorViewer.IsDisposed)
            {
                ErrorViewer = new ErrorViewer();
                ErrorViewer.Visible = true;
            }
            else
            {
                ErrorViewer.Visible = true;

            }


        }

        public static void DeleteCTP()
        {
            if (ctp != null)
            {
                ctp.Delete();
                ctp = null;
            }
        }
        #endregion

        #region EventHandlers
        private static void ctp_VisibleStateChange(CustomTaskPane CustomTaskPaneInst)
        {
            System.Windows.Forms.MessageBox.Show("Visibility changed to " + CustomTaskPaneInst.Visible);
        }

        /// <summary>
        /// Assumes the pane's content is a MyUserControl, and any other content makes the cast
        /// throw.
        /// </summary>
        private static void ctp_DockPositionStateChange(CustomTaskPane CustomTaskPaneInst)
        {
            ((MyUserControl)ctp.ContentControl).TheLabel.Text = "Moved to " + CustomTaskPaneInst.DockPosition.ToString();
        }

        /// <summary>
        /// COM-visible because task pane content controls are handed to the host through COM.
        /// </summary>
        [ComVisible(true)]
        public class MyUserControl : UserControl
        {
            public Label TheLabel;

            public MyUserControl()
            {
                System.Windows.Forms.MessageBox.Show("hi");
                TheLabel = new Label();

                TheLabel.Text = "My First CTP!";
                TheLabel.Location = new System.Drawing.Point(20, 20);
                TheLabel.Size = new System.Drawing.Size(200, 60);
                this.Controls.Add(TheLabel);
            }

        }
        #endregion
    }
}
