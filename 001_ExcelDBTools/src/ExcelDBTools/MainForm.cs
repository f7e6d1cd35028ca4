/*
 * Main window of a tool that keeps data connections (SQL Server, ODBC, Excel) and the SQL
 * functions built on them in a settings database reached through a DraleTraEntities context, and
 * that registers an Excel add-in file in the current user's registry. MainForm_Load runs startup
 * behind a splash screen: it checks the online version service, opens the settings database,
 * registers the add-in and loads both grids, with _initialize set so handlers can ignore changes
 * made while loading. Selecting a connection row leads through RowStateChanged to setSelectedRow,
 * which shows only that connection type's properties page and fills its pick list through
 * fillConnectionList. The functions grid opens editor forms that share the same context, and
 * closing any editor reloads the grids. Messages go through BelmeTo.error_handler into a shared
 * list that the timer copies into the message center, while setStatus drives the status strip
 * during long operations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ExcelDBTools.SeltevanRegistration;
using RalroRo;

namespace ExcelDBTools
{
public partial class MainForm : Form
    {
        #region variable declaration

        private ExcelDBTools.SeltevanRegistration.seltevan_product_registration registration; 

        /// <summary>
        /// Key passed to the version check in MainForm_Load along with the machine fingerprint and
        /// assembly version.
        /// </summary>
        private const string CNSTkey = "YOUR_REGISTRATION_KEY";

        private const string CNSTregistrysubdir = "";

        private string _sharedDatabase = "";


        #region variables gotten from override file or shared database

        /// <summary>
        /// Filters the connections grid and the functions grid's connection list, and is stamped on
        /// every connection added through the navigator, so only rows carrying this id are seen or
        /// created here.
        /// </summary>
        private string _thisUserId = "all";

        private string _assemblyVersion = "";

      
        private short _maxDBtimeout = 9999;

        private int _timeout = 60;

        /// <summary>
        /// Cache of table schemas keyed by connectionId, filled the first time a function opens in
        /// the query builder and reused on later opens; BTresetDatabase_Click empties it.
        /// </summary>
        public List<openedConnectionsSchemas> _openedConnectionSchemas = new List<openedConnectionsSchemas>();

        /// <summary>
        /// Chooses which add-in file util.getExcelDNAlocation returns; it stays true until
        /// RBbitness_CheckedChanged stores the user's choice.
        /// </summary>
        private bool _32bitOffice = true;

        #endregion

        #region variables set at load and not changed throughout

        private const short CNSTattemtsAllowed = 20;

        #endregion

        #region registration

        private bool _othererror;

        private int _PGregistrationid;

        /// <summary>
        /// MainForm_Load opens the GettingStarted window only when this equals 1.
        /// </summary>
        private int _PGdisplayIntroductionScreen;

        /// <summary>
        /// Handed unchanged to each AddSql query builder that is opened.
        /// </summary>
        private int _PGdisplaywarningcloseExcel;

        private short _PGattempts;

        private string _PGexiskey = "";

        /// <summary>
        /// Compared with the string "1" in setSharedDatabaseButtons; any other value hides the
        /// shared-database controls.
        /// </summary>
        private string _PGsharedDatabaseAllowed = "0";

        private DateTime _PGexpirationDate = DateTime.Now;

        private List<ExcelDBTools.SeltevanRegistration.world_country> countries = new List<ExcelDBTools.SeltevanRegistration.world_country>();

        private List<ExcelDBTools.SeltevanRegistration.us_state> states = new List<ExcelDBTools.SeltevanRegistration.us_state>();

        #endregion

        #region screen

        private const string CNSTprogname = "Seltevan Excel DB Tools ";

        /// <summary>
        /// Shown as the text of the website link label during load.
        /// </summary>
        private const string CNSTwebsite = "www.tools-site.example";



        #endregion

        #region current objects

        /// <summary>
        /// Settings database context shared by both grids, their combo lists and the editor forms;
        /// BTresetDatabase_Click replaces it, and a null here makes the grid loaders throw into
        /// their catch handlers.
        /// </summary>
        private DraleTraEntities _db;

        /// <summary>
        /// Result of the version service call; null when the internet check failed, which also
        /// skips the new-version window.
        /// </summary>
        private ExcelDBTools.SeltevanRegistration.MachineProductUsage _MachineProductUsage; 

        /// <summary>
        /// True from the start of MainForm_Load until the form is shown, so
        /// RBbitness_CheckedChanged ignores radio changes made while loading.
        /// </summary>
        private bool _initialize;

        private bool _reloadCMBs;

        /// <summary>
        /// Connection of the last selected grid row; the property pages, the Excel file button and
        /// fillConnectionList all read and write it.
        /// </summary>
        private dataConnections _selectedConnection;

        /// <summary>
        /// Function row whose Action button was clicked last, saved before its editor opens.
        /// </summary>
        private sqlHdr _selectedSqlHdr;

 
        /// <summary>
        /// Query builder opened last; the field is replaced each time a new one opens.
        /// </summary>
        private AddSql _addSql = null;


        #endregion

        #region controls

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripProgressBar ToolStripProgressBar1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.BindingSource DataConnectionsBindingSource;
        private System.Windows.Forms.GroupBox GBconnectionproperties;
        private System.Windows.Forms.Label LBconnectionname;
        private System.Windows.Forms.TabPage TBPconnectionsExcel;
        private System.Windows.Forms.GroupBox GBexcelparamters;
        private System.Windows.Forms.ComboBox CMBworkbook;
        private System.Windows.Forms.Button BTtestExcelConnection;
        private System.Windows.Forms.CheckBox CBfirstExcelRowContainsColumnNames;
        private System.Windows.Forms.Label LBselectedExcelFileName;
        private System.Windows.Forms.Label LBexcelfilename;
        private System.Windows.Forms.Button BTexcelfilename;
        private System.Windows.Forms.TabPage TBPconnectionsFlatFile;
        private System.Windows.Forms.Label LBflatfilename;
        private System.Windows.Forms.GroupBox GBflatfileparameters;
        internal System.Windows.Forms.TextBox TBtextqualifier;
        internal System.Windows.Forms.Label Label18;
        internal System.Windows.Forms.GroupBox GBselectflatfiledelimiters;
        internal System.Windows.Forms.TextBox TBother;
        internal System.Windows.Forms.RadioButton RBother;
        internal System.Windows.Forms.RadioButton RBspace;
        internal System.Windows.Forms.RadioButton RBcomma;
        internal System.Windows.Forms.RadioButton RBsemicolon;
        internal System.Windows.Forms.RadioButton RBtab;
        private System.Windows.Forms.Button BTtestflatfileconnections;
        private System.Windows.Forms.CheckBox CBflatFileContainsColumnNames;
        private System.Windows.Forms.Button BTselectFlatFile;
        private System.Windows.Forms.TabPage TBPsqlServer;
        private System.Windows.Forms.Button BTconnectionsTestConnection;
        private System.Windows.Forms.ComboBox CMBconnectionSqlserverdatabasename;
        private System.Windows.Forms.TextBox TBconnectionsServer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label LBsqlserverserver;
        private System.Windows.Forms.CheckBox CBsqlserverintegrated;
        private System.Windows.Forms.GroupBox GBsqlserverauthentication;
        private System.Windows.Forms.TextBox TBconnectionsSqlServerpassword;
        private System.Windows.Forms.TextBox TBconnectionsSqlServeruserName;
        private System.Windows.Forms.Label LBsqlserverpassword;
        private System.Windows.Forms.Label LBsqlserverusername;
        private System.Windows.Forms.TabPage TBPodbc;
        private System.Windows.Forms.Button BTtestOdbcConnection;
        private System.Windows.Forms.ComboBox CMBdsn;
        private System.Windows.Forms.Label LBdsn;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox TBODBCpassword;
        private System.Windows.Forms.TextBox TBODBCusername;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabPage TABmessageCenter;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.OpenFileDialog OFDexcel;
        private System.Windows.Forms.OpenFileDialog OFDflatfile;
        private System.Windows.Forms.DataGridView DGVconnections;
        private System.Windows.Forms.ComboBox CMBsqlServertimeout;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button BTregistrationProcess;
        internal System.Windows.Forms.Label LBwelcome;
        private System.Windows.Forms.Button BTviewlicense;
        private System.Windows.Forms.TabControl TBregistration;
        private System.Windows.Forms.TabPage TABeula;
        private System.Windows.Forms.TabPage TABregistration;
        internal System.Windows.Forms.Panel PLmain;
        internal System.Windows.Forms.TableLayoutPanel TableMain;
        internal System.Windows.Forms.Label Label45;
        internal System.Windows.Forms.Label Label44;
        internal System.Windows.Forms.Label Label43;
        internal System.Windows.Forms.TextBox TBemail2;
        internal System.Windows.Forms.Label Label42;
        internal System.Windows.Forms.Label Label41;
        internal System.Windows.Forms.TextBox TBemail;
        internal System.Windows.Forms.Label Label40;
        internal System.Windows.Forms.Label Label35;
        internal System.Windows.Forms.Label Label34;
        internal System.Windows.Forms.TextBox TBphone1;
        internal System.Windows.Forms.Label Label33;
        internal System.Windows.Forms.Label Label32;
        internal System.Windows.Forms.Label Label31;
        internal System.Windows.Forms.Label Label30;
        internal System.Windows.Forms.TextBox TBlastname;
        internal System.Windows.Forms.Label Label29;
        internal System.Windows.Forms.Label Label28;
        internal System.Windows.Forms.TextBox TBfirstname;
        internal System.Windows.Forms.Label Label21;
        internal System.Windows.Forms.Label Label16;
        internal System.Windows.Forms.Label Label15;
        internal System.Windows.Forms.ComboBox CMBstate;
        internal System.Windows.Forms.Label Label20;
        internal System.Windows.Forms.Label Label19;
        internal System.Windows.Forms.Label label5;
        internal System.Windows.Forms.Label LBstate2;
        internal System.Windows.Forms.Label LBstate;
        internal System.Windows.Forms.Label Label13;
        internal System.Windows.Forms.Label Label12;
        internal System.Windows.Forms.Label Label11;
        internal System.Windows.Forms.Label Label10;
        internal System.Windows.Forms.TextBox TBaddress2;
        internal System.Windows.Forms.TextBox TBcompany;
        internal System.Windows.Forms.Label label6;
        internal System.Windows.Forms.Label label7;
        internal System.Windows.Forms.Label label8;
        internal System.Windows.Forms.TextBox TBaddress1;
        internal System.Windows.Forms.Label label9;
        internal System.Windows.Forms.Label label14;
        internal System.Windows.Forms.Label label17;
        internal System.Windows.Forms.ComboBox CMBcountry;
        internal System.Windows.Forms.Label label22;
        internal System.Windows.Forms.Label label23;
        internal System.Windows.Forms.Label label24;
        internal System.Windows.Forms.TextBox TBcity;
        internal System.Windows.Forms.Label label25;
        internal System.Windows.Forms.Label LBstate3;
        internal System.Windows.Forms.TextBox TBpostal;
        internal System.Windows.Forms.Label label26;
        internal System.Windows.Forms.TextBox TBexiskey;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.TableLayoutPanel TLPwelcome;
        private System.Windows.Forms.Label LBwelcomemessage;
        private System.Windows.Forms.Label LBerrorFlash;
        /// <summary>
        /// Passed to BelmeTo.error_handler for errors that should show in the message center; its
        /// Tick handler copies new messages into the list box and flashes the notice.
        /// </summary>
        public System.Windows.Forms.Timer TMErrorTimer;
        private System.Windows.Forms.LinkLabel LiLwebsite;
        private System.Windows.Forms.Button BTdeactivate;
        private System.Windows.Forms.Button BTupload;
        internal System.Windows.Forms.Panel Panel4;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.TableLayoutPanel TLPelectronicSignature;
        private System.Windows.Forms.CheckBox CBeulaAgree;
        private System.Windows.Forms.TextBox TBelectronicsignature;
        private System.Windows.Forms.Button BTok;
        private System.Windows.Forms.BindingNavigator connectionsBindingNavigator;
        private System.Windows.Forms.ToolStripButton bindingNavigatorAddNewItem;
        private System.Windows.Forms.ToolStripLabel bindingNavigatorCountItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveFirstItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMovePreviousItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator;
        private System.Windows.Forms.ToolStripTextBox bindingNavigatorPositionItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator1;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveNextItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveLastItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator2;
        private System.Windows.Forms.ToolStripButton saveToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton helpToolStripButton;
        private System.Windows.Forms.Button BTcopyerrorstoclipboard;
        private System.Windows.Forms.Button BTclearErrors;
        private System.Windows.Forms.ListBox LBOXerrors;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label LBdescription;
        private System.Windows.Forms.Label LBcompanyname;
        private System.Windows.Forms.Label LBcopyright;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.Label LBproductname;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.Label LBversion;
        private System.Windows.Forms.TabPage TABadvanced;
        private System.Windows.Forms.Button BTremovePlugin;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.DataGridView DGVexcelMacros;
        private System.Windows.Forms.BindingNavigator ExcelMacrosBindingNavigator;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripButton toolStripButton4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton toolStripButton5;
        private System.Windows.Forms.ToolStripButton toolStripButton6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton toolStripButton8;
        private System.Windows.Forms.BindingSource ExcelMacrosBindingSource;
        private System.Windows.Forms.ToolStripComboBox CMBtoolStripComboBoxTypes;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.ToolStripButton toolStripFilterButton;
        private System.Windows.Forms.ToolStripTextBox toolStripFilterText;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton9;
        private System.Windows.Forms.ToolStripButton toolStripButton10;
        private System.ComponentModel.BackgroundWorker BWgetTableSchema;
        private System.Windows.Forms.Label LBdbversion;
        private System.Windows.Forms.Label LBdbdescription;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.Button BTresetDatabase;
        private System.Windows.Forms.Button BTcancelRegistration;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.Button BTexcelConnectionHelp;
        private System.DirectoryServices.DirectoryEntry directoryEntry1;
        private System.Windows.Forms.Button BTSqlServerConnectionHelp;
        private System.Windows.Forms.Button BTodbcConnectionHelp;
        private System.Windows.Forms.Button BTregistrationHelp;
        private System.Windows.Forms.Button BTadvancedHelp;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.Button BTchangeDatabaseLocation;
        private System.Windows.Forms.Label LBsharedDatabase;
        private System.Windows.Forms.OpenFileDialog OFDsharedDatabase;
        private System.Windows.Forms.Label LBselectSharedFolder;
        private System.Windows.Forms.Button BTselectsharedfolder;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.CustomTabControl TabControlMain;
        private System.Windows.Forms.CustomTabControl TBconnectionproperties;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.ToolStripButton TSBtutorial;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.DataGridViewTextBoxColumn connectionID;
        private System.Windows.Forms.DataGridViewButtonColumn BTconnectionType;
        private System.Windows.Forms.DataGridViewComboBoxColumn CMBconnectionType;
        private System.Windows.Forms.DataGridViewTextBoxColumn TBconnectionDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn useridDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dateAddedDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn systemGenerated;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn doesFirstRowContainTitlesDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn worksheetDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn delimiterDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn textQualifierDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn sqlServerIntegratedDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn sqlServerUserIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn passwordDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn serverDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dbnameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn tableViewSqlDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn tableNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn viewNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn sqlDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn tableQualifierLeftDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn tableQualifierRightDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dsnDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dispSystemGenerated;
        private System.Windows.Forms.DataGridViewButtonColumn Action1;
        private System.Windows.Forms.DataGridViewButtonColumn action2;
        private System.Windows.Forms.DataGridViewTextBoxColumn TBsystemGenerated;
        private System.Windows.Forms.DataGridViewTextBoxColumn totalNumberOfParameters;
        private System.Windows.Forms.DataGridViewTextBoxColumn functionDescrDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TBsqlid;
        private System.Windows.Forms.DataGridViewComboBoxColumn CMBconnectionDescription;
        private System.Windows.Forms.DataGridViewComboBoxColumn CMBexcelMacroTypes;
        private System.Windows.Forms.DataGridViewTextBoxColumn sqlCodeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TBfunctionName;
        private System.Windows.Forms.DataGridViewTextBoxColumn numberOfParametersDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn numberOfConstantParameters;
        private System.Windows.Forms.DataGridViewCheckBoxColumn multipleResultAllowed;
        private System.Windows.Forms.Label LBexcelversion;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton RB64bit;
        private System.Windows.Forms.RadioButton RB32bit;
        private System.Windows.Forms.TabPage TaBtutorials;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.LinkLabel LiLgettingstarted;
        private System.Windows.Forms.LinkLabel linkLabel6;
        private System.Windows.Forms.Label label55;
        private System.Windows.Forms.LinkLabel LileditingAFunctionexcel;
        private System.Windows.Forms.Label label54;
        private System.Windows.Forms.LinkLabel LiLcreatingAFunction;
        private System.Windows.Forms.Label label53;
        private System.Windows.Forms.LinkLabel LiLconnectingtoodbcdatasource;
        private System.Windows.Forms.Label label52;
        private System.Windows.Forms.LinkLabel LilconnectingToSqlServer;
        private System.Windows.Forms.Label label51;
        private System.Windows.Forms.LinkLabel LilConnectiontoexcel;
        private System.Windows.Forms.Label label50;

        #endregion

        #endregion

        /// <summary>
        /// Order matters: the handler for unhandled UI-thread exceptions is registered first, then
        /// the splash screen starts on its own thread so it can paint while InitializeComponent and
        /// MainForm_Load run.
        /// </summary>
        public MainForm() {
                //setup global exception handler 
                ThreadExceptionHandler tEH = new ThreadExceptionHandler();
                // Application.ThreadException catches exceptions thrown on the UI thread and hands
                // them to the ThreadExceptionHandler instead of the default error dialog.
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(tEH.Application_ThreadException);

                //setup splashscreen
                Thread th = new Thread(SplashScreen.ShowSplashScreen) {
                    IsBackground = true
                };
                th.Start();


                // Builds every control declared above; nothing may touch them before this call.
                InitializeComponent();
        }


        #region function declarations

        #region main menu buttons

        /// <summary>
        /// Startup sequence. Each stage reports its progress on the splash screen. A failure in the
        /// version check, the database or the grid loads is logged and the startup continues, so
        /// the form still opens with whatever did load.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e) {
            // While true, RBbitness_CheckedChanged returns at once, so setting the radio buttons
            // during load neither writes the registry nor re-registers the add-in.
            _initialize = true;
            SplashScreen.UdpateStatusText("Initializing screen");
            // The flat-file page is taken out of the properties tabs; setSelectedRow only brings
            // back the SQL Server, ODBC and Excel pages, so flat files never show.
            TBconnectionproperties.TabPages.Remove(TBPconnectionsFlatFile);


            SplashScreen.UdpateStatusText("Testing Internet Connections");
            var machineid = Security.FingerPrint.Value();
            _assemblyVersion = SplashScreen.assemblyVersion;
            // A null result means the service could not be reached; both outcomes are logged with
            // the machine id, which comes from the local fingerprint in the null case.
            _MachineProductUsage = SeltevanWCFclass.test_and_reset_proxy_and_get_latest_version_with_machine(machineid, "DBTools", CNSTkey, SplashScreen.assemblyVersion);
            if (_MachineProductUsage == null) {
                BelmeTo.error_handler("Internet connection could not be verified." + "  Machine id is:  " + machineid, null, null, null);
            } else {
                BelmeTo.error_handler("Internet connection obtained." + "  Machine id is:  " + _MachineProductUsage.machineID, null, null, null);
            }

            SplashScreen.UdpateStatusText("Setting version");
            set_version();

            SplashScreen.UdpateStatusText("Connecting to Settings database");

           
            toolStripStatusLabel1.Text = "";
            LiLwebsite.Text = CNSTwebsite;

            // A null context is only reported on the splash screen here; the grid loaders below
            // then fail and their exceptions go to the message center.
            _db = util.getSettingsDatabaseConnection(false, true, _sharedDatabase, false);
            if (_db == null) {
                SplashScreen.UdpateStatusText("Failed to connect to database - see message center!");
            }
            else {
            try
            {
                // FirstOrDefault yields null on an empty version table, and the dereference then
                // throws into the catch, which shows "Version inaccessible!" rather than stopping
                // the load.
                var dbVersion = _db.dbVersion.FirstOrDefault();
                LBdbdescription.Text = dbVersion.version.ToString();
            }
            catch
            {
                SplashScreen.UdpateStatusText("Version inaccessible!");
            }
            }
            SplashScreen.UdpateStatusText("Checking for database updates");
            registry.excelType();

            SplashScreen.UdpateStatusText("Opening Connections");

            // Hooked in code so that every combo editor the connections grid shows also gets
            // ComboBox_SelectedIndexChanged.
            DGVconnections.EditingControlShowing += DGVconnections_EditingControlShowing;


            SplashScreen.UdpateStatusText("Registering Excel Plugin");
            // Runs on every start; write_excel_plugin first deletes any existing add-in entries,
            // so repeated starts leave one registration rather than a growing list.
            write_excel_plugin(false);


            SplashScreen.UdpateStatusText("Preloading data for faster processing");
            // With a null _db, connectionsGridReset logs its own error, but CMBtypeReset throws
            // here, so DGVexcelMacroRefresh is skipped and a single entry is logged for the pair.
            try {
                connectionsGridReset();
                CMBtypeReset();
                DGVexcelMacroRefresh();
            } catch (Exception error) {
                BelmeTo.error_handler(error.Message, error, new StackTrace(true), TMErrorTimer);
            }

            //only do this after everything is loaded!
            SplashScreen.CloseSplashScreen();

            // Shown only after the splash screen closes, so the splash does not cover the main
            // form.
            Show();


            // Cleared after Show, so from now on radio button changes are treated as the user's.
            _initialize = false;
            // Compares version strings for plain inequality, so any difference, older or newer,
            // opens the new-version window; an empty or missing server version opens nothing.
            if (_MachineProductUsage != null && !string.IsNullOrEmpty(_MachineProductUsage.excelDBTServerVersion) && _MachineProductUsage.excelDBTServerVersion != SplashScreen.assemblyVersion) {
                var availableVersion = new NewVersionAvailable(_MachineProductUsage.excelDBTServerVersion);

                availableVersion.Show();
                availableVersion.TopLevel = true;
                availableVersion.TopMost = true;
            }
            else {
                TopLevel = true;
            }
            //this is the introduction screen
            if (_PGdisplayIntroductionScreen == 1) {
                var gettingStarted = new GettingStarted(this);

                gettingStarted.Show();
                gettingStarted.TopLevel = true;
                gettingStarted.TopMost = true;
            }
        }

        /// <summary>
        /// Opens the compiled help file beside the executable; a non-empty topic jumps to that
        /// page, and an empty or null topic opens the table of contents.
        /// </summary>
        public void showhelp(string topic) {
            var path = Path.Combine(Application.StartupPath, "excelDBTools.chm");
            if (!string.IsNullOrEmpty(topic)) {
                // The help provider also gets the topic as a keyword for this form, so F1 on the
                // form afterwards points at the topic shown last.
                helpProvider1.SetHelpNavigator(this, HelpNavigator.KeywordIndex);
                helpProvider1.SetHelpKeyword(this, topic);
                Help.ShowHelp(this, path, HelpNavigator.Topic, topic);
            } else {
                Help.ShowHelp(this, path, HelpNavigator.TableOfContents);
            }
        }

        private void connectionGridHelp(object sender, EventArgs e) {
            showhelp("Creating a connection.htm");
        }

        private void BTexcelConnectionHelp_Click(object sender, EventArgs e) {
            showhelp("Excel connection.htm");
        }

        private void BTodbcConnectionHelp_Click(object sender, EventArgs e) {
            showhelp("ODBC (DSN).htm");
        }

        private void BTSqlServerConnectionHelp_Click(object sender, EventArgs e) {
            showhelp("Data Sources Microsoft Sql Server.htm");
        }

        private void BTregistrationHelp_Click(object sender, EventArgs e) {
            showhelp("Activating and Deactivating.htm");
        }

        private void BTadvancedHelp_Click(object sender, EventArgs e) {
            showhelp("Advanced.htm");
        }

        private void CreateExcelMacroGridHelp(object sender, EventArgs e) {
            showhelp("Creating and Maintaing Functions Grid.htm");
        }

        #endregion

        #region data connection grid

        private void tabPage1_Enter(object sender, EventArgs e) {
            connectionsGridReset();
        }

        /// <summary>
        /// Reloads the connection-type combo column and the connections list. Exceptions are logged
        /// and not rethrown, so callers continue even when the grid could not be filled.
        /// </summary>
        private void connectionsGridReset() {
            try {
                // The column's combo shows connectionTypeDescription but stores connectionType,
                // the code setSelectedRow switches on ("S", "O" or "E").
                CMBconnectionType.DataSource = _db.connectionTypes.ToList();
                CMBconnectionType.ValueMember = "connectionType";
                CMBconnectionType.DisplayMember = "connectionTypeDescription";
                CMBconnectionType.DataPropertyName = "connectionType";
                // ToList takes a snapshot. Rows added in the database afterwards do not appear
                // until this method runs again, for example when tabPage1 is entered. The position
                // goes back to the first row first: Mono's grid moves to the old position before
                // the binding source fits it to a shorter list.
                DataConnectionsBindingSource.Position = 0;
                // Only this user's rows with a positive connectionId are listed; the functions
                // grid's connection combo in CMBtypeReset applies the user filter alone.
                DataConnectionsBindingSource.DataSource = _db.dataConnections.Where(p => p.userid == _thisUserId && p.connectionId > 0).ToList();

                // The navigator is bound after the data source is set, so its count and position
                // reflect the new list.
                connectionsBindingNavigator.BindingSource = DataConnectionsBindingSource;
            } catch (Exception er) {
                BelmeTo.error_handler(er.Message, er, new StackTrace(true), TMErrorTimer);
            }
        }

        /// <summary>
        /// The grid reuses one editing control per column type, so the handler is removed before it
        /// is added; otherwise every edit would attach it again and it would fire once more per
        /// edit.
        /// </summary>
        private void DGVconnections_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
            var comboBox = e.Control as ComboBox;
            if (comboBox != null) {
                comboBox.SelectedIndexChanged -= ComboBox_SelectedIndexChanged;
                comboBox.SelectedIndexChanged += ComboBox_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Picking a different value in a grid combo, such as the connection type, hides the
        /// properties box, since the page on show may no longer match the row; reselecting the row
        /// shows the right page again.
        /// </summary>
        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e) {
            var comboBox = (ComboBox)sender;
            if (comboBox.SelectedItem != null && _selectedConnection != null) {
                GBconnectionproperties.Visible = false;
            }
        }


        private void DGVconnections_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Mono reports the row's whole state in StateChanged, .NET the one flag that changed.
            if ((e.StateChanged & DataGridViewElementStates.Displayed) != 0)
            {
                // Index > -1 skips rows the grid has not unshared yet, and the null check skips
                // rows whose systemGenerated value is not set, such as a new row.
                if (e.Row != null && e.Row.Index > -1 && e.Row.Cells["systemGenerated"].Value != null)
                {
                    // System-generated rows show YES and have their connection type locked; other
                    // rows show NO and can change type.
                    if ((bool)e.Row.Cells["systemGenerated"].Value)
                    {
                        e.Row.Cells["dispSystemGenerated"].Value = "YES";
                        e.Row.Cells["CMBconnectiontype"].ReadOnly = true;
                    }
                    else
                    {
                        e.Row.Cells["dispSystemGenerated"].Value = "NO";
                        e.Row.Cells["CMBconnectiontype"].ReadOnly = false;
                    }
                }
            }
            // Only a row that is exactly Displayed, Selected and Visible is taken; a row with any
            // further state flag set, or one merely losing selection, does not change the selected
            // connection.
            if ((e.StateChanged & DataGridViewElementStates.Selected) != 0 && e.Row.Selected && e.Row.State == (DataGridViewElementStates.Displayed | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible))
            {
                GBconnectionproperties.Visible = false;
                // The grid row index is used as the index into the binding list, so this relies on
                // the grid showing the list in its own order.
                _selectedConnection = (dataConnections)DataConnectionsBindingSource.List[e.Row.Index];
                setSelectedRow();
            }
        }

        /// <summary>
        /// The row's Properties button selects its row, which shows the connection's properties.
        /// </summary>
        private void DGVconnections_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the header row (index -1) and on other columns are ignored; setting
            // Selected raises RowStateChanged, which does the actual work.
            if (e.RowIndex > -1 && DGVconnections.Columns[e.ColumnIndex] == BTconnectionType)
            {
                DGVconnections.ClearSelection();
                DGVconnections.Rows[e.RowIndex].Selected = true;
            }
        }

        private void DGVconnectionsCellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // Only an edit validated in the column at index 3 saves the context straight away;
            // other edits stay pending until the context is saved by another action.
            if (e.ColumnIndex == 3 && DataConnectionsBindingSource.List != null)
            {
                _db.SaveChanges();
            }
        }

        #endregion

        #region connections and functions

        /// <summary>
        /// Shows the properties page of the selected connection's type.
        /// </summary>
        private void setSelectedRow()
        {
            // An unknown or empty connection type leaves page null and returns early, so the
            // properties box stays hidden by the caller.
            TabPage page = null;
            switch (_selectedConnection.connectionType)
            {
                case "S": page = TBPsqlServer; break;
                case "O": page = TBPodbc; break;
                case "E": page = TBPconnectionsExcel; break;
            }
            if (page == null)
            {
                return;
            }
            // The tab control is cleared first so only the one page for this type is shown;
            // switching from an SQL Server row to an Excel row, for example, swaps the SQL page
            // for the Excel page.
            TBconnectionproperties.TabPages.Clear();
            TBconnectionproperties.TabPages.Add(page);
            GBconnectionproperties.Text = _selectedConnection.description;
            GBconnectionproperties.Visible = true;
            // Runs after the page is visible, so the pick list filled next belongs to the page the
            // user now sees.
            fillConnectionList();
        }

        /// <summary>
        /// Reads one row through the connection and reports the result in the status strip and
        /// the message center.
        /// </summary>
        private void testDataConnection(dataConnections connection)
        {
            // Asks for one row only, enough to prove the connection opens and a query runs.
            DataTable result = null;
            Data.getDataBackground(ref result, connection, 1, true, new setStatusDelegate(setStatus), null);
            setStatus("", true);
            // A null table, or one named "ERROR", counts as failure; in the ERROR case the first
            // cell holds the error text put into the log message.
            if (result == null || result.TableName == "ERROR")
            {
                toolStripStatusLabel1.Text = "Connection failed - check Message Center for error specifics.";
                toolStripStatusLabel1.BackColor = Color.Salmon;
                // With a null result the message ends after the colon, as there is no error cell
                // to read.
                BelmeTo.error_handler(string.Format("Connection {0} failed: {1}", connection.description, result == null ? "" : result.Rows[0][0]), null, null, TMErrorTimer);
            }
            else
            {
                toolStripStatusLabel1.Text = "Connection was successful!";
                toolStripStatusLabel1.BackColor = Color.AliceBlue;
                BelmeTo.error_handler(string.Format("Connection {0} was successful.", connection.description), null, null, null);
            }
        }

        /// <summary>
        /// The functions grid's lists: function types and this user's connections.
        /// </summary>
        private void CMBtypeReset()
        {
            // The type column shows typeDescription and stores type; the connection column stores
            // connectionId and shows the connection's description.
            CMBexcelMacroTypes.DataSource = _db.functionTypes.ToList();
            CMBexcelMacroTypes.ValueMember = "type";
            CMBexcelMacroTypes.DisplayMember = "typeDescription";
            // Unlike connectionsGridReset, no connectionId filter applies here, so the list may
            // include this user's connections with an id of zero or less.
            CMBconnectionDescription.DataSource = _db.dataConnections.Where(p => p.userid == _thisUserId).ToList();
            CMBconnectionDescription.ValueMember = "connectionId";
            CMBconnectionDescription.DisplayMember = "description";
        }

        private void DGVexcelMacroRefresh()
        {
            // The position is reset before the list is swapped, as the connections grid does, so
            // the grid is not left at a row beyond a shorter list.
            ExcelMacrosBindingSource.Position = 0;
            // Lists every function row in the context, with no user filter.
            ExcelMacrosBindingSource.DataSource = _db.sqlHdr.ToList();
        }

        /// <summary>
        /// A tab is entered when it is selected; entering the Functions tab offers the connections
        /// added since, as entering the Connections tab reloads that grid. The pages' own Enter does
        /// not serve: Mono raises it also while a grid takes down its editing control, and the
        /// reload then pulled the rows from under the grid's edit.
        /// </summary>
        private void TabControlMain_Selected(object sender, TabControlEventArgs e)
        {
            // Entering the Connections tab reloads its grid; entering the Functions tab reloads
            // both its combo lists and its rows, so connections added in the meantime can be
            // picked.
            if (e.TabPage == tabPage1)
            {
                tabPage1_Enter(sender, e);
            }
            else if (e.TabPage == tabPage2)
            {
                CMBtypeReset();
                DGVexcelMacroRefresh();
            }
        }

        #endregion

        #region grid rows and editors

        /// <summary>
        /// A row added with the navigator joins the settings database, so Save stores it.
        /// </summary>
        private void DataConnectionsBindingSource_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e)
        {
            // DbSet.Add makes the context track the new row, so the next SaveChanges inserts it;
            // it is stamped with this user's id and marked as not system-generated.
            e.NewObject = _db.dataConnections.Add(new dataConnections { userid = _thisUserId, dateAdded = DateTime.Now, systemGenerated = false });
        }

        /// <summary>
        /// A new function starts with the defaults the editors read.
        /// </summary>
        private void ExcelMacrosBindingSource_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e)
        {
            // All counts start at zero and all flags at false, so the editors never read unset
            // values for a brand-new function.
            e.NewObject = _db.sqlHdr.Add(new sqlHdr { manualOverride = false, multipleResultAllowed = false, systemGenerated = false, numberOfParameters = 0, numberOfConstantParameters = 0, totalNumberOfParameters = 0 });
        }

        /// <summary>
        /// The function's buttons open it in the query builder (Action1) or the free-form editor
        /// (action2); both grids reload when the editor closes.
        /// </summary>
        private void DGVexcelMacros_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click on the header row gives an empty column name, which falls into the early
            // return like a click on any other non-action column.
            string column = e.RowIndex < 0 ? "" : DGVexcelMacros.Columns[e.ColumnIndex].Name;
            if (column != "Action1" && column != "action2")
            {
                return;
            }
            try
            {
                // Validate commits the cell being edited, and SaveChanges stores it, before the
                // row is read, so the editor loads the values the user just typed.
                Validate();
                _selectedSqlHdr = (sqlHdr)ExcelMacrosBindingSource.List[e.RowIndex];
                _db.SaveChanges();
                Form editor;
                if (column == "Action1")
                {
                    // Looks for an already-read schema for this function's connection; only a
                    // cache miss goes to the database and the source.
                    openedConnectionsSchemas schema = _openedConnectionSchemas.FirstOrDefault(p => p.connectionId == _selectedSqlHdr.connectionId);
                    if (schema == null)
                    {
                        // Single throws when no connection, or more than one, has this id; the
                        // catch below logs it and no editor opens.
                        dataConnections connection = _db.dataConnections.Single(p => p.connectionId == _selectedSqlHdr.connectionId);
                        // The connection's tableViewSql is set to "T" just before Data.getSchema
                        // reads it.
                        connection.tableViewSql = "T";
                        schema = new openedConnectionsSchemas { connectionId = connection.connectionId, schemaTables = (DataTable)Data.getSchema(connection) };
                        _openedConnectionSchemas.Add(schema);
                    }
                    // The query builder receives the shared context, so what it saves is visible
                    // to this form without reopening the database.
                    _addSql = new AddSql(schema, _selectedSqlHdr.SqlId, _db, _PGdisplaywarningcloseExcel);
                    editor = _addSql;
                }
                else
                {
                    editor = new AddFreeFormSql(_selectedSqlHdr.SqlId, _db);
                }
                // Closing either editor reloads the connections grid, both combo lists and the
                // functions grid, so names and counts changed in the editor show here.
                editor.FormClosed += (s, a) => { connectionsGridReset(); CMBtypeReset(); DGVexcelMacroRefresh(); };
                editor.Show();
            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true), TMErrorTimer);
            }
        }

        /// <summary>
        /// Nothing happens unless a connection is selected and the dialog returns OK.
        /// </summary>
        private void BTexcelfilename_Click(object sender, EventArgs e)
        {
            if (_selectedConnection != null && OFDexcel.ShowDialog() == DialogResult.OK)
            {
                _selectedConnection.fileName = OFDexcel.FileName;
                // ResetCurrentItem makes the bound controls re-read the connection, so the new
                // file name shows at once.
                DataConnectionsBindingSource.ResetCurrentItem();
                // Re-running setSelectedRow refills the worksheet list from the newly chosen
                // workbook.
                setSelectedRow();
            }
        }

        /// <summary>
        /// Fills the selected connection's list: SQL Server databases, ODBC DSNs or worksheets.
        /// </summary>
        private void fillConnectionList()
        {
            switch (_selectedConnection.connectionType)
            {
                case "S":
                    // The database names come back as the first column of a table; a null table
                    // leaves the list empty.
                    DataTable names = databases.getDatabaseNamesBackground(_selectedConnection, new setStatusDelegate(setStatus));
                    CMBconnectionSqlserverdatabasename.Items.Clear();
                    if (names != null)
                    {
                        CMBconnectionSqlserverdatabasename.Items.AddRange(names.Rows.Cast<DataRow>().Select(r => r[0]).ToArray());
                    }
                    break;
                case "O":
                    CMBdsn.Items.Clear();
                    // The ODBC list holds the user and system DSNs returned by
                    // databases.GetUserSystemDSN.
                    CMBdsn.Items.AddRange(databases.GetUserSystemDSN().ToArray());
                    break;
                case "E":
                    List<string> worksheets = new List<string>();
                    // Without a file name no workbook is opened and the worksheet list ends up
                    // empty.
                    if (!string.IsNullOrEmpty(_selectedConnection.fileName))
                    {
                        excelInterop.returnExcelWorkbooksBackground(_selectedConnection.fileName, ref worksheets, new setStatusDelegate(setStatus));
                    }
                    CMBworkbook.Items.Clear();
                    // The ?? guard covers the callee setting the ref list to null, so the list is
                    // simply cleared.
                    CMBworkbook.Items.AddRange((worksheets ?? new List<string>()).ToArray());
                    break;
            }
            // Clears the status text and resets the progress bar, whichever branch ran, including
            // an unknown type that filled nothing.
            setStatus("", true);
        }

        /// <summary>
        /// An item picked from a property list is written to the connection. The bindings write on
        /// TextChanged, which Mono's combo box leaves out when an item it showed before is picked again.
        /// </summary>
        private void connectionPropertyPicked(object sender, EventArgs e)
        {
            ComboBox list = (ComboBox)sender;
            // SelectedIndex -1 means the text was cleared or typed rather than picked, and the
            // normal binding update covers that case.
            if (list.SelectedIndex > -1)
            {
                // WriteValue pushes the combo's text into the bound connection property at once;
                // the combo must have a binding on Text, or the lookup yields null.
                list.DataBindings["Text"].WriteValue();
            }
        }

        /// <summary>
        /// Shows new messages in the message center and flashes the notice while they are unread.
        /// </summary>
        private void TMErrorTimer_Tick(object sender, EventArgs e)
        {
            // A count mismatch between the list box and BelmeTo.errorlist means messages were
            // added or cleared since the last refresh.
            if (LBOXerrors.Items.Count != BelmeTo.errorlist.Count)
            {
                showMessages();
                LBerrorFlash.Text = "New messages - see the Message Center";
                // The Tag marks unread messages until the message center is entered.
                LBerrorFlash.Tag = "unread";
            }
            // Visibility flips on each tick while messages are unread and another tab is open:
            // hidden, then shown on the next tick, then hidden again, which makes the notice
            // flash.
            LBerrorFlash.Visible = LBerrorFlash.Tag != null && TabControlMain.SelectedTab != TABmessageCenter && !LBerrorFlash.Visible;
        }

        private void showMessages()
        {
            // The list box is rebuilt from the shared list on each call rather than appended to.
            LBOXerrors.Items.Clear();
            LBOXerrors.Items.AddRange(BelmeTo.errorlist.ToArray());
        }

        private void TABmessageCenter_Enter(object sender, EventArgs e)
        {
            showMessages();
            // Opening the message center marks everything read, which stops the flashing on the
            // next tick.
            LBerrorFlash.Tag = null;
            LBerrorFlash.Visible = false;
        }

        private void BTclearErrors_Click(object sender, EventArgs e)
        {
            // After the shared list is cleared, the enter handler rebuilds the now-empty list box
            // and clears the unread mark.
            BelmeTo.clear_errors(TMErrorTimer);
            TABmessageCenter_Enter(sender, e);
        }

        private void BTcopyerrorstoclipboard_Click(object sender, EventArgs e)
        {
            // The messages are copied one per line, in list order.
            Clipboard.SetText(string.Join(Environment.NewLine, BelmeTo.errorlist));
        }

        private void BTupload_Click(object sender, EventArgs e)
        {
            upload_registration();
        }

        /// <summary>
        /// The chosen Office bitness is stored and its add-in file registered with Excel.
        /// </summary>
        private void RBbitness_CheckedChanged(object sender, EventArgs e)
        {
            // Also returns for the radio button that was just unchecked, so one switch runs the
            // work once, from the newly checked button.
            if (_initialize || !((RadioButton)sender).Checked)
            {
                return;
            }
            // RB32bit.Checked alone decides; checking RB64bit leaves it false.
            _32bitOffice = RB32bit.Checked;
            // The choice is stored as the string "True" or "False".
            registry.write_registry_value("", "_seltevan7", _32bitOffice.ToString(), false);
            // Registering again removes the old bitness's add-in entry first, so Excel is left
            // with only the new file.
            write_excel_plugin(false);
        }

        private void BTresetDatabase_Click(object sender, EventArgs e)
        {
            // A fresh context replaces the old one; the grids and lists below are reloaded so none
            // keep rows from the previous context.
            _db = util.getSettingsDatabaseConnection(true, true, _sharedDatabase, false);
            // Cached schemas are dropped so the query builder reads each connection's schema again
            // from the new database.
            _openedConnectionSchemas.Clear();
            connectionsGridReset();
            CMBtypeReset();
            DGVexcelMacroRefresh();
        }

        private void BTremovePlugin_Click(object sender, EventArgs e)
        {
            // With remove true, write_excel_plugin only deletes the add-in entries and adds none.
            write_excel_plugin(true);
        }

        /// <summary>
        /// Points the tool and the add-in at a shared settings database (used from the next
        /// start); a folder gets a copy of the current database.
        /// </summary>
        private void BTchangeDatabaseLocation_Click(object sender, EventArgs e)
        {
            if (OFDsharedDatabase.ShowDialog() == DialogResult.OK)
            {
                // The chosen file is stored in the registry and in the field; the form keeps using
                // the current context until it reopens the database.
                _sharedDatabase = OFDsharedDatabase.FileName;
                registry.write_registry_value("", "_seltevan5", _sharedDatabase, true);
                setSharedDatabaseButtons();
            }
        }

        private void BTselectsharedfolder_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // The shared database always uses the file name DraleTra.sdf inside the chosen
                // folder.
                string shared = Path.Combine(folderBrowserDialog1.SelectedPath, "DraleTra.sdf");
                // An existing file in the folder is used as it is and never overwritten, so
                // another user's shared settings survive.
                if (!File.Exists(shared))
                {
                    // The local database path is taken from the connection string by dropping the
                    // "Data Source=" prefix and any trailing semicolons: "Data
                    // Source=settings.sdf;" gives "settings.sdf"; the string must start with that
                    // prefix and end right after the path.
                    File.Copy(util._connectionString.Substring("Data Source=".Length).TrimEnd(';'), shared);
                }
                _sharedDatabase = shared;
                registry.write_registry_value("", "_seltevan5", _sharedDatabase, true);
                setSharedDatabaseButtons();
            }
        }

        #endregion

        #region advanced

        /// <summary>
        /// Registers the add-in file for the detected bitness in Excel's list of add-ins to open
        /// (Options\OPEN, OPEN1, ...) of the Office version util.whichOffice finds; with remove
        /// true it is only taken out.
        /// </summary>
        public void write_excel_plugin(bool remove)
        {
            // Every failure, including an Office version missing from the map, is caught and
            // logged to the message center.
            try
            {
                // The add-in path follows _32bitOffice, so the bitness must be set before calling.
                string addIn = util.getExcelDNAlocation(false, _32bitOffice);
                // Maps the Office year returned by util.whichOffice to its registry version:
                // "2010" gives "14.0"; a year not among the four throws KeyNotFoundException into
                // the catch.
                string version = new Dictionary<string, string> { { "2013", "15.0" }, { "2010", "14.0" }, { "2007", "12.0" }, { "2003", "11.0" } }[util.whichOffice()];
                // CreateSubKey opens the Options key, creating it when Excel has not written one
                // yet.
                using (Microsoft.Win32.RegistryKey options = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Office\" + version + @"\Excel\Options"))
                {
                    // Only OPEN values whose text contains "RalroRo-AddIn" are deleted; add-ins of
                    // other products in the same list stay untouched.
                    foreach (string name in options.GetValueNames().Where(n => n.StartsWith("OPEN") && Convert.ToString(options.GetValue(n)).Contains("RalroRo-AddIn")))
                    {
                        options.DeleteValue(name);
                    }
                    if (!remove)
                    {
                        int i = 0;
                        // Finds the first free slot in the sequence OPEN, OPEN1, OPEN2: with OPEN
                        // and OPEN1 taken, i runs 0, 1, 2 and the add-in goes into OPEN2; the
                        // search stops at the first gap.
                        while (options.GetValue(i == 0 ? "OPEN" : "OPEN" + i) != null) { i++; }
                        // The value is the /R switch followed by the quoted path, so a path with
                        // spaces still forms one argument.
                        options.SetValue(i == 0 ? "OPEN" : "OPEN" + i, string.Format("/R \"{0}\"", addIn));
                    }
                }
                // Logged without the timer, so a successful registration appears in the list but
                // does not flash the notice.
                BelmeTo.error_handler(string.Format("{0} Excel {1} add-in: {2}", remove ? "Removed from" : "Registered with", version, addIn), null, null, null);
            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true), TMErrorTimer);
            }
        }

        /// <summary>
        /// The shared-database buttons show only when the licence allows a shared database.
        /// </summary>
        private void setSharedDatabaseButtons()
        {
            // Only the exact string "1" shows the four controls; any other value hides them all.
            bool allowed = _PGsharedDatabaseAllowed == "1";
            BTchangeDatabaseLocation.Visible = allowed;
            LBsharedDatabase.Visible = allowed;
            BTselectsharedfolder.Visible = allowed;
            LBselectSharedFolder.Visible = allowed;
            // The label shows the chosen shared path, or a generic caption while none is set.
            LBsharedDatabase.Text = string.IsNullOrEmpty(_sharedDatabase) ? "Shared settings database" : _sharedDatabase;
        }

        #endregion

        #region status

        /// <summary>
        /// Progress callback handed to the data, database and Excel helpers so they can report to
        /// this form's status strip.
        /// </summary>
        public delegate void setStatusDelegate(string myMessage, bool final);

        /// <summary>
        /// Shows progress in the status strip, as AddSql does; final clears it.
        /// </summary>
        public void setStatus(String myMessage, Boolean final)
        {
            // The bar is set to 0-100 in steps of 10 on the first call, or whenever its maximum
            // differs.
            if (ToolStripProgressBar1.Maximum != 100)
            {
                ToolStripProgressBar1.Minimum = 0;
                ToolStripProgressBar1.Maximum = 100;
                ToolStripProgressBar1.Step = 10;
            }
            if (!final)
            {
                // After ten steps the bar is full at 100; the next message resets it to 0 and the
                // step takes it to 10, so long operations cycle instead of stopping.
                if (ToolStripProgressBar1.Value == ToolStripProgressBar1.Maximum)
                {
                    ToolStripProgressBar1.Value = 0;
                }
                toolStripStatusLabel1.Text = myMessage;
                ToolStripProgressBar1.PerformStep();
            }
            else
            {
                // final clears the text and empties the bar whatever the message says.
                toolStripStatusLabel1.Text = "";
                ToolStripProgressBar1.Value = 0;
            }
            // Lets pending window messages run, repaints included, so the strip updates while the
            // caller keeps the UI thread busy.
            Application.DoEvents();
        }

        #endregion

        #endregion
    }
}
