/*
 * Runs the viewer's table reads, edits, deletes, inserts and scripts through static methods that
 * each get an open command from CreateCommand and close its connection in a finally block through
 * CloseConnection. GetSchema keeps the last table's schema in the shared tableSchema field, which
 * GetType searches, so GetSchema must run before Update looks up a column. Rows are addressed by
 * their record number RECNO() through a positional ? parameter, and Pack runs through ExecScript.
 */
namespace DBFView
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Windows.Forms;

    class DB
    {
        // The provider's invariant name comes from the app config ("dbProvider"), where a build off
        // Windows names the stand-in of stubs/; without it, the OLE DB provider of Windows.
        public static DbProviderFactory dbFactory = DbProviderFactories.GetFactory(System.Configuration.ConfigurationManager.AppSettings["dbProvider"] ?? "System.Data.OleDb");

        /// <summary>
        /// Holds the command of the ExecuteQuery in progress, so a new call can cancel it first; it
        /// goes back to null once that query's connection is closed.
        /// </summary>
        static DbCommand cmd = null;
        /// <summary>
        /// Reset to null at the start of each GetSchema, so a failed read leaves it null.
        /// </summary>
        public static DataTable tableSchema = null;

        public static DbCommand CreateCommand(string query)
        {
            var connection = dbFactory.CreateConnection();
            // The data source is the folder setting, so a bare table name resolves to its file in
            // that folder, opened in shared mode.
            connection.ConnectionString = $@"Provider=VFPOLEDB;Exclusive=No;Data Source=" + Properties.Settings.Default.folder;
            var command = dbFactory.CreateCommand();
            command.Connection = connection;
            command.CommandText = query;
            // The connection is left open for the caller, who must close it, as the methods below
            // do through CloseConnection.
            connection.Open();
            return command;
        }

        /// <summary>
        /// Matches each schema row's name cell against columnName and returns that row's type cell,
        /// or null if none matches; throws if tableSchema is still null.
        /// </summary>
        static Type GetType(string columnName)
        {
            Type type = null;

            foreach (DataRow row in tableSchema.Rows)
            {
                if (row[FilterSchema.name].ToString() == columnName)
                {
                    type = (Type)row[FilterSchema.type];
                    break;
                }
            }
            return type;
        }

        public static DbParameter CreateParam(string name, object value)
        {
            DbParameter param = dbFactory.CreateParameter();
            param.ParameterName = name;
            param.Value = value;
            return param;
        }

        public static void CloseConnection(DbCommand cmd)
        {
            // Only an open connection is closed and disposed, so a null command or one whose open
            // failed is skipped.
            if (cmd?.Connection?.State == ConnectionState.Open)
            {
                cmd.Connection.Close();
                cmd.Connection.Dispose();
            }
        }

        public static DataTable GetSchema(string table)
        {
            DbCommand command = null;
            tableSchema = null;

            try
            {
                // The rows are never read; only the reader's schema table is kept.
                command = CreateCommand($@"select * from {table}");
                DbDataReader reader = command.ExecuteReader();
                tableSchema = reader.GetSchemaTable();
                reader.Close();
            }
            catch (Exception exc)
            {
                throw exc;

            }
            finally
            {
                CloseConnection(command);
            }

            return tableSchema;
        }

        public static DataTable ExecuteQuery(string query)
        {
            cmd?.Cancel();

            DataTable data = new DataTable();

            try
            {
                cmd = CreateCommand(query);

                DbDataAdapter adapter = dbFactory.CreateDataAdapter();
                adapter.SelectCommand = cmd;
                // The connection is already open, so Fill leaves it open and the finally block
                // closes it.
                adapter.Fill(data);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CloseConnection(cmd);
                cmd = null;
            }

            return data;
        }

        internal static int Delete(string table, object recno)
        {
            DbCommand command = null;
            int registros = -1;
            try
            {
                // The ? placeholder is positional, so the parameter's name plays no part in
                // matching.
                command = CreateCommand($@"DELETE FROM {table} WHERE RECNO()=?");
                command.Parameters.Add(CreateParam("recno", recno));
                registros = command.ExecuteNonQuery();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CloseConnection(command);
            }

            return registros;
        }

        /// <summary>
        /// Joins the message and the inner message with a dash: "A" with inner "B" gives "A - B"; a
        /// null exception gives an empty string.
        /// </summary>
        internal static string GetExceptionMessage(Exception exc) => exc?.Message + (exc?.InnerException != null ? " - " + exc.InnerException.Message : "");

        internal static void Update(string table, object recno, string column, object value)
        {
            DbCommand command = null;

            // RECNO is never written, so an edit to it is dropped silently.
            if (column == "RECNO") return;

            Type type = GetType(column);

            try
            {
                command = CreateCommand($@"UPDATE {table} SET {column} = ? WHERE RECNO()=?");

                // Parameters follow the order of the ? marks: the new value, then the record
                // number.
                command.Parameters.Add(CreateParam(column, value));
                command.Parameters.Add(CreateParam("recno", recno));
                command.ExecuteNonQuery();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CloseConnection(command);
            }
        }

        internal static object Insert(string table, DataGridView grid, int currentRow)
        {
            DbCommand command = null;
            try
            {
                string columns = "";
                string parameters = "";

                // Created empty so parameters can be added while the column lists are built; its
                // text is set afterwards.
                command = CreateCommand("");

                foreach (DataGridViewColumn column in grid.Columns)
                {
                    // não inclui RECNO
                    if (column.Name == "RECNO") continue;
                    columns += $"{column.Name},";
                    parameters += $"?,";

                    // faz isso para não perder filtros e classificação
                    command.Parameters.Add(CreateParam(column.Name, grid.Rows[currentRow].Cells[column.Name].Value));
                }

                // With columns A and B this gives "INSERT INTO t (A,B) values ( ?,? )", the
                // trailing commas removed by DbfUtils.TrimEnd.
                command.CommandText = $"INSERT INTO {table} ({columns.TrimEnd(",")}) values ( {parameters.TrimEnd(",")} )";
                command.ExecuteNonQuery();
                // Closed here because the next CreateCommand opens a new connection and replaces
                // command, which the finally block then closes.
                CloseConnection(command);

                // retorna RECNO ID
                command = CreateCommand($"select top 1 recno() as Oid from {table} order by 1 desc");
                return command.ExecuteScalar();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CloseConnection(command);
            }
        }

        public static void ExecScript(string query, bool showResult = true)
        {            
            DbCommand cmd = null;
            try
            {
                // The command text names the provider's ExecScript procedure, which receives the
                // script in the "code" parameter.
                cmd = CreateCommand("ExecScript");
                cmd.CommandType = CommandType.StoredProcedure;

                // Semicolons become line breaks, so several statements can be written on one line.
                query = query.Replace(";", Environment.NewLine);

                DbParameter dbParameter = cmd.CreateParameter();
                dbParameter.ParameterName = "code";
                dbParameter.Value = query;
                cmd.Parameters.Add(dbParameter);

                object result = cmd.ExecuteScalar();
                if (showResult)
                {
                    MessageBox.Show("Result: " + result.ToString());
                }
            }
            catch(AccessViolationException)
            {
                // An access violation ends the application after telling the user, instead of
                // being rethrown.
                MessageBox.Show($@"AccessViolationException on '{query}'. The application will be closed.", "DBF View", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CloseConnection(cmd);
            }
        }
        
        /// <summary>
        /// Packs the selected database
        /// </summary>
        public static void Pack(string db)
        {
            var info = new System.IO.FileInfo(db);

            // Only the file name is used, so the table is opened from the configured folder;
            // exclusive mode is on just for PACK, which needs it.
            string scriptPack = string.Format("SET EXCLUSIVE ON\r\n                  USE '{0}' \r\n                  PACK\r\n                  SET EXCLUSIVE OFF", info.Name);

            ExecScript(scriptPack, false);
        }
    }
}
