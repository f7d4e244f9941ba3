/*
 * Drives the Filter dialog through FormMain's Filter button, then checks the query written into
 * the query box and the rows it returns. The helper hands the dialog's work to App.OnDialog, which
 * App's timer calls while the dialog is modal. So PerformClick on buttonFilter returns only after
 * the dialog's own OK or Cancel has closed it.
 */
namespace DBFView.Tests
{
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;

    public class FormFilterTests
    {
        /// <summary>Opens the Filter dialog from FormMain and works it with the given rows' changes.</summary>
        static void Filter(App app, string button, params (string column, bool select, string operation, string value)[] changes)
        {
            // Runs inside the modal loop once App's timer finds the open FormFilter. Each change's
            // row is found by its filter name, and Single fails the test if that column is missing
            // or listed twice.
            app.OnDialog = dialog =>
            {
                var grid = (DataGridView)dialog.Controls["dataGridViewFilter"];
                foreach (var change in changes)
                {
                    var row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[FilterSchema.filterName].Value == change.column);
                    row.Cells[FilterSchema.select].Value = change.select;
                    row.Cells[FilterSchema.filterValue].Value = change.value;
                    // The operation is chosen in the cell's drop-down list, as a user does.
                    grid.CurrentCell = row.Cells[FilterSchema.filterOperation];
                    grid.BeginEdit(true);
                    ((ComboBox)grid.EditingControl).SelectedItem = change.operation;
                    grid.EndEdit();
                }
                ((Button)dialog.Controls[button]).PerformClick();
            };
            app.Control<Button>("buttonFilter").PerformClick();
            app.Wait();
        }

        [Fact]
        public void OK_builds_and_runs_the_query_of_the_chosen_columns_and_conditions()
        {
            using (var app = App.OpenPeople())
            {
                // NAME is left as the dialog offers it, so the SELECT lists NAME and AGE. RECNO
                // leads the grid because App turns showRecNo on. Of all the people, only Alice,
                // Carol and Dave are over 30.
                Filter(app, "buttonOK", ("BORN", false, "=", null), ("ACTIVE", false, "=", null), ("AGE", true, ">", "30"));
                Assert.Equal("SELECT NAME, AGE FROM people.dbf  WHERE AGE > 30", app.Control<RichTextBox>("richTextBoxQuery").Text);
                Assert.Equal(new[] { "RECNO", "NAME", "AGE" }, app.Grid.Columns.Cast<DataGridViewColumn>().Select(column => column.Name));
                Assert.Equal(new object[] { "Alice", "Carol", "Dave" }, app.Column("NAME"));
            }
        }

        [Fact]
        public void Cancel_leaves_the_last_filters_and_the_dialog_starts_from_them()
        {
            using (var app = App.OpenPeople())
            {
                Filter(app, "buttonOK", ("NAME", true, "LIKE", "%a%"));
                string shown = null;
                app.OnDialog = dialog =>
                {
                    var grid = (DataGridView)dialog.Controls["dataGridViewFilter"];
                    // Row 0 holds NAME's condition, and reading %a% there shows the dialog reopens
                    // with the filters of the last OK.
                    shown = (string)grid.Rows[0].Cells[FilterSchema.filterValue].Value;
                    grid.Rows[0].Cells[FilterSchema.filterValue].Value = "Bob";
                    ((Button)dialog.Controls["buttonCancel"]).PerformClick();
                };
                app.Control<Button>("buttonFilter").PerformClick();
                app.Wait();
                Assert.Equal("%a%", shown);
                // Cancel must drop the typed Bob, so the query and rows stay as the first OK left
                // them. Alice is not among the rows, since her only a is a capital A.
                Assert.Equal("SELECT * FROM people.dbf  WHERE NAME LIKE '%a%'", app.Control<RichTextBox>("richTextBoxQuery").Text);
                Assert.Equal(new object[] { "Carol", "Dave" }, app.Column("NAME"));
            }
        }
    }
}
