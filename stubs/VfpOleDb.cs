// Stand-in for the Visual FoxPro OLE DB provider (VFPOLEDB), which is Windows-only: the ADO.NET
// classes that DB.cs calls, registered in App.config. The work on the .dbf files is in VfpEngine.cs.
namespace VfpOleDb
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.IO;
    using System.Linq;

    public sealed class VfpFactory : DbProviderFactory
    {
        public static readonly VfpFactory Instance = new VfpFactory();

        public override DbConnection CreateConnection() => new VfpConnection();
        public override DbCommand CreateCommand() => new VfpCommand();
        public override DbParameter CreateParameter() => new VfpParameter();
        public override DbDataAdapter CreateDataAdapter() => new VfpDataAdapter();
    }

    /// <summary>An error of the provider; its HResult is not InvalidOperationException's, which
    /// FormMain takes for a missing provider.</summary>
    public class VfpException : DbException
    {
        public VfpException(string message) : base(message) { }
    }

    public sealed class VfpConnection : DbConnection
    {
        private string connectionString = "";
        private ConnectionState state = ConnectionState.Closed;

        /// <summary>The folder of the tables, from the connection string's Data Source.</summary>
        public string Folder { get; private set; } = "";

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? "";
                var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
                Folder = builder.TryGetValue("Data Source", out object folder) ? folder.ToString() : "";
            }
        }

        public override string Database => "";
        public override string DataSource => Folder;
        public override string ServerVersion => "9.0";
        public override ConnectionState State => state;

        public override void Open()
        {
            if (!Directory.Exists(Folder)) throw new VfpException($"Invalid path or file name: '{Folder}'.");
            state = ConnectionState.Open;
        }

        public override void Close() => state = ConnectionState.Closed;
        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
        protected override DbCommand CreateDbCommand() => new VfpCommand { Connection = this };
    }

    public sealed class VfpCommand : DbCommand
    {
        private readonly VfpParameterCollection parameters = new VfpParameterCollection();

        /// <summary>Set by Cancel; a read still running stops with an error.</summary>
        internal volatile bool Cancelled;

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection => parameters;

        public override void Cancel() => Cancelled = true;
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new VfpParameter();

        private object Execute()
        {
            var connection = (VfpConnection)Connection;
            if (connection?.State != ConnectionState.Open) throw new VfpException("The connection is not open.");
            var values = parameters.Cast<DbParameter>().Select(p => p.Value ?? DBNull.Value).ToList();
            var engine = new VfpEngine(connection.Folder, this);
            if (CommandType == CommandType.StoredProcedure)
            {
                if (!CommandText.Equals("ExecScript", StringComparison.OrdinalIgnoreCase))
                    throw new VfpException($"Unknown procedure '{CommandText}'.");
                return engine.RunScript(Convert.ToString(values.FirstOrDefault()));
            }
            return engine.Run(CommandText, values);
        }

        public override int ExecuteNonQuery() => Execute() is int affected ? affected : -1;

        public override object ExecuteScalar()
        {
            var result = Execute();
            if (result is DataTable table)
                return table.Rows.Count > 0 && table.Columns.Count > 0 ? table.Rows[0][0] : null;
            return result;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) =>
            new DataTableReader(Execute() as DataTable ?? new DataTable());
    }

    public sealed class VfpParameter : DbParameter
    {
        public override DbType DbType { get; set; } = DbType.Object;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; } = true;
        public override string ParameterName { get; set; } = "";
        public override string SourceColumn { get; set; } = "";
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override int Size { get; set; }
        public override void ResetDbType() => DbType = DbType.Object;
    }

    /// <summary>The parameters, bound to the "?" placeholders by position.</summary>
    public sealed class VfpParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> items = new List<DbParameter>();

        public override int Count => items.Count;
        public override object SyncRoot => items;
        public override bool IsFixedSize => false;
        public override bool IsReadOnly => false;
        public override bool IsSynchronized => false;

        public override int Add(object value) { items.Add((DbParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (var value in values) Add(value); }
        public override void Clear() => items.Clear();
        public override bool Contains(object value) => items.Contains(value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => items.GetEnumerator();
        public override int IndexOf(object value) => items.IndexOf((DbParameter)value);
        public override int IndexOf(string parameterName) => items.FindIndex(p => p.ParameterName == parameterName);
        public override void Insert(int index, object value) => items.Insert(index, (DbParameter)value);
        public override void Remove(object value) => items.Remove((DbParameter)value);
        public override void RemoveAt(int index) => items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => items.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => items[index];
        protected override DbParameter GetParameter(string parameterName) => items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => items[index] = value;
        protected override void SetParameter(string parameterName, DbParameter value) => items[IndexOf(parameterName)] = value;
    }

    public sealed class VfpDataAdapter : DbDataAdapter
    {
    }
}
