/*
 * A viewer and editor for .dbf tables. The user picks a folder, its .dbf files fill the table
 * list, and choosing a table runs a select whose result fills the grid. Settings keep the folder
 * list, the current folder and table, the query history and the two view checkboxes. updateGUI is
 * cleared while code changes combo boxes or checkboxes, so their change handlers don't reload or
 * rerun anything. Queries pass from ExecuteQuery to ExecSql, which adds a RECNO column to selects
 * and loads the grid from a background task; grid edits, inserts and deletes are then sent back
 * using that RECNO.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.Common;
using System.Text.RegularExpressions;
using MRG.Controls.UI;
using POSLib;

namespace DBFView
{
    public partial class FormMain : Form
    {
        #region Internal Classes

        /// <summary>
        /// Internal item for comboboxes
        /// </summary>
        private class ComboItem
        {
            /// <summary>
            /// Combo boxes show an item through ToString, so this is the visible text of the item.
            /// </summary>
            private string name;
            private string key;

            /// <summary>
            /// Both values are stored exactly as given; neither is checked for null.
            /// </summary>
            public ComboItem(string name_, string key_)
            {
                this.name = name_;
                this.key = key_;
            }

            public override string ToString()
            {
                return name;
            }
        }

        #endregion

        #region Private Variables

        // Last query result
        private DataTable resultTable;

        // Maximo filtros salvos
        private int maxFilters = 15;

        /// <summary>
        /// Lives for the life of the form, so column choices survive between openings of the filter
        /// dialog. It is passed by ref to FormFilter and read back by BuildQuery.
        /// </summary>
        private TableFilters tableFilters = new TableFilters();

        /// <summary>
        /// Helper field to disable combobox selectionchange on programmatic update
        /// </summary>
        private bool updateGUI = true;

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Main form constructor
        /// </summary>
        public FormMain(String[] args)
        {
            // Stored before the controls exist; Form1_Load reads it later to open a .dbf given on
            // the command line.
            args_ = args;

            InitializeComponent();
        }

        #endregion

        #region Events Treatment

        /// <summary>
        /// Form1_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Cleared for the whole load so that setting the checkboxes and folder combo below
            // doesn't persist settings or run queries through their handlers. The table combo
            // handler has no such check, so SelectTable still opens the table.
            updateGUI = false;
            // The schema export menu item is hidden from the start, so its handler can only be
            // reached in code.
            this.extractTableSchemaToolStripMenuItem.Visible = false;

            try
            {
                this.checkBoxInverse.Checked = Properties.Settings.Default.lastRowFirst;
                this.checkBoxShowRecNo.Checked = Properties.Settings.Default.showRecNo;

                // Table
                if (Properties.Settings.Default.table != null)
                {
                    // Written before the table list is filled; RefreshTables clears it again when
                    // a saved folder exists.
                    comboBoxTables.Text = Properties.Settings.Default.table;
                }

                // loads saved filters
                if (Properties.Settings.Default.filters == null)
                {
                    Properties.Settings.Default.filters = new StringCollection();
                }

                // loads saved forders
                if (Properties.Settings.Default.folders == null)
                {
                    Properties.Settings.Default.folders = new StringCollection();
                }
                // The saved folders are added before the configured folder, so the configured one
                // ends up last in the list.
                comboBoxForders.Items.AddRange(Properties.Settings.Default.folders.Cast<String>().ToArray());

                // select default server
                try {
                    // Looks first for a config folder next to the executable, then falls back to
                    // the local application data folder.
                    var folder = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;
                    Trace.WriteLine("POSGDriveProgram: folder: " + folder);

                    if (!Directory.Exists(folder + "\\config"))
                    {
                        folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        Trace.WriteLine("DbfView: LocalApplicationData folder: " + folder);
                    }

                    // Any failure here (no file, bad JSON, missing Server.DatabaseSecondaryFolder)
                    // lands in the empty catch, and loading continues without the extra folder.
                    dynamic config = JsonConvert.DeserializeObject(File.ReadAllText(folder + "\\config\\config.json"));
                    comboBoxForders.Items.Add(config.Server.DatabaseSecondaryFolder.Value);
                    // Put in through SelectedText while updateGUI is false, so it triggers no
                    // table refresh.
                    comboBoxForders.SelectedText = config.Server.DatabaseSecondaryFolder.Value;
                } catch (Exception ) {}

                // load last folder
                try
                {
                    if (!String.IsNullOrEmpty(Properties.Settings.Default.folder))
                    {
                        comboBoxForders.SelectedText = Properties.Settings.Default.folder;

                        // RefreshTables reads the folder from settings, not from the combo, so the
                        // saved folder is what gets listed.
                        RefreshTables(false);

                        if (!String.IsNullOrEmpty(Properties.Settings.Default.table))
                        {
                            // SelectTable raises the table combo's change event, which opens the
                            // table and runs its first query.
                            SelectTable(Properties.Settings.Default.table);
                        }
                    }
                }
                catch
                {
                }

                // A .dbf path given as the first argument replaces whatever the saved settings
                // opened. An empty argument array makes args_[0] throw, and the catch below
                // absorbs it.
                try
                {
                    // arguments
                    if (args_ != null && System.IO.File.Exists(args_[0]))
                    {
                        var info = new FileInfo(args_[0]);
                        if (info.Extension.ToUpper() == ".DBF")
                        {
                            // AddFolder must come first: through SaveFolderFilters it writes the
                            // file's directory into the folder setting that RefreshTables then
                            // reads.
                            AddFolder(info.DirectoryName);
                            RefreshTables(false);
                            SelectTable(info.Name);
                        }
                    }
                }
                catch
                {
                }

                // Removes entries from the front until at most maxFilters remain; for example, 18
                // saved queries lose the items at indexes 0 to 2.
                while (Properties.Settings.Default.filters.Count > maxFilters)
                {
                    Properties.Settings.Default.filters.RemoveAt(0);
                }

                String[] items = new String[Properties.Settings.Default.filters.Count];
                Properties.Settings.Default.filters.CopyTo(items, 0);

                comboBoxQueries.Items.AddRange(items);

            }
            catch
            {
            }

            // Handlers act on user changes again only from this point.
            updateGUI = true;
        }

        private void SelectTable(String name)
        {
            // FindStringExact ignores case and returns -1 when there is no match, which leaves no
            // table selected.
            comboBoxTables.SelectedIndex = comboBoxTables.FindStringExact(name);
        }

        /// <summary>
        /// Process cmd key is treated because of function keys defined in main form.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F5 and F9 are caught here, before any focused control sees them, so they work even
            // while the query box or grid has focus. Returning true marks the key as handled.
            if (keyData == Keys.F5)
            {
                ExecuteQuery();
                return true;
            }

            if (keyData == Keys.F9)
            {
                ExportQuery();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// When the folder button is clicked
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFolder_Click(object sender, EventArgs e)
        {
            // Opens the dialog at the folder currently in the combo, if there is one.
            if (comboBoxForders.Text != "")
            {
                folderBrowserDialog.SelectedPath = comboBoxForders.Text;
            }

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                AddFolder(folderBrowserDialog.SelectedPath);
            }

        }

        private void AddFolder(String folder)
        {
            // Duplicates are skipped, but the folder is still made current and the whole list is
            // saved.
            if (!comboBoxForders.Items.Contains(folder))
            {
                comboBoxForders.Items.Add(folder);
            }

            comboBoxForders.Text = folder;
            SaveFolderFilters();
        }

        /// <summary>
        /// Reloads comboBox of Displayed Tables.
        /// </summary>
        /// <param name="openCombo">Indicates whether the combobox should display its list after reloading</param>
        private void RefreshTables(bool openCombo)
        {
            // The empty first item lets ShowTable see a blank selection and do nothing.
            comboBoxTables.Text = "";
            comboBoxTables.Items.Clear();
            comboBoxTables.Items.Add("");

            var folder = Properties.Settings.Default.folder;
            // Files are listed from the folder setting, so that setting must hold the wanted
            // folder before this call.
            var fileNames = Directory.GetFiles(folder, "*.dbf");
            var addFolder = false;
            foreach (var fileName in fileNames)
            {
                addFolder = true;
                comboBoxTables.Items.Add(new FileInfo(fileName).Name);
            }

            // A folder is added to the saved list only when it holds at least one .dbf file; an
            // empty folder leaves just the blank table entry.
            if (addFolder)
                AddFolder(folder);

            // Opens the table list at once when the folder came from user input.
            comboBoxTables.DroppedDown = openCombo;
        }

        /// <summary>
        /// Execute query
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonQuery_Click(object sender, EventArgs e)
        {
            ExecuteQuery();
        }

        // Shows or hides the working indicator
        private void ShowProgress(Boolean show)
        {
            labelWorking.Visible = show;
            // Setting Active together with Visible starts or stops the circle's animation along
            // with showing it.
            workingCircle.Visible = workingCircle.Active = show;
        }

        private void ExportQuery()
        {
            // Nothing to export until a query has loaded a result; a schema view leaves the last
            // result here unchanged.
            if (resultTable == null)
            {
                return;
            }

            List<String> fileLines = new List<String>();

            var columnNames = resultTable.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray();
            // Columns are separated by semicolons and each name is wrapped in double quotes.
            var header = string.Join(";", columnNames.Select(name => $"\"{name}\""));
            fileLines.Add(header);

            // Values are formatted by interpolation, so DBNull becomes an empty quoted field, and
            // a double quote inside a value is doubled.
            var items = resultTable.AsEnumerable().Select(row => string.Join(";", row.ItemArray.Select(val => $"\"{val.ToString().Replace("\"", "\"\"")}\"")));
            fileLines.AddRange(items);

            // The file goes to the user's Documents folder, named by pattern yy-MM-dd_HH_mm_ss. An
            // export within the same second overwrites the earlier file.
            var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\dbfview_" + DateTime.Now.ToString("yy-MM-dd_HH_mm_ss") + ".csv";
            File.WriteAllLines(path, fileLines);
            if (MessageBox.Show($"Saved to {path}. Do you want to open?", $"DBFView", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The CSV is opened by handing its path to Process.Start.
                Process.Start(path);
            }
        }

        /// <summary>
        /// Executes the selected query in the query combobox.
        /// </summary>
        /// <remarks>
        /// If script mode is checked the text is executed as a script,
        /// otherwise it is executed as a query.
        /// </remarks>
        private void ExecuteQuery()
        {
            ShowProgress(true);
            // Lets the label and circle paint before the query work begins on this thread.
            Application.DoEvents();

            if (checkBoxScript.Checked)
            {
                // An empty script is skipped, and the indicator is hidden again first.
                if (richTextBoxQuery.Text == "")
                {
                    ShowProgress(false);
                    return;
                }

                // Just execute script
                try
                {
                    // Script mode neither records the text in the query history nor changes the
                    // grid.
                    DB.ExecScript(richTextBoxQuery.Text, true);
                }
                catch (Exception exc)
                {
                    TreatException(exc);
                }

                ShowProgress(false);
                return;
            }

            // ExecSql hides the indicator itself, either right away or when its background task
            // ends.
            ExecSql(richTextBoxQuery.Text);
        }

        private void comboBoxFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            ExecuteQuery();
        }

        private void checkBoxSchema_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxSchema.Checked)
            {
                // Unchecking reruns the current query so the grid shows data again instead of the
                // schema.
                ShowSchema();
            }
            else
            {
                ExecuteQuery();
            }
        }

        public Object Config { get; private set; }

        public void ShowSchema()
        {
            // loadingGridView keeps CellEnter from starting an edit while the grid rebinds.
            loadingGridView = true;
            // Only the grid is rebound; resultTable keeps the last query result, so an export
            // still writes that result.
            dataGridViewMain.DataSource = DB.tableSchema;
            loadingGridView = false;
            this.Text = @"Dbf View (" + Properties.Settings.Default.table + " schema)";
        }

        /// <summary>
        /// Executes query and loads resultSetTable
        /// </summary>
        /// <remarks>
        /// It executes the root dbadapter with given query and fills resultSetTable.
        /// </remarks>
        /// <param name="query">query to execute</param>
        public void ExecSql(String query)
        {
            // Gives the just-shown indicator a chance to paint.
            Application.DoEvents();

            // Keeps the text as typed, since query below may be rewritten with RECNO and ORDER BY.
            String typedQuery = query;

            // Any text without SELECT, in any case, runs as a non-query. The check scans the whole
            // text, so "DELETE FROM t WHERE name='select'" takes the select path.
            Boolean otherThanSelect = query.ToUpper().Contains("SELECT") == false;
            DbCommand dbCmd = null;
            try
            {
                if (otherThanSelect)
                {
                    dbCmd = DB.CreateCommand(query);
                    // The affected row count is shown in a message box, and the statement still
                    // goes into the history.
                    int nResult = dbCmd.ExecuteNonQuery();
                    ShowProgress(false);
                    MessageBox.Show("Afected rows: " + nResult.ToString());
                    AddQueryCommand();
                    return;
                }

                // Adds RECNO() to delete rows if query does not contain RECNO()
                if (!query.Contains("RECNO()"))
                {
                    // Every "SELECT " followed by a space is rewritten, ignoring case, subqueries
                    // included. For example, "select * from t" becomes "SELECT RECNO() as RECNO,*
                    // from t". The RECNO() check itself is case-sensitive, and a SELECT followed
                    // by a line break is not rewritten.
                    query = Regex.Replace(query, @"SELECT ", "SELECT RECNO() as RECNO,", RegexOptions.IgnoreCase);
                    // The descending order is added only when the text has no "ORDER", in any
                    // case, and the inverse box is checked. It uses the RECNO alias.
                    if (query.IndexOf("ORDER", StringComparison.OrdinalIgnoreCase) < 0 && checkBoxInverse.Checked)
                    {
                        // With the inverse box checked, the example above ends as "SELECT RECNO()
                        // as RECNO,* from t ORDER BY RECNO DESC".
                        query += " ORDER BY RECNO DESC";
                    }
                }

                // The query runs on a thread-pool thread, and the continuation is posted back to
                // the UI context, so the grid and title are only touched on the UI thread. The
                // captured query is the rewritten text. typedQuery keeps what the user typed for
                // the error message.
                Task.Factory.StartNew<DataTable>(() => { return DB.ExecuteQuery(query); }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).ContinueWith((p) =>
                {
                    if (p.Exception == null)
                    {
                        // Puts resultado on query GridView
                        loadingGridView = true;
                        // resultTable is set from the same result, so a later export writes
                        // exactly what the grid shows.
                        dataGridViewMain.DataSource = (resultTable = p.Result);
                        loadingGridView = false;
                        // For example, a table T.DBF giving 42 rows shows "DBF View - T.DBF -> 42
                        // Rows".
                        this.Text = @"DBF View - " + Properties.Settings.Default.table + " -> " + p.Result.Rows.Count.ToString() + " Rows";

                        // Shows or not RECNO column
                        dataGridViewMain.Columns["RECNO"].Visible = checkBoxShowRecNo.Checked;
                        dataGridViewMain.Columns["RECNO"].ReadOnly = true;

                        // A query is recorded in the history only after it succeeds.
                        AddQueryCommand();
                    }
                    else
                    {
                        // p.Exception wraps what the task threw, so the inner exception is
                        // reported.
                        TreatException(p.Exception.InnerException, "Exception executing: '" + typedQuery);
                    }
                    ShowProgress(false);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception exc)
            {
                // Reached by failures in the synchronous part: building or running a non-query
                // command, or starting the task.
                ShowProgress(false);
                MessageBox.Show(@"ExecSql: exception: " + DB.GetExceptionMessage(exc));
            }
            finally
            {
                // Runs as soon as the task is started, not when the query finishes; on the select
                // path dbCmd is still null here.
                DB.CloseConnection(dbCmd);
            }
        }

        private void AddQueryCommand()
        {
            // The history has no duplicates; running a query that is already listed does not move
            // it.
            if (!comboBoxQueries.Items.Contains(richTextBoxQuery.Text))
            {
                // Cleared so that setting Text below doesn't raise
                // comboBoxQueries_SelectedIndexChanged and run the query again.
                updateGUI = false;
                // Newest first. Once the list passes maxFilters, the entry at index maxFilters,
                // the oldest, is dropped; with 15 stored, a 16th query pushes out the last one.
                comboBoxQueries.Items.Insert(0, richTextBoxQuery.Text);
                if (comboBoxQueries.Items.Count > maxFilters)
                {
                    comboBoxQueries.Items.RemoveAt(maxFilters);
                }
                comboBoxQueries.Text = richTextBoxQuery.Text;
                SaveComboFilters();
                updateGUI = true;
            }
        }

        /// <summary>
        /// Key up on combo filter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxFilter_KeyDown(object sender, KeyEventArgs e)
        {
            // History keys act only once a table is selected.
            if (comboBoxTables.SelectedItem != null)
            {
                switch (e.KeyCode)
                {
                    case Keys.Enter:
                        // Execute
                        ExecuteQuery();
                        break;

                    case Keys.Delete:
                        //deleted an item from the comboBox
                        int i = comboBoxQueries.SelectedIndex;
                        // Picks a neighbour after removal. For example, deleting index 2 of 3
                        // leaves 2 items, so index 1 is selected. Deleting the only item sets -1,
                        // which selects nothing. updateGUI stays true, so a neighbour that
                        // contains "select" is loaded and run.
                        comboBoxQueries.Items.Remove(comboBoxQueries.SelectedItem);
                        if (comboBoxQueries.Items.Count > i)
                        {
                            comboBoxQueries.SelectedIndex = i;
                        }
                        else
                        {
                            comboBoxQueries.SelectedIndex = comboBoxQueries.Items.Count - 1;
                        }
                        SaveComboFilters();
                        break;
                }
            }
        }

        /// <summary>
        /// Saves query filters
        /// 
        /// </summary>
        private void SaveComboFilters()
        {
            // The whole stored collection is replaced by the combo's current items, in display
            // order.
            String[] filters = new String[comboBoxQueries.Items.Count];
            comboBoxQueries.Items.CopyTo(filters, 0);

            if (Properties.Settings.Default.filters == null)
            {
                Properties.Settings.Default.filters = new StringCollection();
            }

            Properties.Settings.Default.filters.Clear();
            Properties.Settings.Default.filters.AddRange(filters);
            // Written to user settings at once, so the history survives a crash.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Saves folder list
        /// 
        /// </summary>
        private void SaveFolderFilters()
        {
            // Also stores the folder combo's current text as the current folder, which
            // RefreshTables later reads.
            String[] filters = new String[comboBoxForders.Items.Count];
            comboBoxForders.Items.CopyTo(filters, 0);

            if (Properties.Settings.Default.folders == null)
            {
                Properties.Settings.Default.folders = new StringCollection();
            }

            Properties.Settings.Default.folders.Clear();
            Properties.Settings.Default.folders.AddRange(filters);
            Properties.Settings.Default.folder = comboBoxForders.Text;
            Properties.Settings.Default.Save();
        }

        private void dataGridView1_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            var row = e.Row;
            var name0 = row.Cells[0].OwningColumn.DataPropertyName;
            var type0 = row.Cells[0].OwningColumn.ValueType;
            var val0 = row.Cells[0].Value;
        }

        /// <summary>
        /// When folder combobox is changed calls RefreshSelectedFolder
        /// If updateGUI is ok
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxPastas_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both this and TextChanged go through RefreshSelectedFolder, so picking from the list
            // and typing a path behave the same way.
            if (updateGUI)
            {
                RefreshSelectedFolder();
            }
        }

        /// <summary>
        /// When folder combobox is TextChanged calls RefreshSelectedFolder
        /// If updateGUI is ok
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxPastas_TextChanged(object sender, EventArgs e)
        {
            // Fires for each keystroke. A partial path such as C:\da that doesn't exist does
            // nothing; the refresh happens once the typed text names an existing folder.
            if (updateGUI)
            {
                RefreshSelectedFolder();
            }
        }

        private void RefreshSelectedFolder()
        {
            // Folders that don't exist are ignored without a message, and the setting is left as
            // it was.
            if (!Directory.Exists(comboBoxForders.Text))
            {
                return;
            }
            // Saved before RefreshTables, which lists files from this setting.
            Properties.Settings.Default.folder = comboBoxForders.Text;
            Properties.Settings.Default.Save();
            RefreshTables(true);
        }

        private void buttonFilter_Click(object sender, EventArgs e)
        {
            // The dialog changes tableFilters through the reference. Its result is not checked, so
            // the query is rebuilt and run even when the dialog is closed without changes.
            FormFilter filter = new FormFilter(Properties.Settings.Default.table, DB.tableSchema, ref tableFilters);
            filter.ShowDialog();

            richTextBoxQuery.Text = BuildQuery();
            ExecuteQuery();
        }

        private String BuildQuery()
        {
            // Select Splitting
            String strSelect = tableFilters.allSelected ? "*" : "";

            // Build From Splitting
            String strFrom = " WHERE ";

            foreach (var pairColFilter in tableFilters) 
            {
                if (pairColFilter.Value.select && !tableFilters.allSelected)
                {
                    strSelect += pairColFilter.Key + ", ";
                }

                if (!String.IsNullOrEmpty(pairColFilter.Value.filterValue))
                {
                    // Values of non-string columns go in unquoted and string values in single
                    // quotes. For example, NAME = Ann and AGE > 30 build " WHERE NAME = 'Ann' AND
                    // AGE > 30 AND ".
                    if (pairColFilter.Value.type.Name != "String")
                    {
                        strFrom += pairColFilter.Key + " " + pairColFilter.Value.filterOperation + " " + pairColFilter.Value.filterValue;
                    }
                    else
                    {
                        strFrom += pairColFilter.Key + " " + pairColFilter.Value.filterOperation + " '" + pairColFilter.Value.filterValue + "'";
                    }

                    strFrom += " AND ";
                }
            }

            // Removes all after last comma and before last where
            strSelect = DbfUtils.TrimEnd(strSelect, ", ");
            strFrom = DbfUtils.TrimEnd(strFrom, " AND ");

            // Removes last where
            strFrom = DbfUtils.TrimEnd(strFrom, " WHERE ");

            // The table name from settings is the FROM target, as in "SELECT * FROM T.DBF  WHERE
            // NAME = 'Ann' AND AGE > 30".
            return "SELECT " + strSelect + " FROM " + Properties.Settings.Default.table + " " + strFrom;
        }

        private void comboBoxQueries_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updateGUI)
            {
                richTextBoxQuery.Text = comboBoxQueries.Text;
                // A history entry runs only if it contains "select" in any case; picking an UPDATE
                // loads its text but does not run it.
                if (richTextBoxQuery.Text.ToLower().Contains("select"))
                {
                    ExecuteQuery();
                }
            }
        }

        private void FormMain_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                ExecuteQuery();
            }
            if (e.KeyCode == Keys.F9)
            {
                ExportQuery();
            }
        }

        private void comboBoxPastas_KeyUp(object sender, KeyEventArgs e)
        {
            // Same neighbour rule as the query history. The new selection raises
            // SelectedIndexChanged, which reloads the table list when that folder exists.
            if (e.KeyCode == Keys.Delete)
            {
                //deleted an item from the comboBox
                int i = comboBoxForders.SelectedIndex;
                comboBoxForders.Items.Remove(comboBoxForders.SelectedItem);
                if (comboBoxForders.Items.Count > i)
                {
                    comboBoxForders.SelectedIndex = i;
                }
                else
                {
                    comboBoxForders.SelectedIndex = comboBoxForders.Items.Count - 1;
                }
                SaveFolderFilters();
            }

        }

        private void ShowTable()
        {
            // The blank first item from RefreshTables ends up here as "", and nothing happens.
            var tableName = comboBoxTables.SelectedItem.ToString();
            if (tableName == "")
            {
                return;
            }

            // Saved before the schema call, because BuildQuery, the title, the delete and update
            // calls and the restart argument all read the table from settings.
            Properties.Settings.Default.table = tableName;
            Properties.Settings.Default.Save();

            try
            {
                DB.GetSchema(Properties.Settings.Default.table);
                // The default select runs only when DB.tableSchema holds a value after
                // DB.GetSchema.
                if (DB.tableSchema != null)
                {
                    richTextBoxQuery.Text = "select * from " + Properties.Settings.Default.table;
                    ExecuteQuery();
                }
            }
            catch (Exception exc)
            {
                TreatException(exc, "GetSchema: Error: ");
            }
        }

        /// <summary>
        /// On table combo box changed -> shows the selected table.
        /// 
        /// We don't use dataBindings of the combobox because the user may add a query or delete a query. So
        /// the update is manual.
        /// </summary>
        /// <remarks>
        /// See http://msdn.microsoft.com/en-us/library/aa984427(v=vs.80).aspx for comboBox databinding;
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxDBs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No updateGUI check here, so a programmatic selection, as in Form1_Load, also opens
            // the table.
            ShowTable();
        }

        /// <summary>
        /// Atualiza Valor na Query
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewMain_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (DB.tableSchema != null)
            {
                try
                {

                    // A row that already has a RECNO sends just the changed cell, found by table,
                    // RECNO and column name.
                    if (dataGridViewMain.Rows[e.RowIndex].Cells["RECNO"].Value != DBNull.Value)
                    {
                        DB.Update(Properties.Settings.Default.table, dataGridViewMain.Rows[e.RowIndex].Cells["RECNO"].Value, dataGridViewMain.Columns[e.ColumnIndex].Name, dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                    }
                    else if (e.ColumnIndex == dataGridViewMain.ColumnCount - 1)
                    {
                        dataGridViewMain.Rows[e.RowIndex].Cells["RECNO"].Value = DB.Insert(Properties.Settings.Default.table, dataGridViewMain, e.RowIndex);
                    }
                }
                catch (Exception exc)
                {
                    TreatException(exc);
                }
            }
        }

        private void dataGridViewMain_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // The grid raises this once for each selected row. ClearSelection below makes the
            // later calls for the same keypress return here, so the other rows go without a second
            // prompt.
            if (dataGridViewMain.SelectedRows.Count == 0)
            {
                return;
            }

            if (MessageBox.Show("Sure to Delete " + dataGridViewMain.SelectedRows.Count.ToString() + " Rows?", "Delete", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                foreach (DataGridViewRow row in dataGridViewMain.SelectedRows)
                {
                    // Rows are deleted by RECNO, so the grid must come from a query that has that
                    // column.
                    var value = row.Cells["RECNO"].Value;
                    try
                    {
                        DB.Delete(Properties.Settings.Default.table, value);
                    }
                    catch (Exception exc)
                    {
                        TreatException(exc);
                        // Only the row of the current event is kept on failure; the loop goes on
                        // with the remaining rows.
                        e.Cancel = true;
                    }
                }
                dataGridViewMain.ClearSelection();
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void checkBoxInverse_CheckedChanged(object sender, EventArgs e)
        {
            if (updateGUI)
            {
                // Saved and then rerun, since ExecSql reads this box when it decides whether to
                // add ORDER BY RECNO DESC.
                Properties.Settings.Default.lastRowFirst = checkBoxInverse.Checked;
                Properties.Settings.Default.Save();
                ExecuteQuery();
            }

        }

        /// <summary>
        /// True while the grid's data source is being assigned, so CellEnter doesn't open an editor
        /// during binding.
        /// </summary>
        private bool loadingGridView = false;
        private string[] args_;

        private void TreatException(Exception exc, String message = "DB Error: ")
        {
            // A "read-only" message in a process without elevation offers a restart. If the user
            // says No, or the new process does not start, the generic error box at the end is
            // still shown.
            if (!UacHelper.IsProcessElevated && exc.Message.Contains("read-only"))
            {
                if (MessageBox.Show("It seems the application needs more rights to access the dbf file. Do you want to execute it as administrator?",
                    "DBF View",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    // The quoted folder\table path becomes the new process's first argument, and
                    // Form1_Load there reopens the same table.
                    var arguments = "\"" + Properties.Settings.Default.folder + "\\" + Properties.Settings.Default.table + "\"";
                    ProcessStartInfo processInfo = new ProcessStartInfo(Assembly.GetEntryAssembly().Location, arguments);
                    processInfo.UseShellExecute = true;
                    // The "runas" verb with shell execute asks for elevation; a refused prompt
                    // throws, which the empty catch absorbs.
                    processInfo.Verb = "runas";

                    Process newProcess = new Process();
                    newProcess.StartInfo = processInfo;
                    try
                    {
                        // The current instance exits only after the elevated one has started.
                        if (newProcess.Start())
                        {
                            Application.Exit();
                        }
                    }
                    catch { }
                }
            }
            else if (exc.HResult == -2146233079)
            {
                if (MessageBox.Show(DB.GetExceptionMessage(exc) + " You must install Microsoft OLE DB Provider for Visual FoxPro 8.0.\r\nDo you want to countinue?",
                    "DBF View",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    Process.Start("https://www.microsoft.com/en-us/download/confirmation.aspx?id=32602");
                }

                return;
            }
            MessageBox.Show(message + Environment.NewLine + DB.GetExceptionMessage(exc), "DBF View", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void extractTableSchemaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StringBuilder builder = new StringBuilder();

            // The table name, upper-cased and passed through DbfUtils.TrimEnd with ".DBF", becomes
            // both the outer key and the name value.
            builder.Append("\"" + DbfUtils.TrimEnd(Properties.Settings.Default.table.ToUpper(), ".DBF") + "\": { " + Environment.NewLine);
            builder.Append("\"name\": " + "\"" + DbfUtils.TrimEnd(Properties.Settings.Default.table.ToUpper(), ".DBF") + "\"," + Environment.NewLine);
            builder.Append("\"source\": { " + Environment.NewLine);
            builder.Append("\t\"type\": \"dbase\", " + Environment.NewLine);
            builder.Append("\t\"name\": " + "\"" + Properties.Settings.Default.table + "\"" + "," + Environment.NewLine);
            builder.Append("}," + Environment.NewLine);
            builder.Append("\"columns\": { " + Environment.NewLine);
            // One entry per row of DB.tableSchema; each column name from FilterSchema.name is
            // mapped to the same name.
            foreach (DataRow row in DB.tableSchema.Rows)
            {
                builder.Append("\t" + "\"" + row[FilterSchema.name]?.ToString() + "\"" + ": {" + Environment.NewLine);
                builder.Append("\t\t" + "\"mapTo\": \"" + row[FilterSchema.name]?.ToString() + "\"" + Environment.NewLine);
                builder.Append("\t}," + Environment.NewLine);
            }
            builder.Append("}");

            String fileName = Properties.Settings.Default.table + ".json";

            // A relative name, so the file is written to the process's current directory and then
            // opened through the shell.
            File.WriteAllText(fileName, builder.ToString());

            Process serverProcess = new Process();
            serverProcess.StartInfo.FileName = fileName;
            serverProcess.StartInfo.UseShellExecute = true;
            serverProcess.Start();
        }

        private void compactAllTablesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowProgress(true);

            var folder = Properties.Settings.Default.folder;
            // Every .dbf in the current folder setting is processed, whatever table is selected.
            var fileNames = Directory.GetFiles(folder, "*.dbf");

            foreach(var fileName in fileNames)
            {
                try
                {
                    DB.Pack(fileName);
                }
                catch (Exception exc)
                {
                    // A failing file is reported and the loop goes on with the next one.
                    TreatException(exc, "Exception packing '" + fileName + "'");
                }

                Trace.WriteLine("Table " + fileName + " compacted...");
            }

            ShowProgress(false);

            // The count is every file found, including any that failed.
            MessageBox.Show(fileNames.Length + " tables compacted!");
        }

        private void checkBoxScript_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void checkBoxShowRecNo_CheckedChanged(object sender, EventArgs e)
        {
            if (updateGUI)
            {
                // Saved and then rerun, because the RECNO column's visibility is set only when a
                // query result is bound.
                Properties.Settings.Default.showRecNo = checkBoxShowRecNo.Checked;
                Properties.Settings.Default.Save();
                ExecuteQuery();
            }
        }

        private void dataGridViewMain_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (!loadingGridView)
            {
                // Only when no whole rows are selected, so row selection for deletion is not
                // turned into an edit.
                if (dataGridViewMain.SelectedRows.Count == 0)
                {
                    if (e.ColumnIndex > -1 && e.RowIndex > -1)
                    {
                        dataGridViewMain.CurrentCell = dataGridViewMain[e.ColumnIndex, e.RowIndex];
                        // Starts editing with the cell's text selected; header cells (index -1)
                        // are skipped above.
                        dataGridViewMain.BeginEdit(true);
                    }
                }
            }
        }

        private void dataGridViewMain_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Shows one generic message for any data error the grid raises, whatever the column or
            // value.
            MessageBox.Show("Invalid row value");
            e.Cancel = false;
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            // Does the same as F9.
            ExportQuery();

        }
 
        #endregion

        #region Windows Forms Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Button buttonFolder;
        private Label label1;
        private ComboBox comboBoxTables;
        private Label label2;
        private FolderBrowserDialog folderBrowserDialog;
        private Button buttonQuery;
        private CheckBox checkBoxSchema;
        /// <summary>
        /// Holds the folder list: saved folders, the configured folder and any folder added by
        /// browsing or the command line.
        /// </summary>
        private ComboBox comboBoxForders;
        private SplitContainer splitContainerMain;
        private ComboBox comboBoxQueries;
        private RichTextBox richTextBoxQuery;
        private DataGridView dataGridViewMain;
        private CheckBox checkBoxScript;
        private Button buttonFilter;
        private Label labelWorking;
        /// <summary>
        /// Shown and animated together with labelWorking through ShowProgress.
        /// </summary>
        private LoadingCircle workingCircle;
        private CheckBox checkBoxInverse;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuToolStripMenuItem;
        private ToolStripMenuItem utilsToolStripMenuItem;
        private ToolStripMenuItem extractTableSchemaToolStripMenuItem;
        private ToolStripMenuItem compactAllTablesToolStripMenuItem;
        private Label label3;
        private ToolTip toolTip1;
        private CheckBox checkBoxShowRecNo;
        private Button buttonExport;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Frees components, which holds the tool tip, before the base form disposes its
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.dataGridViewMain = new System.Windows.Forms.DataGridView();
            this.buttonExport = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxScript = new System.Windows.Forms.CheckBox();
            this.comboBoxQueries = new System.Windows.Forms.ComboBox();
            this.richTextBoxQuery = new System.Windows.Forms.RichTextBox();
            this.buttonQuery = new System.Windows.Forms.Button();
            this.buttonFolder = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxTables = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.checkBoxSchema = new System.Windows.Forms.CheckBox();
            this.comboBoxForders = new System.Windows.Forms.ComboBox();
            this.buttonFilter = new System.Windows.Forms.Button();
            this.labelWorking = new System.Windows.Forms.Label();
            this.workingCircle = new MRG.Controls.UI.LoadingCircle();
            this.checkBoxInverse = new System.Windows.Forms.CheckBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.utilsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.extractTableSchemaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.compactAllTablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.checkBoxShowRecNo = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMain)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerMain
            // 
            resources.ApplyResources(this.splitContainerMain, "splitContainerMain");
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.dataGridViewMain);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.buttonExport);
            this.splitContainerMain.Panel2.Controls.Add(this.label3);
            this.splitContainerMain.Panel2.Controls.Add(this.checkBoxScript);
            this.splitContainerMain.Panel2.Controls.Add(this.comboBoxQueries);
            this.splitContainerMain.Panel2.Controls.Add(this.richTextBoxQuery);
            this.splitContainerMain.Panel2.Controls.Add(this.buttonQuery);
            // 
            // dataGridViewMain
            // 
            this.dataGridViewMain.AllowUserToOrderColumns = true;
            this.dataGridViewMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridViewMain, "dataGridViewMain");
            this.dataGridViewMain.Name = "dataGridViewMain";
            this.dataGridViewMain.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMain_CellEnter);
            this.dataGridViewMain.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMain_CellValueChanged);
            this.dataGridViewMain.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewMain_DataError);
            this.dataGridViewMain.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridViewMain_UserDeletingRow);
            // 
            // buttonExport
            // 
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // checkBoxScript
            // 
            resources.ApplyResources(this.checkBoxScript, "checkBoxScript");
            this.checkBoxScript.Name = "checkBoxScript";
            this.toolTip1.SetToolTip(this.checkBoxScript, resources.GetString("checkBoxScript.ToolTip"));
            this.checkBoxScript.UseVisualStyleBackColor = true;
            this.checkBoxScript.CheckedChanged += new System.EventHandler(this.checkBoxScript_CheckedChanged);
            // 
            // comboBoxQueries
            // 
            resources.ApplyResources(this.comboBoxQueries, "comboBoxQueries");
            this.comboBoxQueries.FormattingEnabled = true;
            this.comboBoxQueries.Name = "comboBoxQueries";
            this.comboBoxQueries.SelectedIndexChanged += new System.EventHandler(this.comboBoxQueries_SelectedIndexChanged);
            this.comboBoxQueries.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxFilter_KeyDown);
            // 
            // richTextBoxQuery
            // 
            resources.ApplyResources(this.richTextBoxQuery, "richTextBoxQuery");
            this.richTextBoxQuery.Name = "richTextBoxQuery";
            // 
            // buttonQuery
            // 
            resources.ApplyResources(this.buttonQuery, "buttonQuery");
            this.buttonQuery.Name = "buttonQuery";
            this.buttonQuery.UseVisualStyleBackColor = true;
            this.buttonQuery.Click += new System.EventHandler(this.buttonQuery_Click);
            // 
            // buttonFolder
            // 
            resources.ApplyResources(this.buttonFolder, "buttonFolder");
            this.buttonFolder.Name = "buttonFolder";
            this.toolTip1.SetToolTip(this.buttonFolder, resources.GetString("buttonFolder.ToolTip"));
            this.buttonFolder.UseVisualStyleBackColor = true;
            this.buttonFolder.Click += new System.EventHandler(this.buttonFolder_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // comboBoxTables
            // 
            this.comboBoxTables.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxTables, "comboBoxTables");
            this.comboBoxTables.Name = "comboBoxTables";
            this.toolTip1.SetToolTip(this.comboBoxTables, resources.GetString("comboBoxTables.ToolTip"));
            this.comboBoxTables.SelectedIndexChanged += new System.EventHandler(this.comboBoxDBs_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.ShowNewFolderButton = false;
            // 
            // checkBoxSchema
            // 
            resources.ApplyResources(this.checkBoxSchema, "checkBoxSchema");
            this.checkBoxSchema.Name = "checkBoxSchema";
            this.toolTip1.SetToolTip(this.checkBoxSchema, resources.GetString("checkBoxSchema.ToolTip"));
            this.checkBoxSchema.UseVisualStyleBackColor = true;
            this.checkBoxSchema.CheckedChanged += new System.EventHandler(this.checkBoxSchema_CheckedChanged);
            // 
            // comboBoxForders
            // 
            this.comboBoxForders.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxForders, "comboBoxForders");
            this.comboBoxForders.Name = "comboBoxForders";
            this.toolTip1.SetToolTip(this.comboBoxForders, resources.GetString("comboBoxForders.ToolTip"));
            this.comboBoxForders.SelectedIndexChanged += new System.EventHandler(this.comboBoxPastas_SelectedIndexChanged);
            this.comboBoxForders.TextChanged += new System.EventHandler(this.comboBoxPastas_TextChanged);
            this.comboBoxForders.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxPastas_KeyUp);
            // 
            // buttonFilter
            // 
            resources.ApplyResources(this.buttonFilter, "buttonFilter");
            this.buttonFilter.Name = "buttonFilter";
            this.toolTip1.SetToolTip(this.buttonFilter, resources.GetString("buttonFilter.ToolTip"));
            this.buttonFilter.UseVisualStyleBackColor = true;
            this.buttonFilter.Click += new System.EventHandler(this.buttonFilter_Click);
            // 
            // labelWorking
            // 
            resources.ApplyResources(this.labelWorking, "labelWorking");
            this.labelWorking.ForeColor = System.Drawing.Color.LightCoral;
            this.labelWorking.Name = "labelWorking";
            // 
            // workingCircle
            // 
            this.workingCircle.Active = false;
            resources.ApplyResources(this.workingCircle, "workingCircle");
            this.workingCircle.Color = System.Drawing.Color.DarkGray;
            this.workingCircle.InnerCircleRadius = 8;
            this.workingCircle.Name = "workingCircle";
            this.workingCircle.NumberSpoke = 24;
            this.workingCircle.OuterCircleRadius = 9;
            this.workingCircle.RotationSpeed = 100;
            this.workingCircle.SpokeThickness = 4;
            this.workingCircle.StylePreset = MRG.Controls.UI.LoadingCircle.StylePresets.IE7;
            // 
            // checkBoxInverse
            // 
            resources.ApplyResources(this.checkBoxInverse, "checkBoxInverse");
            this.checkBoxInverse.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxInverse.Name = "checkBoxInverse";
            this.toolTip1.SetToolTip(this.checkBoxInverse, resources.GetString("checkBoxInverse.ToolTip"));
            this.checkBoxInverse.UseVisualStyleBackColor = false;
            this.checkBoxInverse.CheckedChanged += new System.EventHandler(this.checkBoxInverse_CheckedChanged);
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // menuToolStripMenuItem
            // 
            this.menuToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.utilsToolStripMenuItem});
            this.menuToolStripMenuItem.Name = "menuToolStripMenuItem";
            resources.ApplyResources(this.menuToolStripMenuItem, "menuToolStripMenuItem");
            // 
            // utilsToolStripMenuItem
            // 
            this.utilsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.extractTableSchemaToolStripMenuItem,
            this.compactAllTablesToolStripMenuItem});
            this.utilsToolStripMenuItem.Name = "utilsToolStripMenuItem";
            resources.ApplyResources(this.utilsToolStripMenuItem, "utilsToolStripMenuItem");
            // 
            // extractTableSchemaToolStripMenuItem
            // 
            this.extractTableSchemaToolStripMenuItem.Name = "extractTableSchemaToolStripMenuItem";
            resources.ApplyResources(this.extractTableSchemaToolStripMenuItem, "extractTableSchemaToolStripMenuItem");
            this.extractTableSchemaToolStripMenuItem.Click += new System.EventHandler(this.extractTableSchemaToolStripMenuItem_Click);
            // 
            // compactAllTablesToolStripMenuItem
            // 
            this.compactAllTablesToolStripMenuItem.Name = "compactAllTablesToolStripMenuItem";
            resources.ApplyResources(this.compactAllTablesToolStripMenuItem, "compactAllTablesToolStripMenuItem");
            this.compactAllTablesToolStripMenuItem.Click += new System.EventHandler(this.compactAllTablesToolStripMenuItem_Click);
            // 
            // checkBoxShowRecNo
            // 
            resources.ApplyResources(this.checkBoxShowRecNo, "checkBoxShowRecNo");
            this.checkBoxShowRecNo.Name = "checkBoxShowRecNo";
            this.toolTip1.SetToolTip(this.checkBoxShowRecNo, resources.GetString("checkBoxShowRecNo.ToolTip"));
            this.checkBoxShowRecNo.UseVisualStyleBackColor = true;
            this.checkBoxShowRecNo.CheckedChanged += new System.EventHandler(this.checkBoxShowRecNo_CheckedChanged);
            // 
            // FormMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxShowRecNo);
            this.Controls.Add(this.checkBoxInverse);
            this.Controls.Add(this.workingCircle);
            this.Controls.Add(this.labelWorking);
            this.Controls.Add(this.buttonFilter);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.comboBoxForders);
            this.Controls.Add(this.checkBoxSchema);
            this.Controls.Add(this.comboBoxTables);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonFolder);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FormMain";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyUp);
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMain)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
