namespace ExcelDBTools
{
    partial class AddSql
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddSql));
            this.TVtablesAndViews = new System.Windows.Forms.TreeView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.TVresultColumns = new System.Windows.Forms.TreeView();
            this.TVfilters = new System.Windows.Forms.TreeView();
            this.LBtables = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.TBmultilineSql = new System.Windows.Forms.TextBox();
            this.LBsqlDescription = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.ToolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.BWgetSchema = new System.ComponentModel.BackgroundWorker();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.BTmodifySqlHelp = new System.Windows.Forms.Button();
            this.DGVparameters = new System.Windows.Forms.DataGridView();
            this.action1 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.BNparameters = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorCountItem = new System.Windows.Forms.ToolStripLabel();
            this.bindingNavigatorMoveFirstItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMovePreviousItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorPositionItem = new System.Windows.Forms.ToolStripTextBox();
            this.bindingNavigatorSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorMoveNextItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMoveLastItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.TBexcel = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.TSBtestSql = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.TSBshowSql = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.TSBreset = new System.Windows.Forms.ToolStripButton();
            this.LBSQLtitle = new System.Windows.Forms.Label();
            this.CBmanualSql = new System.Windows.Forms.CheckBox();
            this.CMfilterTablesOrViews = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.smnFilterTables = new System.Windows.Forms.ToolStripMenuItem();
            this.smnFilterViews = new System.Windows.Forms.ToolStripMenuItem();
            this.smnReset = new System.Windows.Forms.ToolStripMenuItem();
            this.CMshowTableData = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiShowData = new System.Windows.Forms.ToolStripMenuItem();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.sqlIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sqlDtlIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.paramDescrDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CMBdataType = new System.Windows.Forms.DataGridViewComboBoxColumn { CellTemplate = new ComboBoxValueCell() };
            this.CMBparamTypes = new System.Windows.Forms.DataGridViewComboBoxColumn { CellTemplate = new ComboBoxValueCell() };
            this.valueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.paramNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.testValueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sqlDetailBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVparameters)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BNparameters)).BeginInit();
            this.BNparameters.SuspendLayout();
            this.CMfilterTablesOrViews.SuspendLayout();
            this.CMshowTableData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sqlDetailBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // TVtablesAndViews
            // 
            this.TVtablesAndViews.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TVtablesAndViews.CheckBoxes = true;
            this.TVtablesAndViews.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TVtablesAndViews.Location = new System.Drawing.Point(4, 37);
            this.TVtablesAndViews.Margin = new System.Windows.Forms.Padding(4);
            this.TVtablesAndViews.Name = "TVtablesAndViews";
            this.TVtablesAndViews.Size = new System.Drawing.Size(443, 434);
            this.TVtablesAndViews.TabIndex = 0;
            this.TVtablesAndViews.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TVtablesAndViews_MouseUp);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33332F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.Controls.Add(this.label3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.TVtablesAndViews, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.TVresultColumns, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.TVfilters, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.LBtables, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(16, 41);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 93F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1355, 475);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(1067, 6);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(122, 20);
            this.label3.TabIndex = 5;
            this.label3.Text = "Select Filters";
            // 
            // TVresultColumns
            // 
            this.TVresultColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TVresultColumns.CheckBoxes = true;
            this.TVresultColumns.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TVresultColumns.Location = new System.Drawing.Point(455, 37);
            this.TVresultColumns.Margin = new System.Windows.Forms.Padding(4);
            this.TVresultColumns.Name = "TVresultColumns";
            this.TVresultColumns.Size = new System.Drawing.Size(443, 434);
            this.TVresultColumns.TabIndex = 1;
            // 
            // TVfilters
            // 
            this.TVfilters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TVfilters.CheckBoxes = true;
            this.TVfilters.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TVfilters.Location = new System.Drawing.Point(906, 37);
            this.TVfilters.Margin = new System.Windows.Forms.Padding(4);
            this.TVfilters.Name = "TVfilters";
            this.TVfilters.Size = new System.Drawing.Size(445, 434);
            this.TVfilters.TabIndex = 2;
            // 
            // LBtables
            // 
            this.LBtables.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.LBtables.AutoSize = true;
            this.LBtables.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBtables.Location = new System.Drawing.Point(24, 6);
            this.LBtables.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.LBtables.Name = "LBtables";
            this.LBtables.Size = new System.Drawing.Size(403, 20);
            this.LBtables.TabIndex = 3;
            this.LBtables.Text = "Select a table (right click to filter or view data)";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(566, 6);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(220, 20);
            this.label2.TabIndex = 4;
            this.label2.Text = "Select a value to retrieve";
            // 
            // TBmultilineSql
            // 
            this.TBmultilineSql.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel3.SetColumnSpan(this.TBmultilineSql, 2);
            this.TBmultilineSql.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TBmultilineSql.Location = new System.Drawing.Point(4, 35);
            this.TBmultilineSql.Margin = new System.Windows.Forms.Padding(4);
            this.TBmultilineSql.Multiline = true;
            this.TBmultilineSql.Name = "TBmultilineSql";
            this.TBmultilineSql.Size = new System.Drawing.Size(1345, 115);
            this.TBmultilineSql.TabIndex = 2;
            this.TBmultilineSql.DoubleClick += new System.EventHandler(this.TBmultilineSql_DoubleClick);
            // 
            // LBsqlDescription
            // 
            this.LBsqlDescription.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.LBsqlDescription.AutoSize = true;
            this.LBsqlDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBsqlDescription.Location = new System.Drawing.Point(375, 6);
            this.LBsqlDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.LBsqlDescription.Name = "LBsqlDescription";
            this.LBsqlDescription.Size = new System.Drawing.Size(344, 20);
            this.LBsqlDescription.TabIndex = 3;
            this.LBsqlDescription.Text = "Please wait - loading form into memory!";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripProgressBar1,
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 844);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.statusStrip1.Size = new System.Drawing.Size(1392, 26);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // ToolStripProgressBar1
            // 
            this.ToolStripProgressBar1.MarqueeAnimationSpeed = 50;
            this.ToolStripProgressBar1.Name = "ToolStripProgressBar1";
            this.ToolStripProgressBar1.Size = new System.Drawing.Size(133, 20);
            this.ToolStripProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(151, 21);
            this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
            // 
            // BWgetSchema
            // 
            this.BWgetSchema.WorkerReportsProgress = true;
            this.BWgetSchema.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BWgetSchema_DoWork);
            this.BWgetSchema.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BWgetSchema_ProgressChanged);
            this.BWgetSchema.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BWgetSchema_RunWorkerCompleted);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel2.Controls.Add(this.LBsqlDescription, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.BTmodifySqlHelp, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.comboBox1, 1, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(20, 1);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(1345, 32);
            this.tableLayoutPanel2.TabIndex = 5;
            // 
            // BTmodifySqlHelp
            // 
            this.BTmodifySqlHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BTmodifySqlHelp.Image = ((System.Drawing.Image)(resources.GetObject("BTmodifySqlHelp.Image")));
            this.BTmodifySqlHelp.Location = new System.Drawing.Point(1302, 3);
            this.BTmodifySqlHelp.Name = "BTmodifySqlHelp";
            this.BTmodifySqlHelp.Size = new System.Drawing.Size(40, 26);
            this.BTmodifySqlHelp.TabIndex = 11;
            this.BTmodifySqlHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.BTmodifySqlHelp.UseVisualStyleBackColor = true;
            this.BTmodifySqlHelp.Click += new System.EventHandler(this.BTmodifySqlHelp_Click);
            // 
            // DGVparameters
            // 
            this.DGVparameters.AllowUserToAddRows = false;
            this.DGVparameters.AutoGenerateColumns = false;
            this.DGVparameters.BackgroundColor = System.Drawing.SystemColors.InactiveBorder;
            this.DGVparameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVparameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.sqlIdDataGridViewTextBoxColumn,
            this.action1,
            this.sqlDtlIdDataGridViewTextBoxColumn,
            this.paramDescrDataGridViewTextBoxColumn,
            this.CMBdataType,
            this.CMBparamTypes,
            this.valueDataGridViewTextBoxColumn,
            this.paramNameDataGridViewTextBoxColumn,
            this.testValueDataGridViewTextBoxColumn});
            this.tableLayoutPanel3.SetColumnSpan(this.DGVparameters, 2);
            this.DGVparameters.DataSource = this.sqlDetailBindingSource;
            this.DGVparameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVparameters.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.DGVparameters.Location = new System.Drawing.Point(4, 183);
            this.DGVparameters.Margin = new System.Windows.Forms.Padding(4);
            this.DGVparameters.Name = "DGVparameters";
            this.DGVparameters.Size = new System.Drawing.Size(1345, 129);
            this.DGVparameters.TabIndex = 6;
            this.DGVparameters.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.DGVparameters_CellValidating);
            this.DGVparameters.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.DGVparameters_EditingControlShowing);
            // 
            // action1
            // 
            this.action1.DataPropertyName = "action1";
            this.action1.HeaderText = "Action";
            this.action1.Name = "action1";
            this.action1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.action1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.action1.Visible = false;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel3.Controls.Add(this.TBmultilineSql, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.BNparameters, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.DGVparameters, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.LBSQLtitle, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.CBmanualSql, 1, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(16, 523);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 4;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 123F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(1353, 316);
            this.tableLayoutPanel3.TabIndex = 7;
            // 
            // BNparameters
            // 
            this.BNparameters.AddNewItem = null;
            this.tableLayoutPanel3.SetColumnSpan(this.BNparameters, 2);
            this.BNparameters.CountItem = this.bindingNavigatorCountItem;
            this.BNparameters.DeleteItem = null;
            this.BNparameters.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorMoveFirstItem,
            this.bindingNavigatorMovePreviousItem,
            this.bindingNavigatorSeparator,
            this.bindingNavigatorPositionItem,
            this.bindingNavigatorCountItem,
            this.bindingNavigatorSeparator1,
            this.bindingNavigatorMoveNextItem,
            this.bindingNavigatorMoveLastItem,
            this.bindingNavigatorSeparator2,
            this.toolStripLabel1,
            this.toolStripSeparator1,
            this.TBexcel,
            this.toolStripSeparator2,
            this.TSBtestSql,
            this.toolStripSeparator3,
            this.TSBshowSql,
            this.toolStripSeparator4,
            this.TSBreset});
            this.BNparameters.Location = new System.Drawing.Point(0, 154);
            this.BNparameters.MoveFirstItem = this.bindingNavigatorMoveFirstItem;
            this.BNparameters.MoveLastItem = this.bindingNavigatorMoveLastItem;
            this.BNparameters.MoveNextItem = this.bindingNavigatorMoveNextItem;
            this.BNparameters.MovePreviousItem = this.bindingNavigatorMovePreviousItem;
            this.BNparameters.Name = "BNparameters";
            this.BNparameters.PositionItem = this.bindingNavigatorPositionItem;
            this.BNparameters.Size = new System.Drawing.Size(1353, 25);
            this.BNparameters.TabIndex = 8;
            this.BNparameters.Text = "bindingNavigator1";
            // 
            // bindingNavigatorCountItem
            // 
            this.bindingNavigatorCountItem.Name = "bindingNavigatorCountItem";
            this.bindingNavigatorCountItem.Size = new System.Drawing.Size(45, 22);
            this.bindingNavigatorCountItem.Text = "of {0}";
            this.bindingNavigatorCountItem.ToolTipText = "Total number of items";
            // 
            // bindingNavigatorMoveFirstItem
            // 
            this.bindingNavigatorMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveFirstItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveFirstItem.Image")));
            this.bindingNavigatorMoveFirstItem.Name = "bindingNavigatorMoveFirstItem";
            this.bindingNavigatorMoveFirstItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveFirstItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMoveFirstItem.Text = "Move first";
            // 
            // bindingNavigatorMovePreviousItem
            // 
            this.bindingNavigatorMovePreviousItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMovePreviousItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMovePreviousItem.Image")));
            this.bindingNavigatorMovePreviousItem.Name = "bindingNavigatorMovePreviousItem";
            this.bindingNavigatorMovePreviousItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMovePreviousItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMovePreviousItem.Text = "Move previous";
            // 
            // bindingNavigatorSeparator
            // 
            this.bindingNavigatorSeparator.Name = "bindingNavigatorSeparator";
            this.bindingNavigatorSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // bindingNavigatorPositionItem
            // 
            this.bindingNavigatorPositionItem.AccessibleName = "Position";
            this.bindingNavigatorPositionItem.AutoSize = false;
            this.bindingNavigatorPositionItem.Name = "bindingNavigatorPositionItem";
            this.bindingNavigatorPositionItem.Size = new System.Drawing.Size(65, 27);
            this.bindingNavigatorPositionItem.Text = "0";
            this.bindingNavigatorPositionItem.ToolTipText = "Current position";
            // 
            // bindingNavigatorSeparator1
            // 
            this.bindingNavigatorSeparator1.Name = "bindingNavigatorSeparator1";
            this.bindingNavigatorSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // bindingNavigatorMoveNextItem
            // 
            this.bindingNavigatorMoveNextItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveNextItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveNextItem.Image")));
            this.bindingNavigatorMoveNextItem.Name = "bindingNavigatorMoveNextItem";
            this.bindingNavigatorMoveNextItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveNextItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMoveNextItem.Text = "Move next";
            // 
            // bindingNavigatorMoveLastItem
            // 
            this.bindingNavigatorMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveLastItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveLastItem.Image")));
            this.bindingNavigatorMoveLastItem.Name = "bindingNavigatorMoveLastItem";
            this.bindingNavigatorMoveLastItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveLastItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMoveLastItem.Text = "Move last";
            // 
            // bindingNavigatorSeparator2
            // 
            this.bindingNavigatorSeparator2.Name = "bindingNavigatorSeparator2";
            this.bindingNavigatorSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(597, 22);
            this.toolStripLabel1.Text = "SQL parameters.  These can be EXCEL parameters from your workbook or constants.";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // TBexcel
            // 
            this.TBexcel.BackColor = System.Drawing.Color.White;
            this.TBexcel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TBexcel.ForeColor = System.Drawing.Color.White;
            this.TBexcel.Image = ((System.Drawing.Image)(resources.GetObject("TBexcel.Image")));
            this.TBexcel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TBexcel.Name = "TBexcel";
            this.TBexcel.Size = new System.Drawing.Size(23, 22);
            this.TBexcel.Text = "EXCEL";
            this.TBexcel.Click += new System.EventHandler(this.TBexcel_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // TSBtestSql
            // 
            this.TSBtestSql.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.TSBtestSql.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.TSBtestSql.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TSBtestSql.ForeColor = System.Drawing.Color.White;
            this.TSBtestSql.Image = ((System.Drawing.Image)(resources.GetObject("TSBtestSql.Image")));
            this.TSBtestSql.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSBtestSql.Name = "TSBtestSql";
            this.TSBtestSql.Size = new System.Drawing.Size(110, 22);
            this.TSBtestSql.Text = "Test your SQL";
            this.TSBtestSql.Click += new System.EventHandler(this.TSBtestSql_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // TSBshowSql
            // 
            this.TSBshowSql.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.TSBshowSql.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.TSBshowSql.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.TSBshowSql.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TSBshowSql.ForeColor = System.Drawing.Color.White;
            this.TSBshowSql.Image = ((System.Drawing.Image)(resources.GetObject("TSBshowSql.Image")));
            this.TSBshowSql.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSBshowSql.Name = "TSBshowSql";
            this.TSBshowSql.Size = new System.Drawing.Size(110, 22);
            this.TSBshowSql.Text = "Show Test Sql";
            this.TSBshowSql.ToolTipText = "Show Test Sql";
            this.TSBshowSql.Click += new System.EventHandler(this.TSBshowSql_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // TSBreset
            // 
            this.TSBreset.BackColor = System.Drawing.Color.Yellow;
            this.TSBreset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.TSBreset.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TSBreset.Image = ((System.Drawing.Image)(resources.GetObject("TSBreset.Image")));
            this.TSBreset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSBreset.Name = "TSBreset";
            this.TSBreset.Size = new System.Drawing.Size(56, 22);
            this.TSBreset.Text = "RESET";
            this.TSBreset.Click += new System.EventHandler(this.TSBreset_Click);
            // 
            // LBSQLtitle
            // 
            this.LBSQLtitle.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.LBSQLtitle.AutoSize = true;
            this.LBSQLtitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBSQLtitle.Location = new System.Drawing.Point(365, 5);
            this.LBSQLtitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.LBSQLtitle.Name = "LBSQLtitle";
            this.LBSQLtitle.Size = new System.Drawing.Size(351, 20);
            this.LBSQLtitle.TabIndex = 7;
            this.LBSQLtitle.Text = "SQL code (double click to manually edit)";
            // 
            // CBmanualSql
            // 
            this.CBmanualSql.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.CBmanualSql.AutoSize = true;
            this.CBmanualSql.Location = new System.Drawing.Point(1150, 5);
            this.CBmanualSql.Margin = new System.Windows.Forms.Padding(4);
            this.CBmanualSql.Name = "CBmanualSql";
            this.CBmanualSql.Size = new System.Drawing.Size(135, 21);
            this.CBmanualSql.TabIndex = 9;
            this.CBmanualSql.Text = "Manual Override";
            this.CBmanualSql.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.CBmanualSql.UseVisualStyleBackColor = true;
            this.CBmanualSql.Click += new System.EventHandler(this.CBmanualSql_Click);
            // 
            // CMfilterTablesOrViews
            // 
            this.CMfilterTablesOrViews.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smnFilterTables,
            this.smnFilterViews,
            this.smnReset});
            this.CMfilterTablesOrViews.Name = "CMfilterTablesOrViews";
            this.CMfilterTablesOrViews.Size = new System.Drawing.Size(159, 76);
            // 
            // smnFilterTables
            // 
            this.smnFilterTables.Name = "smnFilterTables";
            this.smnFilterTables.Size = new System.Drawing.Size(158, 24);
            this.smnFilterTables.Text = "Filter Tables";
            this.smnFilterTables.Click += new System.EventHandler(this.smnFilterTables_Click);
            // 
            // smnFilterViews
            // 
            this.smnFilterViews.Name = "smnFilterViews";
            this.smnFilterViews.Size = new System.Drawing.Size(158, 24);
            this.smnFilterViews.Text = "Filter Views";
            this.smnFilterViews.Click += new System.EventHandler(this.smnFilterViews_Click);
            // 
            // smnReset
            // 
            this.smnReset.Name = "smnReset";
            this.smnReset.Size = new System.Drawing.Size(158, 24);
            this.smnReset.Text = "Reset Filters";
            this.smnReset.Click += new System.EventHandler(this.smnReset_Click);
            // 
            // CMshowTableData
            // 
            this.CMshowTableData.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiShowData});
            this.CMshowTableData.Name = "CMshowTableData";
            this.CMshowTableData.Size = new System.Drawing.Size(151, 28);
            // 
            // tsmiShowData
            // 
            this.tsmiShowData.Name = "tsmiShowData";
            this.tsmiShowData.Size = new System.Drawing.Size(150, 24);
            this.tsmiShowData.Text = "Show Data";
            this.tsmiShowData.Click += new System.EventHandler(this.tsmiShowData_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "Show Tutorial For Databases",
            "Show Tutorial For Excel"});
            this.comboBox1.Location = new System.Drawing.Point(1098, 3);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(183, 24);
            this.comboBox1.TabIndex = 12;
            this.comboBox1.Text = "View Tutorial";
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // sqlIdDataGridViewTextBoxColumn
            // 
            this.sqlIdDataGridViewTextBoxColumn.DataPropertyName = "SqlId";
            this.sqlIdDataGridViewTextBoxColumn.HeaderText = "SqlId";
            this.sqlIdDataGridViewTextBoxColumn.Name = "sqlIdDataGridViewTextBoxColumn";
            this.sqlIdDataGridViewTextBoxColumn.Visible = false;
            // 
            // sqlDtlIdDataGridViewTextBoxColumn
            // 
            this.sqlDtlIdDataGridViewTextBoxColumn.DataPropertyName = "SqlDtlId";
            this.sqlDtlIdDataGridViewTextBoxColumn.HeaderText = "Param ?ID";
            this.sqlDtlIdDataGridViewTextBoxColumn.Name = "sqlDtlIdDataGridViewTextBoxColumn";
            this.sqlDtlIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.sqlDtlIdDataGridViewTextBoxColumn.Width = 90;
            // 
            // paramDescrDataGridViewTextBoxColumn
            // 
            this.paramDescrDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.paramDescrDataGridViewTextBoxColumn.DataPropertyName = "paramDescr";
            this.paramDescrDataGridViewTextBoxColumn.HeaderText = "Description (for Excel)";
            this.paramDescrDataGridViewTextBoxColumn.Name = "paramDescrDataGridViewTextBoxColumn";
            // 
            // CMBdataType
            // 
            this.CMBdataType.DataPropertyName = "dataType";
            this.CMBdataType.HeaderText = "Data Type";
            this.CMBdataType.Name = "CMBdataType";
            this.CMBdataType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.CMBdataType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // CMBparamTypes
            // 
            this.CMBparamTypes.DataPropertyName = "paramType";
            this.CMBparamTypes.HeaderText = "Type";
            this.CMBparamTypes.Name = "CMBparamTypes";
            this.CMBparamTypes.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.CMBparamTypes.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.CMBparamTypes.Width = 150;
            // 
            // valueDataGridViewTextBoxColumn
            // 
            this.valueDataGridViewTextBoxColumn.DataPropertyName = "value";
            this.valueDataGridViewTextBoxColumn.HeaderText = "Constant Value";
            this.valueDataGridViewTextBoxColumn.Name = "valueDataGridViewTextBoxColumn";
            this.valueDataGridViewTextBoxColumn.Width = 120;
            // 
            // paramNameDataGridViewTextBoxColumn
            // 
            this.paramNameDataGridViewTextBoxColumn.DataPropertyName = "paramName";
            this.paramNameDataGridViewTextBoxColumn.HeaderText = "paramName";
            this.paramNameDataGridViewTextBoxColumn.Name = "paramNameDataGridViewTextBoxColumn";
            this.paramNameDataGridViewTextBoxColumn.Visible = false;
            // 
            // testValueDataGridViewTextBoxColumn
            // 
            this.testValueDataGridViewTextBoxColumn.DataPropertyName = "testValue";
            this.testValueDataGridViewTextBoxColumn.HeaderText = "Test Value";
            this.testValueDataGridViewTextBoxColumn.Name = "testValueDataGridViewTextBoxColumn";
            // 
            // sqlDetailBindingSource
            // 
            this.sqlDetailBindingSource.DataSource = typeof(RalroRo.sqlDtl);
            // 
            // AddSql
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1392, 870);
            this.Controls.Add(this.tableLayoutPanel3);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AddSql";
            this.Text = "AddSql";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddSql_FormClosing);
            this.Load += new System.EventHandler(this.AddSql_Load);
            this.Shown += new System.EventHandler(this.AddSql_Shown);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.AddSql_Paint);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVparameters)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BNparameters)).EndInit();
            this.BNparameters.ResumeLayout(false);
            this.BNparameters.PerformLayout();
            this.CMfilterTablesOrViews.ResumeLayout(false);
            this.CMshowTableData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sqlDetailBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView TVtablesAndViews;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TreeView TVresultColumns;
        private System.Windows.Forms.TreeView TVfilters;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label LBtables;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripProgressBar ToolStripProgressBar1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.BindingSource sqlDetailBindingSource;
        private System.Windows.Forms.DataGridView DGVparameters;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label LBSQLtitle;
        private System.Windows.Forms.BindingNavigator BNparameters;
        private System.Windows.Forms.ToolStripLabel bindingNavigatorCountItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveFirstItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMovePreviousItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator;
        private System.Windows.Forms.ToolStripTextBox bindingNavigatorPositionItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator1;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveNextItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveLastItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator2;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton TSBtestSql;
        public System.Windows.Forms.Label LBsqlDescription;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton TSBreset;
        private System.Windows.Forms.ContextMenuStrip CMfilterTablesOrViews;
        private System.Windows.Forms.ToolStripMenuItem smnFilterTables;
        private System.Windows.Forms.ToolStripMenuItem smnFilterViews;
        private System.Windows.Forms.ContextMenuStrip CMshowTableData;
        private System.Windows.Forms.ToolStripMenuItem smnReset;
        private System.Windows.Forms.ToolStripMenuItem tsmiShowData;
        public System.Windows.Forms.TextBox TBmultilineSql;
        public System.Windows.Forms.CheckBox CBmanualSql;
        public System.ComponentModel.BackgroundWorker BWgetSchema;
        private System.Windows.Forms.ToolStripButton TBexcel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.DataGridViewTextBoxColumn sqlIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewButtonColumn action1;
        private System.Windows.Forms.DataGridViewTextBoxColumn sqlDtlIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn paramDescrDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn CMBdataType;
        private System.Windows.Forms.DataGridViewComboBoxColumn CMBparamTypes;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn paramNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn testValueDataGridViewTextBoxColumn;
        private System.Windows.Forms.ToolStripButton TSBshowSql;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.Button BTmodifySqlHelp;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.ComboBox comboBox1;
    }
}
