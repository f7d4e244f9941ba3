/*
 * Runs the table jobs end to end: choosing a table, the schema view, typed statements, grid edits,
 * compacting, scripts, CSV export and a path given on the command line. Most tests act through
 * App's form and then read the file back with DB.ExecuteQuery, so each change is seen as stored
 * and not only as shown. The copied people.dbf holds records 1 to 5, with record 4 deleted. App's
 * timer answers each message box and keeps its text in Messages.
 */
namespace DBFView.Tests
{
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;

    /// <summary>The table jobs, through FormMain and DB as the program joins them.</summary>
    public class TableJobTests
    {
        /// <summary>
        /// Queries DB directly, without the form, and returns each row's NAME in the order DB gives
        /// them.
        /// </summary>
        static object[] Names(string query) => DB.ExecuteQuery(query).AsEnumerable().Select(row => row["NAME"]).ToArray();

        [Fact]
        public void Choosing_a_table_shows_its_live_rows_with_their_record_numbers()
        {
            using (var app = new App())
            {
                app.Start();
                app.Control<ComboBox>("comboBoxForders").Text = app.Folder;
                app.Control<ComboBox>("comboBoxTables").SelectedItem = "people.dbf";
                app.Wait();
                Assert.Equal("DBF View - people.dbf -> 4 Rows", app.Form.Text);
                // The deleted record 4 is left out, and the other records keep their file numbers,
                // so Dave stays 5.
                Assert.Equal(new object[] { 1, 2, 3, 5 }, app.Column("RECNO"));
                Assert.Equal(new object[] { "Alice", "Bob", "Carol", "Dave" }, app.Column("NAME"));
                Assert.Equal(new DateTime(1990, 5, 1), app.Column("BORN")[0]);
                Assert.Equal(DBNull.Value, app.Column("BORN")[3]);
            }
        }

        [Fact]
        public void The_schema_box_shows_the_columns()
        {
            using (var app = App.OpenPeople())
            {
                app.Control<CheckBox>("checkBoxSchema").Checked = true;
                // The box is checked with no Wait, so the grid must switch to the schema during
                // the change itself. AGE, the second column, is typed as decimal.
                Assert.Equal(new object[] { "NAME", "AGE", "BORN", "ACTIVE" }, app.Column("ColumnName"));
                Assert.Equal(typeof(decimal), app.Column("DataType")[1]);
            }
        }

        [Fact]
        public void Typed_selects_and_the_last_row_first_box_give_the_right_rows()
        {
            using (var app = App.OpenPeople())
            {
                app.Query("select NAME, AGE from people where AGE >= 31 order by AGE desc");
                Assert.Equal(new object[] { "Carol", "Alice", "Dave" }, app.Column("NAME"));

                app.Query("select * from people");
                app.Control<CheckBox>("checkBoxInverse").Checked = true;
                app.Wait();
                // Last row first reverses the file order, so 1, 2, 3, 5 becomes 5, 3, 2, 1.
                Assert.Equal(new object[] { 5, 3, 2, 1 }, app.Column("RECNO"));

                // The user's own order, in lower case, comes before last row first.
                app.Query("select NAME from people order by NAME desc");
                Assert.Equal(new object[] { "Dave", "Carol", "Bob", "Alice" }, app.Column("NAME"));
                Assert.Empty(app.Messages);
            }
        }

        [Fact]
        public void Typed_update_delete_and_insert_report_the_rows_and_change_the_file()
        {
            using (var app = App.OpenPeople())
            {
                app.Query("UPDATE people.dbf SET AGE = 29 WHERE NAME = 'Bob'");
                // Only Carol is over 40, so this removes one row.
                app.Query("delete from people where AGE > 40");
                app.Query("INSERT INTO people (NAME, AGE, BORN, ACTIVE) VALUES ('Zoe', 22, {^2004-07-09}, .T.)");
                Assert.Equal(new[] { "Afected rows: 1", "Afected rows: 1", "Afected rows: 1" }, app.Messages);

                var table = DB.ExecuteQuery("select * from people");
                // Zoe is appended after Dave, and Bob at index 1 holds the updated 29. The {^...}
                // date and the .T. literal come back as a DateTime and true.
                Assert.Equal(new object[] { "Alice", "Bob", "Dave", "Zoe" }, table.AsEnumerable().Select(row => row["NAME"]));
                Assert.Equal(29m, table.Rows[1]["AGE"]);
                Assert.Equal(new DateTime(2004, 7, 9), table.Rows[3]["BORN"]);
                Assert.Equal(true, table.Rows[3]["ACTIVE"]);
            }
        }

        [Fact]
        public void Grid_edits_new_rows_and_deletes_are_written_to_the_file()
        {
            using (var app = App.OpenPeople())
            {
                var grid = app.Grid;
                grid.Rows[1].Cells["AGE"].Value = 30m;

                // A new row is written when its last column is set, and takes the new RECNO.
                ((DataTable)grid.DataSource).Rows.Add(DBNull.Value, "Zoe", 22m, DBNull.Value, DBNull.Value);
                // The table already has four rows, so the added row is grid row 4. The file held
                // five records, counting the deleted one, so the new record takes number 6.
                grid.Rows[4].Cells["ACTIVE"].Value = true;
                Assert.Equal(6, grid.Rows[4].Cells["RECNO"].Value);

                // The event that WinForms raises when the user deletes the selected row; No keeps it.
                grid.ClearSelection();
                grid.Rows[0].Selected = true;
                var deleting = new DataGridViewRowCancelEventArgs(grid.Rows[0]);
                app.Answer = DialogResult.No;
                app.Call(grid, "OnUserDeletingRow", deleting);
                // The No answer cancels the delete, so Alice is still there for the Yes call.
                Assert.True(deleting.Cancel);
                app.Answer = DialogResult.Yes;
                app.Call(grid, "OnUserDeletingRow", new DataGridViewRowCancelEventArgs(grid.Rows[0]));

                var table = DB.ExecuteQuery("select RECNO() as RECNO, NAME, AGE from people");
                // Only Alice, record 1, is gone. The numbers are not closed up, because no compact
                // ran.
                Assert.Equal(new object[] { 2, 3, 5, 6 }, table.AsEnumerable().Select(row => row["RECNO"]));
                Assert.Equal(30m, table.Rows[0]["AGE"]);
                Assert.Equal("Zoe", table.Rows[3]["NAME"]);
            }
        }

        [Fact]
        public void Compact_all_tables_packs_away_deleted_records_and_closes_up_the_numbers()
        {
            using (var app = App.OpenPeople())
            {
                app.Control<ToolStripMenuItem>("compactAllTablesToolStripMenuItem").PerformClick();
                Assert.Equal("2 tables compacted!", app.Messages.Single());
                var table = DB.ExecuteQuery("select RECNO() as RECNO, NAME from people");
                // Packing removes the deleted record 4, so Dave moves from 5 to 4.
                Assert.Equal(new object[] { 1, 2, 3, 4 }, table.AsEnumerable().Select(row => row["RECNO"]));
                Assert.Equal("Dave", table.Rows[3]["NAME"]);
                Assert.Equal(161 + 4 * 33 + 1, new FileInfo(app.Table).Length);
            }
        }

        [Fact]
        public void A_script_runs_line_by_line_and_shows_its_result()
        {
            using (var app = App.OpenPeople())
            {
                app.Control<CheckBox>("checkBoxScript").Checked = true;
                // With the script box on, the statements between semicolons run in turn, and the
                // result is shown as Result: followed by its value.
                app.Query("USE people; PACK");
                app.Query("SET EXCLUSIVE ON; USE 'cities.dbf'; RETURN 42");
                Assert.Equal(new[] { "Result: True", "Result: 42" }, app.Messages);
                // The 32-bit value at byte 4 of people.dbf must be 4, the rows left after the
                // first script's PACK. The second script only opens cities.dbf.
                Assert.Equal(4, BitConverter.ToInt32(File.ReadAllBytes(app.Table), 4));
            }
        }

        [Fact]
        public void F9_exports_the_result_to_csv()
        {
            using (var app = App.OpenPeople())
            {
                app.Answer = DialogResult.No;
                app.Control<Button>("buttonExport").PerformClick();
                // The path is cut out of the message's text between its two phrases. No declines
                // the question that follows the save.
                var path = app.Messages.Single().Split(new[] { "Saved to ", ". Do you want" }, StringSplitOptions.None)[1];
                var lines = File.ReadAllLines(path);
                // The file is removed before any assertion runs, so a failing test does not leave
                // it behind.
                File.Delete(path);
                Assert.Equal("\"RECNO\";\"NAME\";\"AGE\";\"BORN\";\"ACTIVE\"", lines[0]);
                Assert.Equal(5, lines.Length);
                // Values are quoted and joined by semicolons. A header and four rows give five
                // lines, and Dave's missing date is an empty quoted value.
                Assert.StartsWith("\"5\";\"Dave\";\"31\";\"\";", lines[4]);
            }
        }

        [Fact]
        public void Starting_with_a_dbf_path_opens_its_folder_and_table()
        {
            using (var app = new App())
            {
                // The saved folder and table are empty, so both can only come from the path given
                // as the argument.
                app.Start(app.Table);
                Assert.Equal(app.Folder, app.Control<ComboBox>("comboBoxForders").Text);
                Assert.Equal("people.dbf", app.Control<ComboBox>("comboBoxTables").SelectedItem);
                Assert.Equal(4, app.Column("RECNO").Length);
            }
        }

        [Fact]
        public void Conditions_take_like_date_and_logical_values_and_a_bad_column_is_named()
        {
            using (var app = new App())
            {
                // No form is started here, so the saved folder is set directly before DB is called
                // with bare table names.
                Properties.Settings.Default.folder = app.Folder;
                Assert.Equal(new object[] { "Carol" }, Names("select NAME from people where NAME like 'C%' and BORN < {^1985-01-01} and ACTIVE = .T."));
                // Order by 2 sorts on AGE, the second selected column. RECNO() <> 3 drops Carol,
                // which leaves Alice and Dave as the two oldest.
                Assert.Equal(new object[] { "Alice", "Dave" }, Names("select top 2 NAME, AGE from people where RECNO() <> 3 order by 2 desc"));
                var error = Assert.ThrowsAny<Exception>(() => DB.ExecuteQuery("select NOPE from people"));
                Assert.Contains("NOPE", error.Message);
            }
        }
    }
}
