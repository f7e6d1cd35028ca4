namespace ExcelDBTools
{
    partial class AddFreeFormSql
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddFreeFormSql));
            this.TBmultilineSql = new System.Windows.Forms.TextBox();
            this.BTtestSql = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.DGVparameters = new System.Windows.Forms.DataGridView();
            this.sqlIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.action1 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.sqlDtlIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.paramDescrDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CMBdataType = new System.Windows.Forms.DataGridViewComboBoxColumn { CellTemplate = new ComboBoxValueCell() };
            this.CMBparamTypes = new System.Windows.Forms.DataGridViewComboBoxColumn { CellTemplate = new ComboBoxValueCell() };
            this.valueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.paramNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.testValueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sqlDetailBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.ToolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.LBsqlDescription = new System.Windows.Forms.Label();
            this.BThelp = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVparameters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sqlDetailBindingSource)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // TBmultilineSql
            // 
            this.TBmultilineSql.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TBmultilineSql.Location = new System.Drawing.Point(16, 44);
            this.TBmultilineSql.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.TBmultilineSql.Multiline = true;
            this.TBmultilineSql.Name = "TBmultilineSql";
            this.TBmultilineSql.Size = new System.Drawing.Size(1164, 558);
            this.TBmultilineSql.TabIndex = 0;
            this.TBmultilineSql.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TBmultilineSql_MouseClick);
            this.TBmultilineSql.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TBmultilineSql_MouseDown);
            // 
            // BTtestSql
            // 
            this.BTtestSql.Location = new System.Drawing.Point(20, 9);
            this.BTtestSql.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.BTtestSql.Name = "BTtestSql";
            this.BTtestSql.Size = new System.Drawing.Size(309, 28);
            this.BTtestSql.TabIndex = 2;
            this.BTtestSql.Text = "Save And Test SQL";
            this.BTtestSql.Click += new System.EventHandler(this.BTtestSql_Click);
            this.BTtestSql.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.DGVparameters);
            this.groupBox1.Location = new System.Drawing.Point(16, 612);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox1.Size = new System.Drawing.Size(1165, 239);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Parameter Settings";
            // 
            // DGVparameters
            // 
            this.DGVparameters.AllowUserToAddRows = false;
            this.DGVparameters.AutoGenerateColumns = false;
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
            this.DGVparameters.DataSource = this.sqlDetailBindingSource;
            this.DGVparameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVparameters.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.DGVparameters.Location = new System.Drawing.Point(4, 19);
            this.DGVparameters.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.DGVparameters.Name = "DGVparameters";
            this.DGVparameters.Size = new System.Drawing.Size(1157, 216);
            this.DGVparameters.TabIndex = 0;
            // 
            // sqlIdDataGridViewTextBoxColumn
            // 
            this.sqlIdDataGridViewTextBoxColumn.DataPropertyName = "SqlId";
            this.sqlIdDataGridViewTextBoxColumn.HeaderText = "SqlId";
            this.sqlIdDataGridViewTextBoxColumn.Name = "sqlIdDataGridViewTextBoxColumn";
            this.sqlIdDataGridViewTextBoxColumn.Visible = false;
            // 
            // action1
            // 
            this.action1.DataPropertyName = "action1";
            this.action1.HeaderText = "Action";
            this.action1.Name = "action1";
            this.action1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.action1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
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
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripProgressBar1,
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 871);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.statusStrip1.Size = new System.Drawing.Size(1197, 26);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // ToolStripProgressBar1
            // 
            this.ToolStripProgressBar1.Name = "ToolStripProgressBar1";
            this.ToolStripProgressBar1.Size = new System.Drawing.Size(133, 20);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(151, 21);
            this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
            // 
            // LBsqlDescription
            // 
            this.LBsqlDescription.AutoSize = true;
            this.LBsqlDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBsqlDescription.Location = new System.Drawing.Point(367, 16);
            this.LBsqlDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.LBsqlDescription.Name = "LBsqlDescription";
            this.LBsqlDescription.Size = new System.Drawing.Size(59, 20);
            this.LBsqlDescription.TabIndex = 5;
            this.LBsqlDescription.Text = "label1";
            // 
            // BThelp
            // 
            this.BThelp.Location = new System.Drawing.Point(1077, 9);
            this.BThelp.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.BThelp.Name = "BThelp";
            this.BThelp.Size = new System.Drawing.Size(100, 28);
            this.BThelp.TabIndex = 6;
            this.BThelp.Text = "HELP";
            this.BThelp.UseVisualStyleBackColor = true;
            // 
            // AddFreeFormSql
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1197, 897);
            this.Controls.Add(this.BThelp);
            this.Controls.Add(this.LBsqlDescription);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.BTtestSql);
            this.Controls.Add(this.TBmultilineSql);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "AddFreeFormSql";
            this.Text = "Add / Modify SQL Free form";
            this.Load += new System.EventHandler(this.AddFreeFormSql_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVparameters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sqlDetailBindingSource)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox TBmultilineSql;
        private System.Windows.Forms.Button BTtestSql;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripProgressBar ToolStripProgressBar1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.DataGridView DGVparameters;
        private System.Windows.Forms.BindingSource sqlDetailBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn sqlIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewButtonColumn action1;
        private System.Windows.Forms.DataGridViewTextBoxColumn sqlDtlIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn paramDescrDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn CMBdataType;
        private System.Windows.Forms.DataGridViewComboBoxColumn CMBparamTypes;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn paramNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn testValueDataGridViewTextBoxColumn;
        private System.Windows.Forms.Label LBsqlDescription;
        private System.Windows.Forms.Button BThelp;
    }
}
