/*
 * Edits the free-form SQL of one function header (sqlHdr) and its numbered parameter rows
 * (sqlDtl), all selected by the id given to the constructor and read through the shared context.
 * Load fills the text box either from the stored SQL or, when there is none, from a generated
 * template after asking how many parameters to create and inserting their rows. It then binds the
 * two combo columns to lookup lists and the grid to the parameter rows. The test button writes the
 * text and grid edits back before handing off to AddSql, and left clicks on a known table or
 * parameter name open a small context menu.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using RalroRo;

namespace ExcelDBTools
{
    public partial class AddFreeFormSql : Form
    {
        /// <summary>
        /// Every query in this form filters on this id.
        /// </summary>
        int _sqlid;
        /// <summary>
        /// The same context is handed to the AddSql instance used for testing, so both work on one
        /// set of tracked entities.
        /// </summary>
        DraleTraEntities _db;
        sqlHdr _sqlHdr;
        /// <summary>
        /// Only stores the id and context; nothing is read from the database until Load.
        /// </summary>
        public AddFreeFormSql(int inSqlId, DraleTraEntities inDb)
        {
            _sqlid = inSqlId;
            _db = inDb;
            InitializeComponent();
        }

        
        private void AddFreeFormSql_Load(object sender, EventArgs e)
        {
            // The header's fields are read right after this, so a header with this id is expected
            // to exist.
            _sqlHdr = _db.sqlHdr.SingleOrDefault(p => p.SqlId == _sqlid);
            LBsqlDescription.Text = _sqlHdr.functionDescr;
            if (String.IsNullOrEmpty(_sqlHdr.sqlCode))
            {
                // An empty string means valid; for example "5" passes, "0" or "18" gets the range
                // message, and "abc" gets the parse message.
                InputBoxValidation validation = new InputBoxValidation(delegate(string val)
                {
                    int i;
                    bool b = Int32.TryParse(val, out i);
                    if (!b)
                    {
                        return "The value you entered does not seem to be valid, please enter 1-17";
                    }

                    if (i < 1 || i > 17)
                    {
                        return "Value out of range (1-17)";
                    }
                    return "";
                });

                String inputMessage = "";
                
                // The typed text comes back through the ref argument and is only used when the
                // dialog ends with OK.
                DialogResult result = InputBox.Show("Number of Parameters (1-17):", "Enter the number of parameters (you can change this any time later) 1-17:", ref inputMessage, validation);
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    
                    // The validator has already accepted this text as an integer from 1 to 17.
                    int numberOfParameters = Convert.ToInt32(inputMessage);
                    TBmultilineSql.Text = generateDefaultSql(numberOfParameters);
                   
                    // Rows are numbered 1..n to match the ?1..?n placeholders, and an existing row
                    // with the same number is kept rather than added again; its default paramName
                    // "<fieldN>" matches the template text, so the click handler can find it.
                    for (int j = 1; j <= numberOfParameters; j++)
                    {
                        if (!_db.sqlDtl.Any(p => p.SqlId == _sqlid && p.SqlDtlId == j))
                        {
                            sqlDtl sd = new sqlDtl() { SqlId = _sqlid, SqlDtlId = j, paramDescr = String.Format("New Parameter {0}", j), value = "", paramName = String.Format("<field{0}>", j), dataType = "text", paramType = "E", testValue = "Test value", action1 ="SELECT FIELD"};
                            _db.sqlDtl.Add(sd);
                        }
                    }
                    // Saved before the grid query below, so the new rows appear in it.
                    _db.SaveChanges();
                } 
               
            }
            else {
                TBmultilineSql.Text = _sqlHdr.sqlCode;
            }
            try {

                // Value and data property both use the dataType string, so the cell stores that
                // string directly.
                CMBdataType.DataSource = _db.dataTypes.ToList();
                CMBdataType.ValueMember = "dataType";
                CMBdataType.DisplayMember = "dataType";
                CMBdataType.DataPropertyName = "dataType";

                CMBparamTypes.DataSource = _db.paramTypes.ToList();
                CMBparamTypes.ValueMember = "paramType";
                CMBparamTypes.DisplayMember = "paramTypeDescription";
                CMBparamTypes.DataPropertyName = "paramType";
                
                // A list ordered by parameter number; the entities stay attached to the context,
                // so grid edits are written by the next SaveChanges.
                sqlDetailBindingSource.DataSource = _db.sqlDtl.Where(p => p.SqlId == _sqlid).OrderBy(p => p.SqlDtlId).ToList();
                DGVparameters.DataSource = sqlDetailBindingSource;

                
            }
            catch (Exception ex)
            {
                RalroRo.BelmeTo.error_handler(ex.Message, ex, new StackTrace(true), null);
            }
       }


        /// <summary>
        /// Stores the typed SQL in the function and runs it with its test values, as the query
        /// builder's test does; a failure, such as no connection chosen, goes to the message center.
        /// </summary>
        private void BTtestSql_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits any cell still in edit mode into its bound row before saving.
                DGVparameters.EndEdit();
                _sqlHdr.sqlCode = TBmultilineSql.Text;
                _sqlHdr.manualOverride = true;
                _db.SaveChanges();
                new AddSql(null, _sqlid, _db, 0).testSavedSql();
            }
            catch (Exception ex)
            {
                RalroRo.BelmeTo.error_handler(ex.Message, ex, new StackTrace(true), null);
            }
        }

        /// <summary>
        /// Ensures at least one table-name row exists (a "&lt;tableName1&gt;" placeholder), joins
        /// the names with commas and appends one condition per parameter; for 2 parameters and one
        /// table the result is "SELECT &lt;resultValue&gt; FROM &lt;tableName1&gt; WHERE
        /// &lt;field1&gt; = ?1 AND &lt;field2&gt; = ?2", with a double space after WHERE.
        /// </summary>
        private string generateDefaultSql(int numberOfParameters)
        {
            String tables = "";
            if (!_db.sqlTableNames.Any(p => p.SqlId == _sqlid))
            {
                sqlTableNames s = new sqlTableNames() { SqlId = _sqlid, sqlTableName = "<tableName1>", SqlTbaleId = 1 };
                _db.sqlTableNames.Add(s);
                _db.SaveChanges();
            }
            foreach (var table in _db.sqlTableNames.Where(p => p.SqlId == _sqlid))
            {

                // The first name is taken alone and later names are appended after a comma with no
                // space.
                tables = (String.IsNullOrEmpty(tables)) ? String.Format("{0}", table.sqlTableName) : String.Format("{0},{1}", tables, table.sqlTableName);
            }
            String genSql = String.Format("SELECT <resultValue> FROM {0} WHERE ", tables);
        
            for (int i = 1; i <= numberOfParameters; i++) {
                String unitString = String.Format("<field{0}> = ?{0}", i);
                if (i == 1)
                {
                    genSql = String.Format("{0} {1}", genSql, unitString);
                }
                else {
                    genSql = String.Format("{0} AND {1}", genSql, unitString);
                }
            }
            return genSql;
        }

        private void TBmultilineSql_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // For "a <field1> = ?1" clicked at index 4, the space before is at 1 and the one
                // after at 10, so Substring(1, 10) gives " <field1> " and Trim leaves "<field1>".
                int clickPos = TBmultilineSql.GetCharIndexFromPosition(e.Location);
                int startOfword = getIndexOfCharBefore(" ", clickPos, TBmultilineSql.Text);
                int endOfWord = getIndexOfCharAfter(" ", clickPos, TBmultilineSql.Text);
                // A word at the very start or end of the text has no space on one side, so -1 is
                // returned and no menu is shown.
                if (endOfWord > -1 && startOfword > -1)
                {
                    String wordClickdOn = TBmultilineSql.Text.Substring(startOfword, ((endOfWord - startOfword) + 1)).Trim();
                    // Table names are checked first, so a word matching both a table and a
                    // parameter only gets the table menu.
                    sqlTableNames tablecheck = _db.sqlTableNames.SingleOrDefault(p => p.SqlId == _sqlid && p.sqlTableName == wordClickdOn);
                    if (tablecheck != null) {
                        
                        {
                            MenuItem item1 = new MenuItem(string.Format("&Select / Update Table Name: {0}", wordClickdOn));
                            item1.Click += new System.EventHandler(GetTableName_Click);
                            
                            ContextMenu menu1 = new ContextMenu { MenuItems = { item1 } };
                            
                            menu1.Show(this.TBmultilineSql, e.Location);
                            
                        }


                    }
                    else {
                        // Matches parameter rows by their placeholder name, such as "<field1>".
                        sqlDtl paramCheck = _db.sqlDtl.SingleOrDefault(p => p.SqlId == _sqlid && p.paramName == wordClickdOn);
                        if (paramCheck != null) {
                            MenuItem item2 = new MenuItem(string.Format("&Select / Update Field: {0}", wordClickdOn));
                            item2.Click += new System.EventHandler(GetFieldName_Click);

                            ContextMenu menu1 = new ContextMenu { MenuItems = { item2 } };
                            
                            menu1.Show(this.TBmultilineSql, e.Location);
                            
                        
                        }
                    
                    
                    }

                    

                }
                

            }
            
        }


        /// <summary>
        /// Only shows a message.
        /// </summary>
        private void GetFieldName_Click(Object sender, EventArgs e)
        {
            MessageBox.Show("select field from table");
        }

        /// <summary>
        /// Only shows a message.
        /// </summary>
        private void GetTableName_Click(Object sender, EventArgs e)
        {
            MessageBox.Show("select table");
        }

        /// <summary>
        /// Searches forward from position, including it; -1 when no separator follows.
        /// </summary>
        private int getIndexOfCharAfter(string separator, int position, string text)
        {
            return text.IndexOf(separator, position);
        }

        private int getIndexOfCharBefore(string separator, int position, string text)
        {
            // Searches backward from position, including it; -1 when no separator precedes.
            return text.LastIndexOf(separator, position);
        }

        private void TBmultilineSql_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the right button is handled here; left clicks go to the MouseClick handler.
            if (e.Button == MouseButtons.Right)
            {
                MenuItem item1 = new MenuItem("&Insert Table Name at this position");

                MenuItem item2 = new MenuItem("&Insert field from table at this position");

                

                ContextMenu menu1 = new ContextMenu
                {
                    MenuItems = { item1, item2 }
                };


                
                // Show returns once the menu has closed, so it is released then.
                menu1.Show(this.TBmultilineSql, e.Location);
                menu1.Dispose();
            }
        }
    }

}
