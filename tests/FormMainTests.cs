/*
 * Starts FormMain through App and checks what it shows at start, how the folder box lists tables
 * and remembers folders, and how the query history runs and forgets queries. Each restart goes
 * through App.Start, which disposes the old form and reloads the saved settings, so what survives
 * a restart is what the form saved.
 */
namespace DBFView.Tests
{
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    public class FormMainTests
    {
        [Fact]
        public void Opens_with_its_controls_placed_from_the_resources()
        {
            // A bare App has an empty saved folder and table, so the form opens with no table
            // loaded.
            using (var app = new App())
            {
                app.Start();
                Assert.Equal("DBF View", app.Form.Text);
                Assert.Equal("Execute (F5)", app.Control<Button>("buttonQuery").Text);
                Assert.Equal("Compact all tables", app.Control<ToolStripMenuItem>("compactAllTablesToolStripMenuItem").Text);
                Assert.Equal(Orientation.Horizontal, app.Control<SplitContainer>("splitContainerMain").Orientation);
                Assert.True(app.Control<ComboBox>("comboBoxTables").Top > app.Control<ComboBox>("comboBoxForders").Bottom);
                Assert.False(app.Control<Label>("labelWorking").Visible);
            }
        }

        [Fact]
        public void A_typed_folder_lists_its_tables_and_config_json_seeds_the_folder_list()
        {
            // config.json is read from a config folder beside the program's assembly. It is
            // removed right after Start, so the folder must already be listed once Start has
            // returned.
            var config = Path.Combine(Path.GetDirectoryName(typeof(FormMain).Assembly.Location), "config");
            using (var app = new App())
            {
                Directory.CreateDirectory(config);
                File.WriteAllText(Path.Combine(config, "config.json"), "{ \"Server\": { \"DatabaseSecondaryFolder\": \"" + app.Folder + "\" } }");
                try
                {
                    app.Start();
                }
                finally
                {
                    Directory.Delete(config, true);
                }
                var folders = app.Control<ComboBox>("comboBoxForders");
                Assert.Contains(app.Folder, folders.Items.Cast<string>());

                folders.Text = app.Folder;
                var tables = app.Control<ComboBox>("comboBoxTables").Items.Cast<string>();
                // Typing the folder fills the table list at once. The list holds an empty entry
                // next to the table names, and sorting keeps the check free of the list's own
                // order.
                Assert.Equal(new[] { "", "cities.dbf", "people.dbf" }, tables.OrderBy(name => name));
            }
        }

        [Fact]
        public void Enter_in_the_history_runs_the_query_and_Delete_removes_it_for_good()
        {
            using (var app = App.OpenPeople())
            {
                app.Query("select * from people where AGE > 30");
                Assert.Equal(3, app.Column("RECNO").Length);

                var history = app.Control<ComboBox>("comboBoxQueries");
                // Record 1 is deleted in the file behind the form's back. Enter must run the query
                // again, leaving only records 3 and 5.
                DB.Delete("people.dbf", 1);
                app.Call(history, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                app.Wait();
                Assert.Equal(new object[] { 3, 5 }, app.Column("RECNO"));

                history.SelectedIndex = 0;
                app.Wait();
                app.Call(history, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                app.Wait();
                // The restart reloads the saved settings, so the query must be gone from what was
                // saved, not only from the box.
                app.Start();
                Assert.DoesNotContain("select * from people where AGE > 30", app.Control<ComboBox>("comboBoxQueries").Items.Cast<string>());
            }
        }

        [Fact]
        public void Chosen_folders_stay_listed_after_a_restart_until_Delete_removes_one()
        {
            // Each App resets the shared static settings in its constructor, which does no harm
            // here because both are built before Start. The other App only supplies a second
            // folder.
            using (var app = new App())
            using (var other = new App())
            {
                app.Start();
                app.Control<ComboBox>("comboBoxForders").Text = app.Folder;
                app.Control<ComboBox>("comboBoxForders").Text = other.Folder;

                app.Start();
                var folders = app.Control<ComboBox>("comboBoxForders");
                Assert.Equal(new[] { app.Folder, other.Folder }, folders.Items.Cast<string>());

                folders.SelectedIndex = 0;
                // The folder box is driven through its key-up handler, while the history box is
                // driven through key-down.
                app.Call(folders, "OnKeyUp", new KeyEventArgs(Keys.Delete));
                app.Start();
                Assert.Equal(new[] { other.Folder }, app.Control<ComboBox>("comboBoxForders").Items.Cast<string>());
            }
        }
    }
}
