/*
 * Drives a query-builder form that turns a stored SQL header into three checkbox trees (tables,
 * result columns, filter columns) and writes the choices back as SQL text. parseSql reads the
 * stored text with the T-SQL parser into _tablesSelected, _fieldsSelected, _filtersSelected and
 * _whereSelected. getTableSchemaAndindexes then loads one column-schema DataTable per selected
 * table into _fieldsAll, and the populate methods draw the trees from those lists. Tree clicks
 * edit the lists, parseParameters keeps one sqlDtl row per numbered filter in the entity context
 * _db, and buildSql writes SQL whose ?n placeholders carry each row's SqlDtlId. getFinalSql swaps
 * the placeholders for constants, test values or generated subqueries before data is previewed,
 * and the form loads only after it is shown, through loadAllControls.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using RalroRo;

namespace ExcelDBTools
{
    public partial class AddSql : Form
    {
        /// <summary>
        /// TVIF_STATE marks the state and stateMask fields of TVITEM as the ones to apply, and
        /// TVIS_STATEIMAGEMASK selects the state-image bits, which is where a tree view with
        /// CheckBoxes keeps its check box image.
        /// </summary>
        private const int TVIF_STATE = 0x8;
        private const int TVIS_STATEIMAGEMASK = 0xF000;
        private const int TV_FIRST = 0x1100;
        /// <summary>
        /// Set-item message number, counted from the tree-view message base in the way the Win32
        /// headers define it.
        /// </summary>
        private const int TVM_SETITEM = TV_FIRST + 63;

        /// <summary>
        /// Managed mirror of the native tree-view item record; field order and sizes follow the
        /// native layout because SendMessage passes it by reference as the message's lParam.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Auto)]
        private struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public String lpszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }

        /// <summary>
        /// Declared with a ref TVITEM so the struct is marshalled as a pointer in lParam.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref TVITEM lParam);

        /// <summary>
        /// Removes the check box from one node by setting its state image index to zero, leaving
        /// its text and children as they are. Every call in this form comes after the node has been
        /// added to its tree, so node.Handle refers to a real tree item; it is used on root and
        /// group nodes so that only leaf nodes can be checked.
        /// </summary>
        public void HideCheckBox(TreeView tvw, TreeNode node)
        {
            TVITEM tvi = new TVITEM();
            tvi.hItem = node.Handle;
            tvi.mask = TVIF_STATE;
            tvi.stateMask = TVIS_STATEIMAGEMASK;
            // A state of zero under the state-image mask means no state image, which is what hides
            // the box.
            tvi.state = 0;
            SendMessage(tvw.Handle, TVM_SETITEM, IntPtr.Zero, ref tvi);
        }

        /// <summary>
        /// builds a table entry from the name and alias found in the SQL
        /// </summary>
        private sqlTables createTable(StringBuilder tableName, StringBuilder tableAlias)
        {
            sqlTables table = new sqlTables();
            // Square brackets are stripped so that [dbo].[Orders] and dbo.Orders compare equal in
            // the later lookups against the schema rows and the tree.
            table.tableNameFromSql = tableName.ToString().Replace("[", "").Replace("]", "");
            // The <myTable> placeholder written by buildSql arrives here as myTable, because
            // prepareSql turns the angle brackets into square brackets and they are stripped
            // above; returning null keeps it out of the table list, and every caller skips null
            // results.
            if (table.tableNameFromSql == _defaultTable)
            {
                return null;
            }
            // The dotted name is split by part count: Orders gives one piece, dbo.Orders two
            // (schema and table), Sales.dbo.Orders three (database, schema and table).
            String[] pieces = table.tableNameFromSql.Split('.');
            switch (pieces.Count())
            {
                case 1:
                    table.justTableName = table.tableNameFromSql;
                    table.schema = "";
                    table.schemaAndTableName = table.tableNameFromSql;
                    table.dbName = "";
                    // A bare name gets its schema from the first schema row with the same
                    // TABLE_NAME, ignoring case, or an empty string; schemaAndTableName stays the
                    // bare name even when a schema is found.
                    table.schema = getSchemaName(table.tableNameFromSql);
                    table.schemaAndTableName = table.justTableName;
                    break;
                case 2:
                    table.justTableName = pieces[1];
                    table.schema = pieces[0];
                    table.schemaAndTableName = String.Format("{0}.{1}", pieces[0], pieces[1]);
                    table.dbName = "";
                    break;
                case 3:
                    table.justTableName = pieces[2];
                    table.schema = pieces[1];
                    table.schemaAndTableName = String.Format("{0}.{1}", pieces[1], pieces[2]);
                    table.dbName = pieces[0];
                    break;
            }
            // The alias is cleaned the same way and falls back to the full name from the SQL. An
            // unaliased table can therefore still be matched by addField and getListOfFilters
            // through its own name, e.g. the qualifier dbo.Orders finds the table dbo.Orders.
            table.tableAlias = tableAlias.ToString().Replace("[", "").Replace("]", "").Trim();
            if (String.IsNullOrEmpty(table.tableAlias))
            {
                table.tableAlias = table.tableNameFromSql;
            }
            // Fresh lists, filled later by populateFieldsAndFilters (unique key columns) and by
            // buildSql (tables already joined to this one).
            table.completeFieldList = new List<string>();
            table.pairedWithTableList = new List<string>();
            return table;
        }

        /// <summary>
        /// reads the tables (and the join fields) from the FROM clause
        /// </summary>
        private List<sqlTables> getListOfTables(TSqlStatement tss, IList<TableReference> tableSources)
        {
            // Walks the tokens of each FROM source. The first run of identifier and dot tokens is
            // the table name. Identifiers after a whitespace token go to the alias. A comma, LEFT,
            // INNER, RIGHT or JOIN closes the current table, and ON switches to reading join
            // fields until the next JOIN. For "dbo.A a INNER JOIN dbo.B b ON a.ID = b.ID" this
            // yields dbo.A with alias a, dbo.B with alias b, and ID as a join field.
            Boolean inTableName = false;
            // State carried across tokens: inWhereField is true while a join-field name is being
            // read in an ON clause, and tableName and tableAlias collect the text of the table
            // being read.
            Boolean inWhereField = false;
            StringBuilder tableName = new StringBuilder();
            StringBuilder tableAlias = new StringBuilder();
            String lastWhereFieldIdentifier = "";
            List<sqlTables> result = new List<sqlTables>();
            if (tableSources != null)
            {
                foreach (TableReference source in tableSources)
                {
                    // Reset for each FROM source. spaceCount counts whitespace after the name has
                    // started, and any count above zero routes identifiers to the alias; for
                    // 'dbo.A AS a' the AS keyword is skipped but its spaces still count, so the
                    // alias becomes a.
                    int spaceCount = 0;
                    Boolean inOnClause = false;
                    for (int index = source.FirstTokenIndex; index <= source.LastTokenIndex; index++)
                    {
                        TSqlParserToken token = tss.ScriptTokenStream[index];
                        // ON closes the table just read, because a joined table's name and alias
                        // are complete once its condition starts.
                        if (token.TokenType == TSqlTokenType.On)
                        {
                            inTableName = false;
                            sqlTables table = createTable(tableName, tableAlias);
                            if (table != null)
                            {
                                result.Add(table);
                            }
                            tableName.Clear();
                            tableAlias.Clear();
                            spaceCount = 0;
                            inOnClause = true;
                        }
                        if (inOnClause)
                        {
                            // JOIN ends the join condition, and the next table name follows.
                            if (token.TokenType == TSqlTokenType.Join)
                            {
                                inOnClause = false;
                                inWhereField = false;
                            }
                            // Inside ON, whitespace is skipped unless a field name is in progress.
                            // Every identifier or dot overwrites lastWhereFieldIdentifier, so only
                            // the last part of a qualified name survives: a.ID leaves ID.
                            if (token.TokenType != TSqlTokenType.WhiteSpace || inWhereField)
                            {
                                if (token.TokenType == TSqlTokenType.Identifier || token.TokenType == TSqlTokenType.QuotedIdentifier || token.TokenType == TSqlTokenType.AsciiStringOrQuotedIdentifier || token.TokenType == TSqlTokenType.Dot)
                                {
                                    lastWhereFieldIdentifier = token.Text.Replace("\"", "");
                                    inWhereField = true;
                                }
                                // An =, AND or OR ends the pending name and records it once in
                                // _whereSelected as a join field. In 'a.ID = b.ID AND a.Code =
                                // b.Code', ID and Code are recorded at the = signs; the right-hand
                                // names end at AND or at the end of the source and add nothing
                                // new.
                                if (token.TokenType == TSqlTokenType.EqualsSign || token.TokenType == TSqlTokenType.And || token.TokenType == TSqlTokenType.Or)
                                {
                                    if (inWhereField)
                                    {
                                        inWhereField = false;
                                        if (!_whereSelected.Any(p => p.justFieldName == lastWhereFieldIdentifier))
                                        {
                                            _whereSelected.Add(new sqlFields { justFieldName = lastWhereFieldIdentifier });
                                        }
                                        lastWhereFieldIdentifier = "";
                                    }
                                }
                            }
                        }
                        else if (token.TokenType != TSqlTokenType.WhiteSpace || inTableName)
                        {
                            // Outside ON, identifiers and dots build the table name until
                            // whitespace appears, after which they build the alias.
                            if (token.TokenType == TSqlTokenType.Identifier || token.TokenType == TSqlTokenType.QuotedIdentifier || token.TokenType == TSqlTokenType.AsciiStringOrQuotedIdentifier || token.TokenType == TSqlTokenType.Dot)
                            {
                                inTableName = true;
                                if (spaceCount == 0)
                                {
                                    tableName.Append(token.Text.Replace("\"", ""));
                                }
                                else
                                {
                                    tableAlias.Append(token.Text.Replace("\"", ""));
                                }
                            }
                            // Whitespace only reaches this point once a name has started, because
                            // the else-if above lets it through only when inTableName is true;
                            // leading spaces therefore never push the name into the alias.
                            if (token.TokenType == TSqlTokenType.WhiteSpace)
                            {
                                spaceCount++;
                            }
                            else if (token.TokenType == TSqlTokenType.Comma || token.TokenType == TSqlTokenType.Left || token.TokenType == TSqlTokenType.Inner ||
                                     token.TokenType == TSqlTokenType.Right || token.TokenType == TSqlTokenType.Join)
                            {
                                // A comma or a join keyword closes the current table. In 'dbo.A a,
                                // dbo.B b' the comma emits dbo.A with alias a and resets
                                // spaceCount so that dbo.B is read as a name again.
                                if (inTableName)
                                {
                                    inTableName = false;
                                    sqlTables table = createTable(tableName, tableAlias);
                                    if (table != null)
                                    {
                                        result.Add(table);
                                    }
                                    tableName.Clear();
                                    tableAlias.Clear();
                                    spaceCount = 0;
                                }
                            }
                        }
                    }
                    // The last table of a source has no closing token, so it is emitted here once
                    // the token range ends.
                    if (inTableName)
                    {
                        inTableName = false;
                        sqlTables table = createTable(tableName, tableAlias);
                        if (table != null)
                        {
                            result.Add(table);
                        }
                        tableName.Clear();
                        tableAlias.Clear();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up the schema of a bare table name in the connection's schema rows: the first row
        /// whose TABLE_NAME matches, ignoring case, supplies TABLE_SCHEMA, and no match gives an
        /// empty string.
        /// </summary>
        private String getSchemaName(String tableNameOnly)
        {
            String schemaName = "";
            int tableNameOrdinal = _openedConnectionSchema.schemaTables.Columns["TABLE_NAME"].Ordinal;
            foreach (DataRow dr in _openedConnectionSchema.schemaTables.Rows)
            {
                if (dr.ItemArray[tableNameOrdinal].ToString().ToUpper() == tableNameOnly.ToUpper())
                {
                    schemaName = dr.ItemArray[_openedConnectionSchema.schemaTables.Columns["TABLE_SCHEMA"].Ordinal].ToString();
                    break;
                }
            }
            return schemaName;
        }

        /// <summary>
        /// Finds which loaded table owns a column. _fieldsAll is searched in order and the first
        /// DataTable with a COLUMN_NAME equal to fieldName, ignoring case, wins, returning that
        /// DataTable's name (the schema-and-table name set by getTableSchemaAndindexes). A column
        /// present in two tables resolves to the earlier one, and no match returns an empty string,
        /// which the callers treat as unresolved.
        /// </summary>
        private String getTableNameFromField(String fieldName)
        {
            foreach (DataTable dt in _fieldsAll)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (String.Equals(dr["COLUMN_NAME"].ToString(), fieldName, StringComparison.OrdinalIgnoreCase))
                    {
                        return dt.TableName;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// reads the selected fields from the SELECT list
        /// </summary>
        private List<sqlFields> getListOfFields(TSqlStatement tss, IList<SelectElement> fragments)
        {
            // Each SELECT element is read token by token. The last non-operator token is the
            // field, and the tokens in front of it are the qualifier. Operators and parentheses
            // are skipped, so "SUM(o.Amount)" still reads as qualifier "o" and field "Amount".
            List<sqlFields> result = new List<sqlFields>();
            if (fragments != null)
            {
                foreach (TSqlFragment fragment in fragments)
                {
                    // Qualifier and pending name are kept per SELECT element, so nothing leaks
                    // from one column into the next.
                    StringBuilder tableName = new StringBuilder();
                    String lastText = "";
                    for (int index = fragment.FirstTokenIndex; index <= fragment.LastTokenIndex; index++)
                    {
                        TSqlParserToken token = fragment.ScriptTokenStream[index];
                        // AS or whitespace ends the current name: it is emitted with the qualifier
                        // read so far, and both are reset.
                        if (token.TokenType == TSqlTokenType.As || token.TokenType == TSqlTokenType.WhiteSpace)
                        {
                            if (!String.IsNullOrEmpty(lastText))
                            {
                                addField(lastText, tableName, result);
                            }
                            tableName = new StringBuilder();
                            lastText = "";
                        }
                        else if (token.TokenType != TSqlTokenType.Plus && token.TokenType != TSqlTokenType.Minus &&
                                 token.TokenType != TSqlTokenType.Divide && token.TokenType != TSqlTokenType.Star &&
                                 token.TokenType != TSqlTokenType.Ampersand && token.TokenType != TSqlTokenType.LeftParenthesis &&
                                 token.TokenType != TSqlTokenType.RightParenthesis)
                        {
                            // A dot moves the name before it into the qualifier. For "o.Amount"
                            // that is "o", for "dbo.Orders.Id" it is "dbo.Orders"; the part after
                            // the last dot is the field.
                            if (token.TokenType == TSqlTokenType.Dot)
                            {
                                tableName.Append(tableName.Length > 0 ? "." : "").Append(lastText);
                            }
                            // Every kept token, dots included, replaces lastText with its brackets
                            // removed; after 'o.' lastText is '.', so only the name that follows
                            // becomes the field.
                            lastText = token.Text.Replace("[", "").Replace("]", "");
                        }
                    }
                    // The element's final name has no separator after it, so it is emitted once
                    // the loop ends.
                    if (!String.IsNullOrEmpty(lastText))
                    {
                        addField(lastText, tableName, result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Turns one parsed name into a sqlFields entry. An unqualified name is given to the only
        /// selected table, or, with several tables, to the first loaded table that has that column.
        /// A qualifier equal to a selected table's alias is mapped to that table's
        /// schemaAndTableName in realTableName; any other qualifier is used as it is. The myField
        /// placeholder and names whose table can't be found are not added.
        /// </summary>
        private void addField(String lastText, StringBuilder tablename, List<sqlFields> result)
        {
            sqlFields field = new sqlFields();
            field.tableNameFromSql = tablename.ToString();
            field.justFieldName = lastText;
            // sqlDtlId 0 marks a result column as opposed to a numbered filter; the tree handlers
            // remove result columns by this value.
            field.sqlDtlId = 0;
            if (String.IsNullOrEmpty(field.tableNameFromSql) && field.justFieldName != _defaultField)
            {
                if (_tablesSelected.Count == 1)
                {
                    field.tableNameFromSql = _tablesSelected[0].schemaAndTableName;
                }
                else
                {
                    field.tableNameFromSql = getTableNameFromField(field.justFieldName);
                }
            }
            if (!String.IsNullOrEmpty(field.tableNameFromSql) && field.justFieldName != _defaultField)
            {
                // SingleOrDefault needs aliases to be distinct among the selected tables; two
                // selected tables sharing one alias make it throw.
                sqlTables table = _tablesSelected.SingleOrDefault(p => p.tableAlias == field.tableNameFromSql);
                if (table != null)
                {
                    field.realTableName = table.schemaAndTableName;
                }
                else
                {
                    field.realTableName = field.tableNameFromSql;
                }
                result.Add(field);
            }
        }

        /// <summary>
        /// reads the filters (parameters) and the join fields from the WHERE clause
        /// </summary>
        private List<sqlFields> getListOfFilters(TSqlStatement tss, WhereClause whereClause)
        {
            // isSaved is false between a comparison operator and the token that settles it: an
            // integer makes the pending field a numbered filter, another identifier makes it a
            // join field. For the prepared text 'WHERE dbo.A.ID = dbo.B.ID AND dbo.A.Code = 1',
            // the first = creates field ID with table dbo.A, the identifier dbo after it saves ID
            // to _whereSelected, and the next = creates Code on dbo.A, which the integer 1 turns
            // into filter number 1.
            Boolean isSaved = true;
            List<sqlFields> result = new List<sqlFields>();
            if (whereClause != null)
            {
                String lastIdentifier = "";
                StringBuilder fullName = new StringBuilder();
                int paramId = 0;
                sqlFields field = null;
                for (int index = whereClause.FirstTokenIndex; index <= whereClause.LastTokenIndex; index++)
                {
                    TSqlParserToken token = tss.ScriptTokenStream[index];
                    if (token.TokenType == TSqlTokenType.Identifier || token.TokenType == TSqlTokenType.QuotedIdentifier || token.TokenType == TSqlTokenType.AsciiStringOrQuotedIdentifier)
                    {
                        // An identifier arriving while a field is unsaved means the comparison's
                        // right side is a column, so the field is recorded once as a join field;
                        // an empty name, as left by a bare AND or parenthesis, is ignored.
                        if (!isSaved)
                        {
                            if (!_whereSelected.Any(p => p.justFieldName == field.justFieldName) && !String.IsNullOrEmpty(field.justFieldName))
                            {
                                _whereSelected.Add(field);
                            }
                            isSaved = true;
                        }
                    }
                    // Identifiers and dots accumulate the qualified name, e.g. dbo.A.Code, while
                    // lastIdentifier keeps only the last part without brackets or double quotes.
                    if (token.TokenType == TSqlTokenType.Identifier || token.TokenType == TSqlTokenType.QuotedIdentifier || token.TokenType == TSqlTokenType.AsciiStringOrQuotedIdentifier || token.TokenType == TSqlTokenType.Dot)
                    {
                        fullName.Append(token.Text.Replace("\"", ""));
                        lastIdentifier = token.Text.Replace("[", "").Replace("]", "").Replace("\"", "");
                    }
                    if (token.TokenType == TSqlTokenType.EqualsSign || token.TokenType == TSqlTokenType.Or || token.TokenType == TSqlTokenType.And ||
                        token.TokenType == TSqlTokenType.Ampersand || token.TokenType == TSqlTokenType.LeftParenthesis)
                    {
                        field = new sqlFields();
                        // The qualifier is everything in front of '.' plus the last identifier:
                        // for fullName dbo.A.Code and Code, IndexOf gives 5 and the table is
                        // dbo.A. Without a dot the search gives -1 and the table stays empty.
                        int position = fullName.ToString().IndexOf(String.Format(".{0}", lastIdentifier));
                        if (position > 0)
                        {
                            field.tableNameFromSql = fullName.ToString().Remove(position);
                        }
                        else
                        {
                            field.tableNameFromSql = "";
                        }
                        field.justFieldName = lastIdentifier;
                        field.realTableName = "";
                        fullName.Clear();
                        lastIdentifier = "";
                        isSaved = false;
                    }
                    // A number after a comparison is the placeholder id: prepareSql removed the
                    // '?', so '?2' arrives as the integer 2 and becomes sqlDtlId. The
                    // myFilterField placeholder is skipped. Table resolution then follows
                    // addField: the bracket-free qualifier, else the only table or the first
                    // loaded table with the column, with an alias mapped to its table's
                    // schemaAndTableName.
                    if (token.TokenType == TSqlTokenType.Integer && field != null && field.justFieldName != _defaultFilter)
                    {
                        isSaved = true;
                        paramId = Convert.ToInt32(token.Text);
                        field.tableNameFromSql = field.tableNameFromSql.Replace("[", "").Replace("]", "");
                        if (String.IsNullOrEmpty(field.tableNameFromSql))
                        {
                            if (_tablesSelected.Count == 1)
                            {
                                field.tableNameFromSql = _tablesSelected[0].schemaAndTableName;
                            }
                            else
                            {
                                field.tableNameFromSql = getTableNameFromField(field.justFieldName);
                            }
                        }
                        field.sqlDtlId = paramId;
                        if (!String.IsNullOrEmpty(field.tableNameFromSql))
                        {
                            sqlTables table = _tablesSelected.SingleOrDefault(p => p.tableAlias == field.tableNameFromSql);
                            if (table != null)
                            {
                                field.realTableName = table.schemaAndTableName;
                            }
                            else
                            {
                                field.realTableName = field.tableNameFromSql;
                            }
                        }
                        result.Add(field);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks SQL text and returns the verdict as a one-column DataTable named Messages.
        /// TableName is ERROR with one row per parse message, ERROR with one row for each DELETE,
        /// UPDATE or INSERT statement, or SUCCESS with one congratulation row; parse errors return
        /// before any statement is checked. '?' is removed and angle brackets become square
        /// brackets first, so ?3 and &lt;myTable&gt; parse as the integer 3 and a bracketed name.
        /// </summary>
        public DataTable isSqlValid(String sqlCode)
        {
            DataTable result = new DataTable();
            DataColumn messages = new DataColumn("Messages");
            result.Columns.Add(messages);
            IList<ParseError> errors;
            using (StringReader reader = new StringReader(sqlCode.Replace("?", "").Replace("<", "[").Replace(">", "]")))
            {
                TSqlScript script = _sqlParser.Parse(reader, out errors) as TSqlScript;
                if (errors.Count > 0)
                {
                    result.TableName = "ERROR";
                    foreach (ParseError error in errors)
                    {
                        result.Rows.Add(error.Message);
                    }
                    return result;
                }
                Boolean notAllowed = false;
                foreach (TSqlBatch batch in script.Batches)
                {
                    foreach (TSqlStatement statement in batch.Statements)
                    {
                        if (statement is DeleteStatement)
                        {
                            notAllowed = true;
                            result.Rows.Add("DELETE statements are not allowed!");
                        }
                        if (statement is UpdateStatement)
                        {
                            notAllowed = true;
                            result.Rows.Add("UPDATE statements are not allowed!");
                        }
                        if (statement is InsertStatement)
                        {
                            notAllowed = true;
                            result.Rows.Add("INSERT statements are not allowed!");
                        }
                    }
                }
                if (notAllowed)
                {
                    result.TableName = "ERROR";
                }
                else
                {
                    result.TableName = "SUCCESS";
                    result.Rows.Add("Congratulations - there were no errors.");
                }
            }
            return result;
        }

        /// <summary>
        /// Prepares stored SQL for the parser: removes '?' so placeholders read as integers,
        /// brackets the angle-bracket placeholders, and replaces each run of two or more whitespace
        /// characters with one space, leaving a single tab or newline as it is. Each word in
        /// _reservedWords is then bracketed where a space or dot surrounds it, case-sensitively: '
        /// public.Orders' becomes ' [public].Orders' and 'x.public.y' becomes 'x.[public].y'.
        /// </summary>
        private String prepareSql(String sql)
        {
            String result = sql.Replace("?", "").Replace("<", "[").Replace(">", "]");
            result = trimmer.Replace(result, " ");
            foreach (String word in _reservedWords)
            {
                if (result.Contains(String.Format(" {0} ", word)))
                {
                    result = result.Replace(String.Format(" {0} ", word), String.Format(" [{0}] ", word));
                }
                if (result.Contains(String.Format(" {0}.", word)))
                {
                    result = result.Replace(String.Format(" {0}.", word), String.Format(" [{0}].", word));
                }
                if (result.Contains(String.Format(".{0}.", word)))
                {
                    result = result.Replace(String.Format(".{0}.", word), String.Format(".[{0}].", word));
                }
            }
            return result;
        }

        /// <summary>
        /// parse the stored SQL into the selected tables, fields and filters
        /// </summary>
        public void parseSql()
        {
            // Empty stored SQL leaves the selection lists as they are.
            if (!String.IsNullOrEmpty(_sqlHdr.sqlCode))
            {
                IList<ParseError> errors;
                using (StringReader reader = new StringReader(prepareSql(_sqlHdr.sqlCode)))
                {
                    TSqlScript script = _sqlParser.Parse(reader, out errors) as TSqlScript;
                    // Only SELECT statements are read, and each one replaces the table, field and
                    // filter lists, so with several SELECTs the last one wins. The cast expects a
                    // plain query specification; a query expression of another kind, such as a
                    // UNION, throws InvalidCastException.
                    foreach (TSqlBatch batch in script.Batches)
                    {
                        foreach (TSqlStatement statement in batch.Statements)
                        {
                            if (statement is SelectStatement)
                            {
                                QuerySpecification query = (QuerySpecification)((SelectStatement)statement).QueryExpression;
                                // Tables come first and their schemas are loaded before fields and
                                // filters are read, because resolving an unqualified column needs
                                // both the selected tables and the column lists in _fieldsAll. A
                                // missing FROM clause gives an empty table list.
                                _tablesSelected = getListOfTables(statement, query.FromClause == null ? new List<TableReference>() : query.FromClause.TableReferences);
                                getTableSchemaAndindexes();
                                _fieldsSelected = getListOfFields(statement, query.SelectElements);
                                _filtersSelected = getListOfFilters(statement, query.WhereClause);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// synchronize the parameter rows with the selected filters
        /// </summary>
        private void parseParameters()
        {
            // Keeps the sqlDtl rows of this header in step with _filtersSelected, keyed by
            // SqlDtlId. Every row is first unmarked, each filter then finds or creates its row and
            // marks it 'X', and the grid is rebound to the rows of _sqlId ordered by id. Changes
            // are saved after the unmarking and again after each filter.
            Boolean found = false;
            String tableNameToMatch = "";
            foreach (sqlDtl detail in _db.sqlDtl.Where(p => p.SqlId == _sqlHdr.SqlId))
            {
                detail.processedFlag = "";
            }
            _db.SaveChanges();

            foreach (sqlFields filterFields in _filtersSelected)
            {
                found = false;
                // A filter numbered 2 maps to the row with SqlDtlId 2. A new row starts with an
                // empty name and type, action 'SELECT FIELD' and no effective-date logic.
                sqlDtl thisDetail = _db.sqlDtl.SingleOrDefault(p => p.SqlId == _sqlHdr.SqlId && p.SqlDtlId == filterFields.sqlDtlId);
                if (thisDetail == null)
                {
                    thisDetail = new sqlDtl
                    {
                        SqlId = _sqlHdr.SqlId,
                        SqlDtlId = filterFields.sqlDtlId,
                        paramName = "",
                        paramType = "",
                        action1 = "SELECT FIELD",
                        effectiveDateLogic = ""
                    };
                    _db.sqlDtl.Add(thisDetail);
                }
                thisDetail.processedFlag = "X";
                // The type lookup runs only when the row's column name changes, so a row whose
                // filter keeps its name keeps any type, constant or date logic chosen in the grid.
                if (thisDetail.paramName != filterFields.justFieldName)
                {
                    thisDetail.paramName = filterFields.justFieldName;
                    thisDetail.paramDescr = filterFields.justFieldName;
                    foreach (DataTable dt in _fieldsAll.Where(p => p.TableName != "ERROR"))
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (!String.IsNullOrEmpty(filterFields.realTableName))
                            {
                                // The schema row's table name is built with as many parts as
                                // realTableName has: one dot gives schema.table, two dots
                                // catalog.schema.table, and no dot uses realTableName itself, so
                                // any row matches; an empty realTableName also matches any row.
                                // E.g. realTableName dbo.Orders against a row with schema dbo and
                                // table orders gives dbo.orders, equal when case is ignored.
                                switch (filterFields.realTableName.Count(c => c == '.'))
                                {
                                    case 1:
                                        tableNameToMatch = String.Format("{0}.{1}", dr["TABLE_SCHEMA"].ToString(), dr["TABLE_NAME"]);
                                        break;
                                    case 2:
                                        tableNameToMatch = String.Format("{0}.{1}.{2}", dr["TABLE_CATALOG"].ToString(), dr["TABLE_SCHEMA"].ToString(), dr["TABLE_NAME"]);
                                        break;
                                    default:
                                        tableNameToMatch = filterFields.realTableName;
                                        break;
                                }
                            }
                            else
                            {
                                tableNameToMatch = "";
                            }
                            if (dr["COLUMN_NAME"].ToString() == thisDetail.paramName)
                            {
                                if (String.IsNullOrEmpty(tableNameToMatch) || tableNameToMatch.ToUpper() == filterFields.realTableName.ToUpper())
                                {
                                    // The column's database type is kept and mapped to the grid's
                                    // data type by Data.getDataType, and the row becomes an 'E'
                                    // parameter.
                                    thisDetail.sqlDBDataType = dr["DATA_TYPE"].ToString();
                                    thisDetail.dataType = Data.getDataType(thisDetail.sqlDBDataType);
                                    thisDetail.paramType = "E";
                                    found = true;
                                    // A column named SETID becomes a constant 'C' parameter with
                                    // the value SHARE instead.
                                    if (thisDetail.paramName == "SETID")
                                    {
                                        thisDetail.paramType = "C";
                                        thisDetail.value = "SHARE";
                                    }
                                    // This break leaves only the row loop; the found check below
                                    // leaves the table loop.
                                    break;
                                }
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }
                }
                // A row whose type is still empty, such as a new row whose column was found in no
                // loaded table, gets type 'E' and the data type mapped from 'text'.
                if (String.IsNullOrEmpty(thisDetail.paramType))
                {
                    thisDetail.paramType = "E";
                    thisDetail.dataType = Data.getDataType("text");
                }
                _db.SaveChanges();
            }

            //remove the parameters that are no longer used
            foreach (sqlDtl detail in _db.sqlDtl.Where(p => p.SqlId == _sqlHdr.SqlId && p.processedFlag == " "))
            {
                _db.sqlDtl.Remove(detail);
            }
            // The grid, its navigator and the binding source all point at a freshly queried list
            // so added and changed rows show up, and the header's parameter counts are recomputed
            // and saved.
            sqlDetailBindingSource.DataSource = _db.sqlDtl.Where(p => p.SqlId == _sqlId).OrderBy(p => p.SqlDtlId).ToList();
            BNparameters.BindingSource = sqlDetailBindingSource;
            DGVparameters.DataSource = sqlDetailBindingSource;
            resetNumberOfParameters();
        }

        /// <summary>
        /// Words that prepareSql wraps in square brackets when they appear as names, so that the
        /// parser accepts them.
        /// </summary>
        public string[] _reservedWords = {"public" };
        /// <summary>
        /// Matches runs of two or more whitespace characters; prepareSql replaces each run with one
        /// space.
        /// </summary>
        private static readonly Regex trimmer = new Regex("\\s\\s+");
        //data section
        private const string _defaultField = "myField";
        /// <summary>
        /// Placeholder names that buildSql writes in angle brackets when nothing is selected,
        /// giving 'SELECT &lt;myField&gt; FROM &lt;myTable&gt; WHERE &lt;myFilterField&gt; = ?1';
        /// the parsing methods compare against them so that the placeholders are skipped when that
        /// text is read back.
        /// </summary>
        private const string _defaultFilter = "myFilterField";
        private const string _defaultTable = "myTable";

        /// <summary>
        /// 1 means the form checks for a running process named EXCEL on load and before launching
        /// it, and shows a warning in that case.
        /// </summary>
        public int _PGshowwarningtestexcel;

        /// <summary>
        /// Case-insensitive substrings applied to the schema-qualified names in the
        /// tables-and-views tree, the first to tables and the second to views; empty means no
        /// filter.
        /// </summary>
        public string _tableFilter = "";
        public string _viewFilter = "";

        /// <summary>
        /// Schema rows of the open connection; schemaTables supplies TABLE_NAME, TABLE_SCHEMA and
        /// TABLE_TYPE to the tree and to the schema lookups.
        /// </summary>
        public openedConnectionsSchemas _openedConnectionSchema;
        /// <summary>
        /// Key of the sqlHdr being edited, used to load the header and to select its sqlDtl rows.
        /// </summary>
        public int _sqlId;

        /// <summary>
        /// Connection record shared by schema loads and data previews; its tableName, tableViewSql,
        /// worksheet and sql are overwritten before each use.
        /// </summary>
        public dataConnections _selectedConnection;
        public sqlHdr _sqlHdr;

        /// <summary>
        /// Selection state shared by the trees, the parser and buildSql: selected tables, result
        /// columns (sqlDtlId 0), numbered filters (sqlDtlId 1 and up) and join fields applied to
        /// every pair of tables.
        /// </summary>
        public List<sqlTables> _tablesSelected = new List<sqlTables>();
        public List<sqlFields> _fieldsSelected = new List<sqlFields>();
        public List<sqlFields> _filtersSelected = new List<sqlFields>();
        public List<sqlFields> _whereSelected = new List<sqlFields>();

        public List<string> _uniqueIndexes = new List<string>();
        public List<string> _nonUniqueIndexes = new List<string>();
        /// <summary>
        /// One column-schema DataTable per selected table, named by schemaAndTableName; its rows
        /// carry COLUMN_NAME, DATA_TYPE, IsKey, IsUnique and UNIQUE_KEY_FIELDS among others, and
        /// tables named ERROR are skipped wherever they are read.
        /// </summary>
        public List<DataTable> _fieldsAll = new List<DataTable>();

        public DraleTraEntities _db;
        /// <summary>
        /// Guard for ComboBox_SelectedIndexChanged: false arms it when a combo editor is shown,
        /// true after the first handled change and while the form closes.
        /// </summary>
        public bool _initData;

        /// <summary>
        /// Tree selection saved while a context menu is opened on another node, and restored right
        /// after.
        /// </summary>
        private TreeNode m_OldSelectNode;

        /// <summary>
        /// T-SQL parser created with quoted identifiers on, shared by parseSql and isSqlValid.
        /// </summary>
        public TSql100Parser _sqlParser = new TSql100Parser(true);

        public delegate void myDelegatePopulateTreeTablesAndViews();

        /// <summary>
        /// Signature of the progress callback passed to Data.getDataBackground; setStatus matches
        /// it.
        /// </summary>
        public delegate void setStatusDelegate(string myMessage, bool final);

        /// <summary>
        /// Stores the schema, the header key and the entity context; nothing is read from them
        /// until Load and Shown. The NodeMouseClick handlers are attached here, after
        /// InitializeComponent has created the trees.
        /// </summary>
        public AddSql(openedConnectionsSchemas oCs, int sqlId, DraleTraEntities inDb, int donotshowexcelwarning)
        {
            _openedConnectionSchema = oCs;
            _sqlId = sqlId;
            _db = inDb;
            InitializeComponent();
            _PGshowwarningtestexcel = donotshowexcelwarning;

            this.TVtablesAndViews.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TVtablesAndViews_NodeMouseClick);
            this.TVresultColumns.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TVresultColumns_NodeMouseClick);
            this.TVfilters.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TVfilters_NodeMouseClick);
        }

        /// <summary>
        /// Runs before the form is shown: optionally warns about a running EXCEL process, loads the
        /// header and its connection, and shows the stored description and SQL. The heavier parsing
        /// waits for Shown.
        /// </summary>
        private void AddSql_Load(object sender, EventArgs e)
        {
            toolStripStatusLabel1.Text = "Loading Form....";
            if (_PGshowwarningtestexcel == 1 && checkIfExcelIsRunning())
            {
                showWarningThatExcelIsRunning();
            }
            _sqlHdr = _db.sqlHdr.SingleOrDefault(p => p.SqlId == _sqlId);
            _selectedConnection = _db.dataConnections.SingleOrDefault(p => p.connectionId == _sqlHdr.connectionId);
            LBsqlDescription.Text = _sqlHdr.functionName + " : " + _sqlHdr.functionDescr;

            TBmultilineSql.Text = _sqlHdr.sqlCode;
        }

        /// <summary>
        /// Fills every control from the header in a fixed order: manual-override state, a parse of
        /// the stored SQL (which also loads the column schemas), the tables tree, the column and
        /// filter trees (which sync parameters), the combo column sources, a second parameter sync,
        /// and finally buildSql. Any exception is logged and shown in the status bar, and the
        /// progress bar and cursor are reset either way.
        /// </summary>
        public void loadAllControls()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                DataGridViewCellStyle dg = new DataGridViewCellStyle();
                dg.BackColor = colors.DGValternatingRowColor;
                DGVparameters.AlternatingRowsDefaultCellStyle = dg;

                // When manual override is off, the box is disabled here.
                CBmanualSql.Checked = (bool)_sqlHdr.manualOverride;
                if (!CBmanualSql.Checked)
                {
                    CBmanualSql.Enabled = false;
                }
                //populate the tables and views and pre populate tables into the memory
                parseSql();

                PopulateTreeTablesAndViews();

                //populate our variables for combobox edits
                populateFieldsAndFilters();

                //populate combo drop down boxes
                CMBdataType.DataSource = _db.dataTypes.ToList();
                // The data-type column shows and stores the dataType text; the parameter-type
                // column shows paramTypeDescription but stores the paramType code, such as E, C, D
                // or N.
                CMBdataType.ValueMember = "dataType";
                CMBdataType.DisplayMember = "dataType";
                CMBdataType.DataPropertyName = "dataType";
                CMBparamTypes.DataSource = _db.paramTypes.ToList();
                CMBparamTypes.ValueMember = "paramType";
                CMBparamTypes.DisplayMember = "paramTypeDescription";
                CMBparamTypes.DataPropertyName = "paramType";

                parseParameters();

                buildSql(); //sets the final SQL with ? to keep track of parameter IDs

                toolStripStatusLabel1.Text = "";
            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex, new System.Diagnostics.StackTrace(true));
                toolStripStatusLabel1.Text = String.Format("ERROR loading SQL.  Please review message center: {0}", ex.Message);
            }
            ToolStripProgressBar1.Style = ProgressBarStyle.Continuous;
            ToolStripProgressBar1.Value = 0;
            ToolStripProgressBar1.MarqueeAnimationSpeed = 0;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// I am only getting this event when I click another row after choosing a vlaue in my editable combobox. 
        ///So the behaviour I want is that I would like the event to be raised when I choose a vlaue from 
        ///the combobox, not when I click another cell. Can anyone please help? 
        /// http://social.msdn.microsoft.com/Forums/en-US/winforms/thread/b1857769-cfbf-4a1b-a2df-39cd239c6c1b/
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param> 

        private void DGVparameters_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid reuses its editing control, so the handler is removed before it is added
            // again to keep exactly one subscription; _initData is cleared so the next selection
            // change in this editor is handled.
            ComboBox comboBox = e.Control as ComboBox;
            if (comboBox != null)
            {
                comboBox.SelectedIndexChanged -= new EventHandler(ComboBox_SelectedIndexChanged);
                comboBox.SelectedIndexChanged += new EventHandler(ComboBox_SelectedIndexChanged);
                _initData = false;
            }
        }

        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the first change after the editor opens is handled, since the flag is set at
            // once; later changes wait until the editor is shown again.
            if (!_initData)
            {
                _initData = true;
                ComboBox selectedBox = (ComboBox)sender;
                // Only the parameter-type combo carries paramTypes items; data-type changes are
                // not handled here.
                if (selectedBox.SelectedItem is paramTypes)
                {
                    if (DGVparameters.CurrentRow.Index > -1)
                    {
                        this.Cursor = Cursors.WaitCursor;
                        paramTypes ptData = (paramTypes)selectedBox.SelectedItem;
                        // The row is taken from the binding source's current item, and its entity
                        // is fetched from the context by SqlId and SqlDtlId so that the entity
                        // receives the new type and logic.
                        sqlDtl thisDetail = (sqlDtl)sqlDetailBindingSource.Current;
                        sqlDtl thisSqlDtl = _db.sqlDtl.SingleOrDefault(p => p.SqlId == thisDetail.SqlId && p.SqlDtlId == thisDetail.SqlDtlId);
                        if (thisDetail != null)
                        {
                            // Choosing 'D' builds a correlated subquery returning the latest value
                            // of the parameter's column among rows sharing its other unique-key
                            // columns. For paramName ValidFrom in table Prices of schema dbo with
                            // UNIQUE_KEY_FIELDS 'ItemId,ValidFrom' the text is '(SELECT
                            // MAX(ValidFrom) FROM Prices Prices123 WHERE Prices123.ItemId =
                            // dbo.Prices.ItemId)'.
                            if (ptData.paramType == "D")
                            {
                                Boolean updatentered = false;
                                foreach (DataTable dt in _fieldsAll.Where(p => p.TableName != "ERROR"))
                                {
                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        // The first column row in any loaded table with the same
                                        // name and a non-empty key list is used; without such a
                                        // row, no logic is generated.
                                        if (dr["COLUMN_NAME"].ToString() == thisDetail.paramName && !String.IsNullOrEmpty(dr["UNIQUE_KEY_FIELDS"].ToString()))
                                        {
                                            String[] keyValNames = dr["UNIQUE_KEY_FIELDS"].ToString().Split(',');
                                            StringBuilder sb = new StringBuilder();
                                            // The suffix gives the inner table an alias distinct
                                            // from the outer table's name, so the correlation
                                            // compares the inner alias with the outer
                                            // schema-qualified table.
                                            String aliasName = dr["TABLE_NAME"].ToString() + "123";
                                            sb.Append(String.Format("(SELECT MAX({0}) FROM {1} {2} WHERE ", thisSqlDtl.paramName,
                                                                                                            dr["TABLE_NAME"],
                                                                                                            aliasName));
                                            Boolean isFirst = true;
                                            foreach (String temp in keyValNames)
                                            {
                                                // The parameter's own column is left out of the
                                                // correlation, since it is the column being
                                                // maximised.
                                                if (temp.Trim() != thisSqlDtl.paramName)
                                                {
                                                    if (!isFirst)
                                                    {
                                                        sb.Append(" AND ");
                                                    }
                                                    sb.Append(String.Format("{0}.{1} = {2}.{3}.{1}", aliasName, temp.Trim(), dr["TABLE_SCHEMA"], dr["TABLE_NAME"]));
                                                    isFirst = false;
                                                }
                                            }
                                            sb.Append(")");
                                            thisSqlDtl.paramType = "D";
                                            thisSqlDtl.effectiveDateLogic = sb.ToString();

                                            // The grid edit is committed, the entity saved, and
                                            // then the binding source's edit ended; the loops stop
                                            // at the first matching row.
                                            DGVparameters.EndEdit();
                                            _db.SaveChanges();
                                            sqlDetailBindingSource.EndEdit();
                                            updatentered = true;
                                            break;
                                        }
                                    }
                                    if (updatentered)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        this.Cursor = Cursors.Default;
                    }
                }
            }
        }

        /// <summary>
        /// pull the data from the database to populate our treeview
        /// </summary>
        public void PopulateTreeTablesAndViews()
        {
            // Rebuilds the tree from scratch on each call, so the name filters and the current
            // table selection are applied again every time.
            TVtablesAndViews.Nodes.Clear();

            TreeNode nodeTables = new TreeNode();
            // Connection type 'E' lists worksheets instead of tables, and the label text changes
            // with it.
            if (_selectedConnection.connectionType == "E")
            {
                nodeTables.Text = "Worksheets";
                LBtables.Text = "Select a worksheet (right click to filter or view data)";
            }
            else
            {
                nodeTables.Text = "Tables";
                LBtables.Text = "Select a table (right click to filter or view data)";
            }
            TreeNode nodeViews = new TreeNode();
            nodeViews.Text = "Views";
            int i = 0;
            int j = 0;
            bool expandTable = false;
            bool expandView = false;
            bool showTables = false;
            bool showViews = false;
            // Sorting the default view by TABLE_NAME orders nodes by table name, not by schema.
            _openedConnectionSchema.schemaTables.DefaultView.Sort = "TABLE_NAME";

            foreach (DataRowView dr in _openedConnectionSchema.schemaTables.DefaultView)
            {
                string tableSchemaAndName;
                if (!String.IsNullOrEmpty(dr["TABLE_SCHEMA"].ToString()))
                {
                    tableSchemaAndName = String.Format("{0}.{1}", dr["TABLE_SCHEMA"].ToString(), dr["TABLE_NAME"].ToString());
                }
                else
                {
                    tableSchemaAndName = dr["TABLE_NAME"].ToString();
                }
                Boolean isTable = false;
                // Any TABLE_TYPE containing TABLE, such as BASE TABLE, counts as a table;
                // everything else goes under Views. showTables and showViews are set before
                // filtering, so a root can appear with no children when a filter excludes them
                // all.
                if (dr["TABLE_TYPE"].ToString().Contains("TABLE"))
                {
                    isTable = true;
                    showTables = true;
                }
                else
                {
                    isTable = false;
                    showViews = true;
                }
                // The table filter applies only to tables and the view filter only to views, each
                // as a case-insensitive substring of the schema-qualified name: filter 'ord' keeps
                // dbo.Orders and sales.OrderLines. A match expands its root.
                if (!String.IsNullOrEmpty(_tableFilter))
                {
                    if (isTable)
                    {
                        if (!tableSchemaAndName.ToUpper().Contains(_tableFilter.ToUpper()))
                        {
                            continue;
                        }
                        else
                        {
                            expandTable = true;
                        }
                    }
                }

                if (!String.IsNullOrEmpty(_viewFilter) && !isTable)
                {
                    if (!tableSchemaAndName.ToUpper().Contains(_viewFilter.ToUpper()))
                    {
                        continue;
                    }
                    else
                    {
                        expandView = true;
                    }
                }

                TreeNode node = new TreeNode();
                node.Text = tableSchemaAndName;
                // Text holds the schema-qualified name compared with _tablesSelected, while Tag
                // keeps the bare TABLE_NAME.
                node.Tag = dr["TABLE_NAME"].ToString();

                if (isTable)
                {
                    nodeTables.Nodes.Add(node);
                    i = i + 1;
                }
                else
                {
                    j = j + 1;
                    nodeViews.Nodes.Add(node);
                }

                // Tables already selected are drawn checked and red, and their root is expanded.
                if (_tablesSelected.Any(p => p.schemaAndTableName.ToUpper().Trim() == node.Text.ToUpper().Trim()))
                {
                    node.Checked = true;
                    node.ForeColor = Color.Red;
                    if (dr["TABLE_TYPE"].ToString().Contains("TABLE"))
                    {
                        expandTable = true;
                    }
                    else
                    {
                        expandView = true;
                    }
                }
            }
            // HideCheckBox needs the node to be in the tree, so it runs after each Nodes.Add.
            if (showTables)
            {
                TVtablesAndViews.Nodes.Add(nodeTables);
                HideCheckBox(TVtablesAndViews, nodeTables);
            }
            if (showViews)
            {
                TVtablesAndViews.Nodes.Add(nodeViews);
                HideCheckBox(TVtablesAndViews, nodeViews);
            }
            // Expanding happens inside Suspend/ResumeLayout so the tree lays out once.
            TVtablesAndViews.SuspendLayout();
            if (expandTable)
            {
                nodeTables.ExpandAll();
            }
            if (expandView)
            {
                nodeViews.ExpandAll();
            }
            TVtablesAndViews.ResumeLayout();
        }

        private void populateFieldsAndFilters()
        {
            // Draws the result-column tree and the filter tree from _fieldsAll. Both loops pair
            // the i-th non-ERROR DataTable with _tablesSelected[i], so the two lists must hold the
            // same tables in the same order. Columns already in _fieldsSelected (matched by name)
            // or _filtersSelected (matched by name and table) are drawn checked and red.
            TVresultColumns.Nodes.Clear();
            int i = 0;
            // Running intersections over all tables of unique key columns, other key columns and
            // all columns, used to build the shared join groups.
            List<string> commonuniqueKeys = new List<string>();
            List<string> commonnotUniqueKeys = new List<string>();
            List<string> commonFields = new List<string>();
            foreach (DataTable dt in _fieldsAll.Where(p => p.TableName != "ERROR"))
            {
                //Display the available fields
                TreeNode nodeT = new TreeNode();
                nodeT.Text = _tablesSelected[i].schemaAndTableName;
                TVresultColumns.Nodes.Add(nodeT);
                HideCheckBox(TVresultColumns, nodeT);
                foreach (DataRow dr in dt.Rows)
                {
                    TreeNode field = new TreeNode();
                    field.Text = dr["column_name"].ToString();
                    // A result column matches a selection by name only, ignoring case and
                    // surrounding spaces, so selecting ID in one table also draws ID as checked in
                    // every other table.
                    if (_fieldsSelected.Any(p => p.justFieldName.ToUpper().Trim() == field.Text.ToUpper().Trim()))
                    {
                        field.Checked = true;
                        field.ForeColor = Color.Red;
                    }
                    nodeT.Nodes.Add(field);
                    field.EnsureVisible();
                }
                i++;
            }

            if (TVresultColumns.Nodes.Count > 0)
            {
                TVresultColumns.Nodes[0].EnsureVisible();
            }

            TVfilters.Nodes.Clear();
            //show the filter columns
            i = 0;
            foreach (DataTable dt in _fieldsAll.Where(p => p.TableName != "ERROR"))
            {
                List<string> uniqueKeys = new List<string>();
                List<string> notunique = new List<string>();
                List<string> thisTableFieldNames = new List<string>();
                TreeNode nodeT = new TreeNode();
                nodeT.Text = _tablesSelected[i].schemaAndTableName;
                nodeT.Tag = "Table";
                // completeFieldList is rebuilt here with the table's unique key columns.
                _tablesSelected[i].completeFieldList.Clear();
                TVfilters.Nodes.Add(nodeT);
                HideCheckBox(TVfilters, nodeT);
                foreach (DataRow dr in dt.Rows)
                {
                    TreeNode field = new TreeNode();
                    field.Text = dr["column_name"].ToString();
                    if (_filtersSelected.Any(p => p.justFieldName.ToUpper().Trim() == field.Text.ToUpper().Trim() &&
p.realTableName == _tablesSelected[i].schemaAndTableName))
                    {
                        field.Checked = true;
                        field.ForeColor = Color.Red;
                    }
                    thisTableFieldNames.Add(field.Text);
                    // Key columns are coloured PowderBlue for unique keys and Wheat for other
                    // keys; IsKey and IsUnique are compared as the text 'True'.
                    if (dr["IsKey"].ToString() == "True")
                    {
                        if (dr["IsUnique"].ToString() == "True")
                        {
                            field.BackColor = Color.PowderBlue;
                            //this is a unique index
                            _tablesSelected[i].completeFieldList.Add(field.Text);
                            uniqueKeys.Add(field.Text);
                        }
                        else
                        {
                            if (field.BackColor != Color.PowderBlue)
                            {
                                field.BackColor = Color.Wheat;
                            }
                            notunique.Add(field.Text);
                        }
                    }
                    nodeT.Nodes.Add(field);
                    field.EnsureVisible();
                }
                if (TVfilters.Nodes.Count > 0)
                {
                    TVfilters.Nodes[0].EnsureVisible();
                }

                //need to determine if these unique indexes are common to all tables

                if (i == 0)
                {
                    //create a unique index list of indexes
                    commonuniqueKeys = uniqueKeys;
                    // The first table seeds the three lists and each later table narrows them with
                    // Intersect. E.g. tables with columns ID, Code, Name and ID, Code, Qty, where
                    // ID is a unique key in both, give common unique keys {ID} and common fields
                    // {ID, Code}.
                    commonFields = thisTableFieldNames;
                    commonnotUniqueKeys = notunique;
                }
                else
                {
                    //find all the unique indexes that are common
                    commonuniqueKeys = commonuniqueKeys.Intersect(uniqueKeys).ToList();
                    commonnotUniqueKeys = commonnotUniqueKeys.Intersect(notunique).ToList();
                    commonFields = commonFields.Intersect(thisTableFieldNames).ToList();
                }
                i++;
            }

            //if more than 1 table, build our common fields list
            if (_tablesSelected.Count > 1)
            {
                // Each column is kept in one group only, preferring unique keys, then other keys,
                // then plain columns: in the example above the common fields become {Code}.
                foreach (String strUnique in commonuniqueKeys)
                {
                    //remove it from both of the other lists.
                    commonnotUniqueKeys.RemoveAll(p => p == strUnique);
                    commonFields.RemoveAll(p => p == strUnique);
                }
                foreach (String strUnique in commonnotUniqueKeys)
                {
                    commonFields.RemoveAll(p => p == strUnique);
                }

                // populateTreeFromList preselects a group only while _whereSelected is empty, so
                // with this call order the first non-empty group becomes the default join when
                // none was chosen: unique keys if any exist, else common index fields, else common
                // fields.
                populateTreeFromList("Common Unique Index Fields", "CUIF", commonuniqueKeys);
                populateTreeFromList("Common Index Fields", "CIF", commonnotUniqueKeys);
                populateTreeFromList("Common Fields", "CF", commonFields);
            }
            else
            {
                //make sure common fields selected is empty.
                _whereSelected.Clear();
            }
            // Parameters are synced after every redraw so the grid matches the current filters.
            parseParameters();
        }

        /// <summary>
        /// Adds one group node with the given title and tag (CUIF, CIF or CF, read by
        /// TVfilters_NodeMouseClick) and a child per column, checked and red when the column is in
        /// _whereSelected.
        /// </summary>
        private void populateTreeFromList(String NodeTitle, String headNodeTag, List<String> vals)
        {
            //set common unique key  fields
            if (_whereSelected.Count() == 0)
            {
                // For SQL built from the trees with no join fields yet, every column of this group
                // is taken as a join field before the nodes are drawn.
                if (!_sqlHdr.manualOverride.Value)
                {
                    //this is a brand new SQL.  Set any values that are in this table as the _whereSelected
                    foreach (String val in vals)
                    {
                        sqlFields sqlf = new sqlFields { justFieldName = val };
                        _whereSelected.Add(sqlf);
                    }
                }
            }
            //show the unique key fields
            TreeNode nodeParent = new TreeNode();
            nodeParent.Text = NodeTitle;
            nodeParent.Tag = headNodeTag;
            Boolean expandNode = false;
            TVfilters.Nodes.Add(nodeParent);
            HideCheckBox(TVfilters, nodeParent);
            foreach (String val in vals)
            {
                TreeNode tempNode = new TreeNode();
                tempNode.Text = val;
                tempNode.Tag = val;

                if (_whereSelected.Any(p => p.justFieldName.ToUpper().Trim() == tempNode.Text.ToUpper().Trim()))
                {
                    tempNode.Checked = true;
                    tempNode.ForeColor = Color.Red;
                    expandNode = true;
                }
                nodeParent.Nodes.Add(tempNode);
                // The group is expanded once any of its children is checked.
                if (expandNode)
                {
                    nodeParent.Expand();
                }
            }
        }

        /// <summary>
        /// to parse all of the tables into memory to make lookups against them fasters
        /// </summary>
        /// <returns></returns>
        private Boolean getTableSchemaAndindexes()
        {
            //the user has selected SQL (versus tables and views listed in the database
            _selectedConnection.tableViewSql = "C";
            // Makes _fieldsAll hold one schema table per selected table: missing ones are fetched
            // through Data.getSchema, and tables no longer selected are dropped afterwards.
            // Returns true when any fetch gave an ERROR table, whose first cell is reported with
            // progress code 1 and which is not stored.
            Boolean isError = false;

            //parse the tables
            foreach (sqlTables table in _tablesSelected)
            {
                // The table to read is set on the shared connection's tableName, overwritten for
                // each table just before the fetch.
                _selectedConnection.tableName = table.schemaAndTableName;
                // A table already loaded under the same name is not fetched again, so repeated
                // clicks only cost the newly selected tables.
                Boolean tableAlreadyLoaded = false;
                foreach (DataTable dt in _fieldsAll)
                {
                    if (dt.TableName == table.schemaAndTableName)
                    {
                        tableAlreadyLoaded = true;
                    }
                }
                if (!tableAlreadyLoaded)
                {
                    DataTable myDT = (DataTable)Data.getSchema(_selectedConnection);
                    if (myDT.TableName == "ERROR")
                    {
                        //show the error
                        BWgetSchema.ReportProgress(1, myDT.Rows[0].ItemArray[0].ToString());
                        isError = true;
                    }
                    else
                    {
                        // Naming the DataTable after the table is what getTableNameFromField, the
                        // pruning below and the tree-building loops rely on.
                        myDT.TableName = table.schemaAndTableName;
                        _fieldsAll.Add(myDT);
                        BWgetSchema.ReportProgress(3, "Table loaded: " + table.schemaAndTableName);
                    }
                }
            }
            // Removals are collected first because _fieldsAll can't be changed while it is being
            // enumerated.
            List<DataTable> removeTable = new List<DataTable>();
            foreach (DataTable dt in _fieldsAll)
            {
                if (!_tablesSelected.Any(p => p.schemaAndTableName == dt.TableName))
                {
                    removeTable.Add(dt);
                }
            }
            foreach (DataTable dt in removeTable)
            {
                _fieldsAll.Remove(dt);
            }
            return isError;
        }

        /// <summary>
        /// This function will add, drop, rebuild the field list
        /// </summary>
        public void doWork()
        {
            // Order: load schemas for the current selection, redraw columns and filters (which
            // syncs parameters), write the SQL, then parse the header's SQL back so the selection
            // lists are rebuilt from the text, with aliases and ids as a freshly loaded query has
            // them.
            this.Cursor = Cursors.WaitCursor;

            //parse the tables to get all column names into memory for speedy processing
            getTableSchemaAndindexes();
            //populate field and filters
            populateFieldsAndFilters();
            //rebuild SQL
            buildSql();
            parseSql();
            this.Cursor = Cursors.Default;
        }

        private void BWgetSchema_DoWork(object sender, DoWorkEventArgs e)
        {
            // Only reports progress 0, which turns the status bar into a moving marquee with a
            // loading message; completion resets the bar and rebuilds the SQL.
            BWgetSchema.ReportProgress(0);
        }

        private void BWgetSchema_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ToolStripProgressBar1.Style = ProgressBarStyle.Continuous;
            ToolStripProgressBar1.Value = 0;
            ToolStripProgressBar1.MarqueeAnimationSpeed = 0;
            buildSql();
        }


        private void BWgetSchema_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Codes: 0 starts the marquee, 1 shows an error with the message in UserState and
            // stops the bar, 2 clears the label and stops the bar, 3 shows UserState as a status
            // message; other codes are ignored.
            switch (e.ProgressPercentage)
            {
                case 0:
                    //show the starting label
                    toolStripStatusLabel1.Text = "Loading fields into memory, please wait....";
                    ToolStripProgressBar1.Style = ProgressBarStyle.Marquee;
                    ToolStripProgressBar1.MarqueeAnimationSpeed = 50;
                    break;
                case 1:
                    toolStripStatusLabel1.Text = String.Format("Error loading fields.  Please check your connection, also see message center for more details: {0}", e.UserState);
                    ToolStripProgressBar1.Style = ProgressBarStyle.Continuous;
                    ToolStripProgressBar1.Value = 0;
                    ToolStripProgressBar1.MarqueeAnimationSpeed = 0;
                    break;
                case 2:
                    //clear out the label
                    toolStripStatusLabel1.Text = "";
                    ToolStripProgressBar1.Style = ProgressBarStyle.Continuous;
                    ToolStripProgressBar1.MarqueeAnimationSpeed = 0;
                    ToolStripProgressBar1.Value = 0;
                    break;
                case 3:
                    toolStripStatusLabel1.Text = (String)e.UserState;
                    break;
                default:
                    //nothing for now
                    break;
            }
        }

        private void TVtablesAndViews_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Level 1 is a table or view under its root; root clicks and right clicks do nothing
            // here.
            if ((e.Button == MouseButtons.Left) && (e.Node.Level == 1))
            {
                if ((Control.ModifierKeys == Keys.Shift) && (e.Node.Parent != null))
                {
                    // If the SHIFT key was pressed, check or uncheck all sibling nodes from
                    // the first sibling to the selected node, depending on the check state 
                    // of the parent of the nodes. 
                    bool check = false;
                    // Example: siblings A, B, C, D with only B checked; a shift-click on D leaves
                    // A unchecked and checks B, C and D.
                    foreach (TreeNode node in e.Node.Parent.Nodes)
                    {
                        if (node.Checked)
                        {
                            check = true;
                        }
                        node.Checked = check;
                        if (node == e.Node)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // A checked table is added once, keyed by its displayed schema-qualified name;
                    // justTableName is the part after the first dot, and the alias stays empty
                    // until the SQL is parsed back.
                    if (e.Node.Checked)
                    {
                        sqlTables table = new sqlTables();
                        table.schemaAndTableName = e.Node.Text;
                        table.justTableName = e.Node.Text.Contains('.') ? e.Node.Text.Split('.')[1] : e.Node.Text;
                        table.completeFieldList = new List<string>();
                        table.pairedWithTableList = new List<string>();
                        table.tableAlias = "";

                        //add the table to our collection if it isn't already in the collection.
                        if (!_tablesSelected.Any(p => p.schemaAndTableName == e.Node.Text))
                        {
                            _tablesSelected.Add(table);
                        }
                        e.Node.ForeColor = Color.Red;
                    }
                    else
                    {
                        //remote the table if it was unselected; 
                        e.Node.ForeColor = Color.Black;
                        // Unchecking drops the table together with every result column and filter
                        // whose realTableName is that table.
                        sqlTables thisTable = _tablesSelected.SingleOrDefault(p => p.schemaAndTableName == e.Node.Text);
                        if (thisTable != null)
                        {
                            _filtersSelected.RemoveAll(p => p.realTableName == thisTable.schemaAndTableName);
                            _fieldsSelected.RemoveAll(p => p.realTableName == thisTable.schemaAndTableName);
                            _tablesSelected.Remove(thisTable);
                        }
                    }
                    // Either way the schemas, trees, parameters and SQL are rebuilt.
                    doWork();
                }
            }
        }

        private void TVresultColumns_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if ((e.Node.Level == 1))
            {
                if ((Control.ModifierKeys == Keys.Shift) && (e.Node.Parent != null))
                {
                    // If the SHIFT key was pressed, check or uncheck all sibling nodes from
                    // the first sibling to the selected node, depending on the check state 
                    // of the parent of the nodes. 
                    bool check = false;
                    foreach (TreeNode node in e.Node.Parent.Nodes)
                    {
                        if (node.Checked)
                        {
                            check = true;
                        }
                        node.Checked = check;
                        if (node == e.Node)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Level 1 nodes are columns under their table node; the table node's text
                    // becomes both the real and the SQL table name of the new result column.
                    TreeNode headNode = e.Node.Parent;
                    if (e.Node.Checked)
                    {
                        e.Node.ForeColor = Color.Red;
                        _fieldsSelected.Add(new sqlFields { sqlDtlId = 0,
                                                            justFieldName = e.Node.Text, 
                                                            realTableName = headNode.Text, 
                                                            tableNameFromSql = headNode.Text });
                    }
                    else
                    {
                        // Only unnumbered entries for this column and table are removed; the
                        // single & evaluates both sides but gives the same result as && here.
                        _fieldsSelected.RemoveAll(p=> p.justFieldName == e.Node.Text & p.realTableName == e.Node.Parent.Text && p.sqlDtlId == 0);
                        e.Node.ForeColor = Color.Black;
                    }
                    // Only the SQL text is rebuilt; a result-column change needs no schema reload
                    // or parameter sync.
                    buildSql();
                }
            }
        }

        private void TVfilters_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if ((e.Node.Level == 1))
            {
                if ((Control.ModifierKeys == Keys.Shift) && (e.Node.Parent != null))
                {
                    // If the SHIFT key was pressed, check or uncheck all sibling nodes from
                    // the first sibling to the selected node, depending on the check state 
                    // of the parent of the nodes. 
                    bool check = false;
                    foreach (TreeNode node in e.Node.Parent.Nodes)
                    {
                        if (node.Checked)
                        {
                            check = true;
                        }
                        node.Checked = check;
                        if (node == e.Node)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    TreeNode headNode = e.Node.Parent;
                    if (e.Node.Checked)
                    {
                        e.Node.ForeColor = Color.Red;
                        // The parent's tag tells the groups apart: CUIF, CIF and CF nodes add a
                        // join field with no number, while a table node (tag 'Table') falls to the
                        // default and adds a filter with the lowest free number.
                        switch (headNode.Tag.ToString())
                        {
                            case "CUIF":
                                _whereSelected.Add(new sqlFields { sqlDtlId = 0,
                                                                   justFieldName = e.Node.Text});
                                break;
                            case "CIF":
                                _whereSelected.Add(new sqlFields { sqlDtlId = 0,
                                                                   justFieldName = e.Node.Text});
                                break;
                            case "CF":
                                _whereSelected.Add(new sqlFields { sqlDtlId = 0,
                                                                   justFieldName = e.Node.Text});
                                break;
                            default: //table heading
                                _filtersSelected.Add(new sqlFields { sqlDtlId = findNextFilterNumber(),
                                                                    justFieldName = e.Node.Text,
                                                                    realTableName = headNode.Text,
                                                                    tableNameFromSql = headNode.Text });
                                break;
                        }
                        
                    }
                    else
                    {
                        switch (headNode.Tag.ToString())
                        {
                            case "CUIF":
                                _whereSelected.RemoveAll(p=> p.justFieldName == e.Node.Text && p.sqlDtlId == 0);
                                break;
                            case "CIF":
                                _whereSelected.RemoveAll(p=> p.justFieldName == e.Node.Text && p.sqlDtlId == 0);
                                break;
                            case "CF":
                                _whereSelected.RemoveAll(p=> p.justFieldName == e.Node.Text && p.sqlDtlId == 0);
                                break;
                            default: //table heading
                                // For a table column, the stored parameter rows of every matching
                                // numbered filter are deleted before the filters themselves, and
                                // the deletion is saved.
                                foreach (sqlFields sf in _filtersSelected
                                            .Where(p => p.justFieldName == e.Node.Text & p.realTableName == e.Node.Parent.Text && p.sqlDtlId != 0))
                                {
                                    sqlDtl sqlDetail = _db.sqlDtl.FirstOrDefault(p => p.SqlId == _sqlHdr.SqlId &&
                                                                                      p.SqlDtlId == sf.sqlDtlId);
                                    if (sqlDetail != null)
                                    {
                                        _db.sqlDtl.Remove(sqlDetail);
                                    }
                                }
                            
                                _filtersSelected.RemoveAll(p=> p.justFieldName == e.Node.Text & p.realTableName == e.Node.Parent.Text && p.sqlDtlId != 0);
                                _db.SaveChanges();
                                break;
                        }
                        e.Node.ForeColor = Color.Black;
                    }
                    //rerun the SQL
                    parseParameters();
                    // Parameter rows are synced before the SQL is rebuilt, so the grid and the ?n
                    // placeholders agree.
                    buildSql();
                }
            }

        }

        /// <summary>
        /// Returns the lowest positive number not used by any filter: ids 1, 2 and 4 give 3, and an
        /// empty list gives 1.
        /// </summary>
        private int findNextFilterNumber()
        {
            int result = 1;
            while (_filtersSelected.Any(p => p.sqlDtlId == result))
            {
                result++;
            }
            return result;
        }

        /// <summary>
        /// Clears the check on every node of the collection and, recursively, on all their
        /// children.
        /// </summary>
        private void unselectNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                node.Checked = false;
                if (node.Nodes != null)
                {
                    unselectNodes(node.Nodes);
                }
            }
        }

        private void AddSql_Shown(object sender, EventArgs e)
        {
            // DoEvents lets the form finish painting before the long, synchronous load runs on the
            // UI thread.
            Application.DoEvents();
            loadAllControls();
        }

        private void buildSql()
        {
            // With manual override on, the stored SQL is shown unchanged; otherwise the SQL is
            // rebuilt from the selection lists and stored in the header.
            if (!_sqlHdr.manualOverride.Value)
            {
                StringBuilder sbNew = new StringBuilder();
                sbNew.Append("SELECT ");
                if (_fieldsSelected.Count > 0)
                {
                    // Each result column is written as table.column, with each name bracketed
                    // where needed, separated by commas.
                    for (int i = 0; i < _fieldsSelected.Count; i++)
                    {
                        if (i > 0)
                        {
                            sbNew.Append(",");
                        }
                        sbNew.Append(String.Format(" {0}.{1} ", checkfieldforerrors(_fieldsSelected[i].realTableName), checkfieldforerrors(_fieldsSelected[i].justFieldName)));
                    }
                }
                else
                {
                    // Empty lists fall back to the placeholders, so a blank query reads 'SELECT
                    // <myField> FROM <myTable> WHERE <myFilterField> = ?1'.
                    sbNew.Append(String.Format("<{0}>", _defaultField));
                }

                sbNew.Append(" FROM ");
                if (_tablesSelected.Count > 0)
                {
                    // Tables are listed comma-separated, and the joins go into the WHERE clause
                    // rather than into JOIN clauses.
                    for (int i = 0; i < _tablesSelected.Count; i++)
                    {
                        if (i > 0)
                        {
                            sbNew.Append("," );
                        }
                        sbNew.Append(String.Format(String.Format("{0}", checkfieldforerrors(_tablesSelected[i].schemaAndTableName))));
                    }
                }
                else
                {
                    sbNew.Append(String.Format("<{0}>", _defaultTable));
                }

                sbNew.Append(" WHERE ");
                Boolean isFirst = true;
                //Builds the table join syntax
                if (_tablesSelected.Count > 1)
                {
                    // pairedWithTableList is cleared first so each unordered pair of tables gets
                    // its join conditions once per build: for dbo.A, dbo.B and dbo.C and join
                    // field ID the output is dbo.A.ID = dbo.B.ID AND dbo.A.ID = dbo.C.ID AND
                    // dbo.B.ID = dbo.C.ID.
                    foreach (sqlTables currTable in _tablesSelected)
                    {
                        currTable.pairedWithTableList.Clear();
                    }

                    foreach (sqlTables currTable in _tablesSelected)
                    {
                        foreach (sqlTables thisTable in _tablesSelected.Where(p => p.schemaAndTableName != currTable.schemaAndTableName))
                        {
                            //check to make sure we havent' already is the paried list;

                            if (!(thisTable.pairedWithTableList.Any(p => p == currTable.schemaAndTableName)))
                            {
                                // Each join field produces one equality for the pair, all joined
                                // by AND.
                                foreach (sqlFields val in _whereSelected)
                                {
                                    if (!isFirst)
                                    {
                                        sbNew.Append(" AND ");
                                    }
                                    sbNew.Append(String.Format("{0}.{2} = {1}.{2}",
                                        checkfieldforerrors(currTable.schemaAndTableName),
                                        checkfieldforerrors(thisTable.schemaAndTableName),
                                        checkfieldforerrors(val.justFieldName)));
                                    isFirst = false;
                                }
                                thisTable.pairedWithTableList.Add(currTable.schemaAndTableName);
                                currTable.pairedWithTableList.Add(thisTable.schemaAndTableName);
                            }
                        }
                    }
                }

                //build the filter
                if (_filtersSelected.Count > 0)
                {
                    // Filters are written in id order as table.column = ?n, with n the filter's
                    // sqlDtlId; that number is what links the placeholder to its parameter row in
                    // getFinalSql and in the parser. E.g. filter 3 on dbo.A.Code gives '
                    // dbo.A.Code = ?3'.
                    foreach (sqlFields filter in _filtersSelected.OrderBy(p => p.sqlDtlId))
                    {
                        if (!isFirst)
                        {
                            sbNew.Append(" AND ");
                        }
                        sbNew.Append(String.Format(" {0}.{1} = ?{2}",
                                                    checkfieldforerrors(filter.realTableName),
                                                    checkfieldforerrors(filter.justFieldName), filter.sqlDtlId));

                        isFirst = false;
                    }
                }
                else
                {
                    // With joins but no filters, the placeholder filter still follows an AND, so
                    // the WHERE clause stays complete.
                    if (!isFirst)
                    {
                        sbNew.Append(" AND ");
                    }
                    sbNew.Append(String.Format("<{0}> = ?1", _defaultFilter));
                }

                // The text is stored in the header entity and shown; resetNumberOfParameters then
                // saves the context, which also persists the new text.
                _sqlHdr.sqlCode = sbNew.ToString();
                TBmultilineSql.Text = sbNew.ToString();
            }
            else
            {
                TBmultilineSql.Text = _sqlHdr.sqlCode;
            }
            resetNumberOfParameters();
        }

        /// <summary>
        /// Brackets names the parser would otherwise reject: a name containing a space, '#' or '$'
        /// and no '[' is wrapped, and a dotted one is split and each part handled on its own.
        /// 'Sheet1$' gives '[Sheet1$]' and 'dbo.Order Lines' gives 'dbo.[Order Lines]'; names
        /// containing '[' and null come back unchanged.
        /// </summary>
        private String checkfieldforerrors(String infield)
        {
            if (infield != null)
            {
                if (!infield.Contains('['))
                {
                    if (infield.Contains(' ') || infield.Contains('#') || infield.Contains('$'))
                    {
                        if (infield.Contains('.'))
                        {
                            String[] pieces = infield.Split('.');
                            String fullFieldName = "";
                            for (int i = 0; i < pieces.Count(); i++)
                            {
                                pieces[i] = checkfieldforerrors(pieces[i]);
                                if (i == 0)
                                {
                                    fullFieldName = pieces[i];
                                }
                                else
                                {
                                    fullFieldName = String.Format("{0}.{1}", fullFieldName, pieces[i]);
                                }
                            }
                            return fullFieldName;
                        }
                        else
                        {
                            return String.Format("[{0}]", infield);
                        }
                    }
                    else
                    {
                        return infield;
                    }
                }
                else
                {
                    return infield;
                }
            }
            return infield;
        }

        private void resetNumberOfParameters()
        {
            // Counts this header's stored rows: types C and D are constants, every other type is a
            // parameter, and the total is their sum; the header is saved with the counts. E.g.
            // rows of type E, C and D give 2 constants, 1 parameter and 3 in total.
            _sqlHdr.numberOfConstantParameters = (Int16)_db.sqlDtl.Where(p => p.SqlId == _sqlHdr.SqlId && (p.paramType == "C" || p.paramType == "D")).Count();
            _sqlHdr.numberOfParameters = (Int16)_db.sqlDtl.Where(p => p.SqlId == _sqlHdr.SqlId && p.paramType != "C" && p.paramType != "D").Count();
            _sqlHdr.totalNumberOfParameters = (short)(_sqlHdr.numberOfConstantParameters + _sqlHdr.numberOfParameters);
            _db.SaveChanges();
        }

        /// <summary>
        /// This routine replaces the ? from our parameters with the actual testValue from our properties
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="connectionType"></param>
        /// <param name="missingTestValues"></param>
        /// <returns></returns>
        private String getFinalSql(String sql, String connectionType, ref Boolean missingTestValues)
        {
            // Rows are applied in id order. C puts in the row's constant, N turns '= ?n' into 'IS
            // NULL', D puts the generated subquery in place of ?n, and any other type puts in the
            // test value. An empty constant or test value sets missingTestValues, but substitution
            // still runs.
            foreach (sqlDtl val in _db.sqlDtl.Where(p => p.SqlId == _sqlHdr.SqlId).OrderBy(p => p.SqlDtlId))
            {
                switch (val.paramType)
                {
                    case "C":
                        if (string.IsNullOrEmpty(val.value))
                        {
                            missingTestValues = true;
                        }
                        sql = getSubstitutionValue(sql, val.dataType, val.value, val.SqlDtlId);
                        break;
                    case "N":
                        // For N the equals sign is replaced too: 'x = ?4' becomes 'x IS NULL'.
                        sql = replacePlaceholder(sql, String.Format("= ?{0}", val.SqlDtlId), "IS NULL");
                        break;
                    case "D":
                        sql = replacePlaceholder(sql, String.Format("?{0}", val.SqlDtlId), val.effectiveDateLogic);
                        break;
                    default:
                        if (string.IsNullOrEmpty(val.testValue))
                        {
                            missingTestValues = true;
                        }
                        sql = getSubstitutionValue(sql, val.dataType, val.testValue, val.SqlDtlId);
                        break;
                }
            }
            return sql;
        }

        /// <summary>
        /// Substitute the contants with SQL, 
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dataType"></param>
        /// <param name="whichValue"></param>
        /// <returns></returns>
        private String getSubstitutionValue(String sql, String dataType, String whichValue, int sqlDtlId)
        {
            // Formats the value by data type and puts it in place of ?n: text is quoted with inner
            // quotes doubled, so it's becomes 'it''s'; numeric and double go in as typed; dateTime
            // and date are parsed in the current culture and written quoted as full or short date
            // text. A date that does not parse becomes DateTime.MinValue. Any other data type
            // leaves the placeholder in place.
            switch (dataType)
            {
                case "text":
                    sql = replacePlaceholder(sql, String.Format("?{0}", sqlDtlId), String.Format("'{0}'", (whichValue ?? "").Replace("'", "''")));
                    break;
                case "numeric":
                    sql = replacePlaceholder(sql, String.Format("?{0}", sqlDtlId), String.Format("{0}", whichValue));
                    break;
                case "double":
                    sql = replacePlaceholder(sql, String.Format("?{0}", sqlDtlId), String.Format("{0}", whichValue));
                    break;
                case "dateTime":
                    DateTime dt;
                    DateTime.TryParse(whichValue, out dt);
                    sql = replacePlaceholder(sql, String.Format("?{0}", sqlDtlId), String.Format(@"'{0}'", dt.ToString()));
                    break;
                case "date":
                    DateTime dtDate;
                    DateTime.TryParse(whichValue, out dtDate);
                    sql = replacePlaceholder(sql, String.Format("?{0}", sqlDtlId), String.Format(@"'{0}'", dtDate.ToShortDateString()));
                    break;
            }
            return sql;
        }

        /// <summary>
        /// Replaces each placeholder that no digit follows, so "?1" leaves "?10" alone.
        /// </summary>
        private static String replacePlaceholder(String sql, String placeholder, String value)
        {
            // The evaluator lambda inserts the value literally, so a '$' in it is not read as a
            // group reference; a null value inserts nothing.
            return Regex.Replace(sql, Regex.Escape(placeholder) + @"(?!\d)", m => value ?? "");
        }

        /// <summary>
        /// Counts the function's arguments and constants, as the query builder keeps them, then
        /// runs its stored SQL with its test values and shows the data, as the test button does;
        /// used by the free-form editor.
        /// </summary>
        internal void testSavedSql()
        {
            // The header is reloaded from the context first, so the counts and the substitution
            // use its current stored state.
            _sqlHdr = _db.sqlHdr.SingleOrDefault(p => p.SqlId == _sqlId);
            resetNumberOfParameters();
            _selectedConnection = _db.dataConnections.SingleOrDefault(p => p.connectionId == _sqlHdr.connectionId);
            runFinalSql(false);
            showData();
        }

        private void TSBshowSql_Click(object sender, EventArgs e)
        {
            runFinalSql(true);
        }

        private void TSBtestSql_Click(object sender, EventArgs e)
        {
            if (!_tablesSelected.Any())
            {
                MessageBox.Show("It appears you have not selected any tables to retrieve data from (1st box).  Please select at least one to proceed!");
                return;
            }
            if (!_fieldsSelected.Any())
            {
                MessageBox.Show("It appears you have not selected any fields to retrieve (2nd box).  Please select at least one to proceed!");
                return;
            }
            if (!_filtersSelected.Any())
            {
                MessageBox.Show("It appears you have not selected any fields for the WHERE (filter) clause (3rd box).  Please select at least one to proceed!");
                return;
            }
            runFinalSql(false);
            showData();
        }

        private void runFinalSql(bool showAsMessage)
        {
            // Pending grid edits are committed before the parameter rows are read for
            // substitution.
            DGVparameters.EndEdit();
            Boolean missingTestData = false;
            //First get a working sql (replace ? with testValues)
            String lastSql = getFinalSql(_sqlHdr.sqlCode, _selectedConnection.connectionType, ref missingTestData);
            // Any missing value stops here with a message, before the connection is changed.
            if (missingTestData)
            {
                MessageBox.Show("Some test values or constants are missing.  Please fill in all values in the parameter grid before proceeding!");
                return;
            }
            //set the SQL for datafactory
            _selectedConnection.sql = lastSql;
            _selectedConnection.tableViewSql = "S";  //this is the indicator that we are running our own internal SQL

            // The show button only displays the final SQL; the test path goes on to showData with
            // the connection set above.
            if (showAsMessage)
            {
                MessageBox.Show(lastSql, "use CTL-C to copy to clipboard", MessageBoxButtons.OK);
            }
        }

        private void tsmiShowData_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem ts = (ToolStripMenuItem)sender;
            // The menu text is 'Show data for: name', set when the menu opens, and the part after
            // the colon is the table. For worksheets the '$' is dropped: 'Sheet1$' gives the
            // worksheet 'Sheet1'.
            String tableName = ts.Text.Substring(ts.Text.IndexOf(":") + 1).Trim();
            //set the TableViewSql property to T for table (R for views)
            _selectedConnection.tableViewSql = "T";
            _selectedConnection.tableName = tableName;
            _selectedConnection.worksheet = tableName.Replace('$', ' ').Trim();
            showData();
        }

        private void showData()
        {
            DataTable dt = new System.Data.DataTable();
            String title = "";
            // The title depends on connection type X, F, E, S or O; for S and O it also depends on
            // whether a table (T), a view (V) or the form's own SQL (S) is being shown. Any other
            // combination gives an empty title.
            switch (_selectedConnection.connectionType)
            {
                case "X":
                    title = "XML";
                    break;
                case "F":
                    title = String.Format("Flat FIle: {0}", _selectedConnection.fileName);
                    break;
                case "E":
                    title = String.Format("EXCEL: {0}", _selectedConnection.fileName.Trim());
                    break;
                case "S":
                    switch (_selectedConnection.tableViewSql)
                    {
                        case "T":
                            title = String.Format("SQL Server: {0}", _selectedConnection.tableName);
                            break;
                        case "V":
                            title = String.Format("SQL Server: {0}", _selectedConnection.viewName);
                            break;
                        case "S":
                            title = String.Format("SQL Server: {0}", _selectedConnection.sql);
                            break;
                    }
                    break;
                case "O":
                    switch (_selectedConnection.tableViewSql)
                    {
                        case "T":
                            title = String.Format("SQL Server: {0}", _selectedConnection.tableName);
                            break;
                        case "V":
                            title = String.Format("SQL Server: {0}", _selectedConnection.viewName);
                            break;
                        case "S":
                            title = String.Format("SQL Server: {0}", _selectedConnection.sql);
                            break;
                    }
                    break;
                default:
                    //nothing
                    break;
            }
            // Reads the data with progress reported through setStatus, then opens the result in a
            // separate, modeless window.
            Data.getDataBackground(ref dt, _selectedConnection, 20, false, null, new setStatusDelegate(setStatus));
            ShowTable myForm = new ShowTable(dt, title);
            myForm.Show();
        }

        public void setStatus(String myMessage, Boolean final)
        {
            // The bar is set to 0–100 in steps of 10 on first use. Each non-final message steps it
            // by 10 unless it is in marquee mode, and a full bar restarts: at 100 the next call
            // resets it to 0 and steps to 10. A final call clears the label and the bar.
            if (ToolStripProgressBar1.Maximum != 100)
            {
                ToolStripProgressBar1.Minimum = 0;
                ToolStripProgressBar1.Maximum = 100;
                ToolStripProgressBar1.Step = 10;  //a little more than 10% at a clip
            }
            if (!final)
            {
                if (ToolStripProgressBar1.Value == ToolStripProgressBar1.Maximum)
                {
                    ToolStripProgressBar1.Value = 0;
                }
                toolStripStatusLabel1.Text = myMessage;
                if (ToolStripProgressBar1.Style == ProgressBarStyle.Blocks || ToolStripProgressBar1.Style == ProgressBarStyle.Continuous)
                {
                    ToolStripProgressBar1.PerformStep();
                }
            }
            else
            {
                toolStripStatusLabel1.Text = "";
                ToolStripProgressBar1.Value = 0;
                ToolStripProgressBar1.MarqueeAnimationSpeed = 0;
            }
            // DoEvents repaints the status strip while the caller keeps the UI thread busy.
            Application.DoEvents();
        }

        private void AddSql_Paint(object sender, PaintEventArgs e)
        {
            // Fills the whole client area with a 120-degree gradient between the two configured
            // colours, drawn behind the controls.
            using (LinearGradientBrush gradientBrush =
                new LinearGradientBrush(this.ClientRectangle, colors.windowGradientbeginColor,
                   colors.windowGradientendColor, 120F))
            {
                e.Graphics.FillRectangle(gradientBrush, this.ClientRectangle);
            }
        }

        private void TSBreset_Click(object sender, EventArgs e)
        {
            //throw a warning
            DialogResult dr = MessageBox.Show("This will remove all settings and clear out the SQL, are you sure?",
                                "Reset settings", MessageBoxButtons.YesNo);
            // After confirmation, clears the name filters, every selection list, the SQL and
            // manual override, and removes every stored parameter row of this header. doWork then
            // saves through resetNumberOfParameters, writes the placeholder SQL and parses it back
            // into empty lists.
            if (dr == DialogResult.Yes)
            {
                this.Cursor = Cursors.WaitCursor;
                //first uncheck all options.
                _tableFilter = "";
                _viewFilter = "";
                _tablesSelected.Clear();
                _fieldsSelected.Clear();
                _filtersSelected.Clear();
                _whereSelected.Clear();
                _sqlHdr.sqlCode = "";
                TBmultilineSql.Text = "";
                CBmanualSql.Checked = false;
                _sqlHdr.manualOverride = false;

                TVfilters.Nodes.Clear();
                TVresultColumns.Nodes.Clear();
                foreach (sqlDtl sqlDetail in _db.sqlDtl.Where(p => p.SqlId == _sqlHdr.SqlId))
                {
                    _db.sqlDtl.Remove(sqlDetail);
                }
                DGVparameters.Invalidate();
                //repopulate tables and views
                //need to uncheck them from treeview;
                PopulateTreeTablesAndViews();
                doWork();
                // Any table node still checked in the tree is unchecked and turned black as a
                // final sweep.
                foreach (TreeNode headNode in TVtablesAndViews.Nodes)
                {
                    foreach (TreeNode tables in headNode.Nodes)
                    {
                        if (tables.Checked)
                        {
                            tables.Checked = false;
                            tables.ForeColor = Color.Black;
                        }
                    }
                }

                this.Cursor = Cursors.Default;
            }
        }

        private void TBmultilineSql_DoubleClick(object sender, EventArgs e)
        {
            // Opens the manual editor as a modeless window, passing this form to it.
            ModifySqlManually myForm = new ModifySqlManually(this);
            myForm.Show();
        }

        private void CBmanualSql_Click(object sender, EventArgs e)
        {
            // Checked already holds the new state when Click fires, so it is copied to the header
            // first. Turning override off asks for confirmation: Yes rebuilds the SQL from the
            // trees and disables the box, No puts override back on.
            _sqlHdr.manualOverride = CBmanualSql.Checked;
            if (!CBmanualSql.Checked)
            {
                DialogResult dr = MessageBox.Show("This will discard any changes you made manually to the SQL.  Are you sure?",
                                    "Reset settings", MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    buildSql();
                    CBmanualSql.Enabled = false;
                }
                else
                {
                    CBmanualSql.Checked = true;
                    _sqlHdr.manualOverride = true;
                }
            }
        }

        private void smnFilterTables_Click(object sender, EventArgs e)
        {
            // The entered text is passed by ref into _tableFilter, and the tree is redrawn only on
            // OK.
            DialogResult dr = InputBox.Show("Enter all or a part of a table name", "Enter all or a part of a table name", ref _tableFilter);
            if (dr == DialogResult.OK)
            {
                //perform dofilter
                this.Cursor = Cursors.WaitCursor;
                PopulateTreeTablesAndViews();
                this.Cursor = Cursors.Default;
            }
        }

        private void smnFilterViews_Click(object sender, EventArgs e)
        {
            DialogResult dr = InputBox.Show("Enter all or a part of a view", "Enter all or a part of a view", ref _viewFilter);
            if (dr == DialogResult.OK)
            {
                //perform dofilter
                this.Cursor = Cursors.WaitCursor;
                PopulateTreeTablesAndViews();
                this.Cursor = Cursors.Default;
            }
        }

        private void smnReset_Click(object sender, EventArgs e)
        {
            // Clears both name filters and redraws the full tree.
            _tableFilter = "";
            _viewFilter = "";
            //perform dofilter
            this.Cursor = Cursors.WaitCursor;
            PopulateTreeTablesAndViews();
            this.Cursor = Cursors.Default;
        }

        private void TVtablesAndViews_MouseUp(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Show menu only if the right mouse button is clicked.
            if (e.Button == MouseButtons.Right)
            {
                // Point where the mouse is clicked.
                Point p = new Point(e.X, e.Y);

                // Get the node that the user has clicked.
                TreeNode node = TVtablesAndViews.GetNodeAt(p);
                // Right clicks on empty space show no menu.
                if (node != null)
                {
                    // Select the node the user has clicked.
                    // The node appears selected until the menu is displayed on the screen.
                    m_OldSelectNode = TVtablesAndViews.SelectedNode;
                    TVtablesAndViews.SelectedNode = node;

                    // Find the appropriate ContextMenu depending on the selected node.
                    if (node.Level == 0)
                    {
                        // Only the root titled Tables gets the filter menu; the Views and
                        // Worksheets roots get none.
                        switch (Convert.ToString(node.Text))
                        {
                            case "Tables":
                                CMfilterTablesOrViews.Show(TVtablesAndViews, p);
                                break;
                        }
                    }
                    if (node.Level == 1)
                    {
                        // The table name is put into the menu text here and read back by
                        // tsmiShowData_Click.
                        tsmiShowData.Text = String.Format("Show data for: {0}", node.Text);
                        CMshowTableData.Show(TVtablesAndViews, p);
                    }
                    // Highlight the selected node.
                    TVtablesAndViews.SelectedNode = m_OldSelectNode;
                    // The earlier selection is put back as soon as the menu has been shown.
                    m_OldSelectNode = null;
                }
            }
        }

        private Boolean checkIfExcelIsRunning()
        {
            try
            {
                // Any process whose name is exactly EXCEL, compared case-sensitively, counts as
                // running, and each process is written to the console during the scan. Any
                // exception during the scan reports not running.
                Process[] processes = Process.GetProcesses();
                foreach (Process p in processes)
                {
                    System.Console.WriteLine("Process: {0} ID: {1}", p.ProcessName, p.Id);
                    if (p.ProcessName == "EXCEL")
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void showWarningThatExcelIsRunning()
        {
            try
            {
                // The warning opens modeless and on top; exceptions while creating it are ignored.
                ExcelCloseWarning myWarning = new ExcelCloseWarning(this);
                myWarning.Show();
                myWarning.TopMost = true;
            }
            catch (Exception)
            {

            }
        }

        private void TBexcel_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            // With the warning setting on and the process running, only the warning is shown and
            // nothing is launched; otherwise testExcel saves and launches.
            if ((_PGshowwarningtestexcel == 1) && (checkIfExcelIsRunning()))
            {
                showWarningThatExcelIsRunning();
                this.Cursor = Cursors.Default;
                return;
            }
            testExcel();
        }

        public void testExcel()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Grid edits are committed and saved before the launch so the stored parameter
                // rows are current when the application starts; a failure is logged, not thrown.
                DGVparameters.EndEdit();
                _db.SaveChanges();
                System.Diagnostics.Process.Start("EXCEL.EXE");
            }
            catch (Exception ce)
            {
                BelmeTo.error_handler(ce.Message, ce, new System.Diagnostics.StackTrace(true));
            }
            this.Cursor = Cursors.Default;
        }

        private void DGVparameters_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {

        }

        private void AddSql_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Setting _initData blocks the combo handler while the grid ends its edit during
            // closing. The grid is committed, saved and the parameter counts refreshed; errors are
            // logged and closing continues.
            _initData = true;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                DGVparameters.EndEdit();
                _db.SaveChanges();
                resetNumberOfParameters();
            }
            catch (Exception err)
            {
                BelmeTo.error_handler(err.Message, err, new System.Diagnostics.StackTrace(true));
            }
            this.Cursor = Cursors.Default;
            _initData = false;
        }

        public void showhelp(String topic)
        {
            // The help file sits in the application's startup folder. A topic opens that page and
            // is registered as this form's help keyword; an empty topic opens the table of
            // contents.
            String helpFile = Path.Combine(Application.StartupPath, "excelDBTools.chm");
            if (!string.IsNullOrEmpty(topic))
            {
                helpProvider1.SetHelpNavigator(this, HelpNavigator.KeywordIndex);
                helpProvider1.SetHelpKeyword(this, topic);
                Help.ShowHelp(this, helpFile, HelpNavigator.Topic, topic);
            }
            else
            {
                Help.ShowHelp(this, helpFile, HelpNavigator.TableOfContents);
            }
        }

        private void BTmodifySqlHelp_Click(object sender, EventArgs e)
        {
            showhelp("Creating or Modifying an existing funciton.htm");
        }

        #region youtube videos
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cbo = (ComboBox)sender;
            // Index 0, the database entry, opens the first tutorial video and any other index
            // opens the second, through the shell.
            if (cbo.SelectedIndex == 0)
            {
                System.Diagnostics.Process.Start("http://youtu.be/0PyqSm4SUSM");
            }
            else
            {
                System.Diagnostics.Process.Start("http://youtu.be/ypeeKX9jYfs");
            }
        }
        #endregion
    }
}
