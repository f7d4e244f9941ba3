[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DBFView.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Runs FormMain as the program does, on a copy of the tests' tables, pumping its messages and
    /// answering the dialogs that it opens.
    /// </summary>
    sealed class App : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "dbfview-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.OK;
        public Action<Form> OnDialog;
        public FormMain Form;
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };

        public App()
        {
            Directory.CreateDirectory(Folder);
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
            {
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            }
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());

            var settings = Properties.Settings.Default;
            settings.folder = "";
            settings.table = "";
            settings.filters = null;
            settings.folders = null;
            settings.lastRowFirst = false;
            settings.showRecNo = true;

            timer.Tick += (sender, e) =>
            {
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                {
                    if (OnDialog != null && dialog is FormFilter) { OnDialog(dialog); continue; }
                    Messages.Add((string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialog));
                    dialog.DialogResult = Answer;
                }
            };
            timer.Start();
        }

        public string Table => Path.Combine(Folder, "people.dbf");

        /// <summary>Starts the program with people.dbf of the tests' folder as its saved table.</summary>
        public static App OpenPeople()
        {
            var app = new App();
            Properties.Settings.Default.folder = app.Folder;
            Properties.Settings.Default.table = "people.dbf";
            app.Start();
            return app;
        }

        /// <summary>Starts the program's main form and waits for its first query.</summary>
        public FormMain Start(params string[] args)
        {
            if (Form != null)
            {
                // A restart: the new form reads what the old one saved.
                Form.Dispose();
                Properties.Settings.Default.Reload();
            }
            Form = new FormMain(args);
            Form.Show();
            Wait();
            return Form;
        }

        /// <summary>Pumps messages until the working indicator is off.</summary>
        public void Wait()
        {
            var end = DateTime.Now.AddSeconds(10);
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            } while (Control<Label>("labelWorking").Visible && DateTime.Now < end);
        }

        /// <summary>A control or menu item of the form, by its field name.</summary>
        public T Control<T>(string name) => (T)typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

        public DataGridView Grid => Control<DataGridView>("dataGridViewMain");

        public object[] Column(string name) =>
            Grid.Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).Select(row => row.Cells[name].Value).ToArray();

        public object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .First(info => info.Name == method && info.GetParameters().Length == args.Length).Invoke(target, args);

        /// <summary>Runs a query typed into the query box, as Execute (F5) does.</summary>
        public void Query(string text)
        {
            Control<RichTextBox>("richTextBoxQuery").Text = text;
            Control<Button>("buttonQuery").PerformClick();
            Wait();
        }

        public void Dispose()
        {
            timer.Dispose();
            Form?.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
