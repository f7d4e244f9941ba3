// Stand-in for the Visual FoxPro OLE DB provider (VFPOLEDB): reads and writes the dBase / FoxPro
// .dbf tables of a folder and runs the SQL statements and scripts that DBFView sends.
namespace VfpOleDb
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>A field descriptor of a .dbf header.</summary>
    sealed class DbfField
    {
        public string Name;
        public char Type;
        public int Offset, Length, Decimals;

        public Type NetType =>
            Type == 'I' ? typeof(int) :
            Type == 'N' || Type == 'F' ? typeof(decimal) :
            Type == 'D' ? typeof(DateTime) :
            Type == 'L' ? typeof(bool) : typeof(string);
    }

    /// <summary>One open .dbf file: the header, its field descriptors and the records, each with
    /// its deletion flag in byte 0.</summary>
    sealed class DbfTable : IDisposable
    {
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        readonly FileStream stream;
        readonly int headerLength, recordLength;
        public readonly List<DbfField> Fields = new List<DbfField>();
        public int Count { get; private set; }

        /// <summary>Opens the table of the folder named with or without .dbf, in any case.</summary>
        public DbfTable(string folder, string name, bool write)
        {
            var path = Directory.GetFiles(folder).FirstOrDefault(file =>
                Path.GetFileName(file).Equals(name, StringComparison.OrdinalIgnoreCase) ||
                Path.GetFileName(file).Equals(name + ".dbf", StringComparison.OrdinalIgnoreCase));
            if (path == null) throw new VfpException($"File '{name}' does not exist.");
            try
            {
                stream = new FileStream(path, FileMode.Open, write ? FileAccess.ReadWrite : FileAccess.Read, FileShare.ReadWrite);
            }
            catch (UnauthorizedAccessException)
            {
                throw new VfpException($"Cannot update the table '{name}', since it is read-only.");
            }

            var header = Read(0, 32);
            Count = BitConverter.ToInt32(header, 4);
            headerLength = BitConverter.ToUInt16(header, 8);
            recordLength = BitConverter.ToUInt16(header, 10);
            // Descriptors of 32 bytes follow the header up to the 0x0D terminator.
            for (int position = 32, offset = 1; position + 32 <= headerLength; position += 32)
            {
                var descriptor = Read(position, 32);
                if (descriptor[0] == 0x0D) break;
                var field = new DbfField
                {
                    Name = Latin1.GetString(descriptor, 0, 11).Split('\0')[0].Trim(),
                    Type = (char)descriptor[11],
                    Offset = offset,
                    Length = descriptor[16],
                    Decimals = descriptor[17]
                };
                offset += field.Length;
                Fields.Add(field);
            }
        }

        byte[] Read(long position, int length)
        {
            var buffer = new byte[length];
            stream.Position = position;
            stream.Read(buffer, 0, length);
            return buffer;
        }

        public byte[] ReadRecord(int recno) => Read(headerLength + (long)(recno - 1) * recordLength, recordLength);

        public void WriteRecord(int recno, byte[] record)
        {
            stream.Position = headerLength + (long)(recno - 1) * recordLength;
            stream.Write(record, 0, record.Length);
        }

        public static bool IsDeleted(byte[] record) => record[0] == '*';

        public byte[] NewRecord()
        {
            var record = Enumerable.Repeat((byte)' ', recordLength).ToArray();
            Fields.ForEach(field => SetValue(record, field, DBNull.Value));
            return record;
        }

        public int Append(byte[] record)
        {
            WriteRecord(++Count, record);
            WriteEnd();
            return Count;
        }

        /// <summary>Rewrites the file with its live records only, so the record numbers close up.</summary>
        public void Pack()
        {
            var kept = Enumerable.Range(1, Count).Select(ReadRecord).Where(record => !IsDeleted(record)).ToList();
            Count = 0;
            kept.ForEach(record => WriteRecord(++Count, record));
            WriteEnd();
        }

        /// <summary>Ends the file after the last record with the 0x1A mark and puts the record count
        /// into the header.</summary>
        void WriteEnd()
        {
            stream.SetLength(headerLength + (long)Count * recordLength);
            stream.Position = stream.Length;
            stream.WriteByte(0x1A);
            stream.Position = 4;
            stream.Write(BitConverter.GetBytes(Count), 0, 4);
        }

        public object GetValue(byte[] record, DbfField field)
        {
            if (field.Type == 'I') return BitConverter.ToInt32(record, field.Offset);
            var text = Latin1.GetString(record, field.Offset, field.Length).TrimEnd(' ', '\0');
            if (field.NetType == typeof(string)) return text;
            text = text.Trim();
            if (text == "" || text == "?") return DBNull.Value;
            switch (field.Type)
            {
                case 'D': return DateTime.ParseExact(text, "yyyyMMdd", Invariant);
                case 'L': return "TtYy".IndexOf(text[0]) >= 0;
                default: return decimal.Parse(text, NumberStyles.Float, Invariant);
            }
        }

        /// <summary>Writes the value, converted to the field's type; DBNull writes a blank field.</summary>
        public void SetValue(byte[] record, DbfField field, object value)
        {
            value = VfpEngine.Coerce(value ?? DBNull.Value, field.NetType);
            if (field.Type == 'I')
            {
                BitConverter.GetBytes(value is int integer ? integer : 0).CopyTo(record, field.Offset);
                return;
            }
            string text =
                value is DBNull ? "" :
                value is decimal number ? number.ToString("F" + field.Decimals, Invariant).PadLeft(field.Length) :
                value is DateTime date ? date.ToString("yyyyMMdd", Invariant) :
                value is bool flag ? (flag ? "T" : "F") : (string)value;
            if (value is decimal && text.Length > field.Length) throw new VfpException($"Numeric overflow in field '{field.Name}'.");
            Latin1.GetBytes(text.PadRight(field.Length).Substring(0, field.Length)).CopyTo(record, field.Offset);
        }

        public void Dispose() => stream.Dispose();
    }

    /// <summary>Runs one statement or script on the tables of a folder. Records marked deleted are
    /// left out (SET DELETED ON); "?" takes the parameters by position.</summary>
    sealed class VfpEngine
    {
        static readonly Regex TokenPattern = new Regex(@"\{\^[^}]*\}|'[^']*'|""[^""]*""|\.[TFtf]\.|-?\d+(\.\d+)?|[A-Za-z_][\w.]*|<>|!=|>=|<=|\S");
        static readonly string[] Operators = { "=", "<>", "!=", ">", ">=", "<", "<=", "LIKE" };

        readonly string folder;
        readonly VfpCommand command;
        string sql;
        List<string> tokens;
        int position;
        IList<object> parameters;
        int parameterIndex;

        public VfpEngine(string folder, VfpCommand command)
        {
            this.folder = folder;
            this.command = command;
        }

        /// <summary>Runs a script line by line; the result is RETURN's value, else True.</summary>
        public object RunScript(string script)
        {
            string inUse = null;
            foreach (var line in script.Split('\n').Select(text => text.Trim()).Where(text => text != ""))
            {
                var words = line.Split(new[] { ' ', '\t' }, 2);
                var rest = words.Length > 1 ? words[1].Trim() : "";
                switch (words[0].ToUpperInvariant())
                {
                    case "SET":
                        break;
                    case "USE":
                        inUse = rest == "" ? null : rest.Trim('\'', '"');
                        if (inUse != null) Open(inUse, false).Dispose();
                        break;
                    case "PACK":
                        if (inUse == null) throw new VfpException("No table is open in the current work area.");
                        using (var table = Open(inUse, true)) table.Pack();
                        break;
                    case "RETURN":
                        Start(rest, new object[0]);
                        var value = Value();
                        End();
                        return value;
                    default:
                        Run(line, new object[0]);
                        break;
                }
            }
            return true;
        }

        /// <summary>Runs one statement: a SELECT gives a DataTable, the others the rows affected.</summary>
        public object Run(string text, IList<object> values)
        {
            Start(text, values);
            var keyword = Next().ToUpperInvariant();
            switch (keyword)
            {
                case "SELECT": return Select();
                case "UPDATE": return Update();
                case "DELETE": return Delete();
                case "INSERT": return Insert();
                default: throw Error(keyword);
            }
        }

        DataTable Select()
        {
            int top = Accept("TOP") ? int.Parse(Next()) : -1;
            var items = new List<(string name, string alias)>();
            do
            {
                var name = Accept("*") ? "*" : Operand();
                items.Add((name, Accept("AS") ? Next() : name == "RECNO()" ? "RECNO" : name));
            } while (Accept(","));
            Expect("FROM");

            using (var table = Open(Next(), false))
            {
                var result = new DataTable();
                var columns = new List<int>();
                foreach (var (name, alias) in items)
                {
                    foreach (var index in name == "*" ? Enumerable.Range(0, table.Fields.Count) : new[] { Field(table, name) })
                    {
                        columns.Add(index);
                        result.Columns.Add(name == "*" ? table.Fields[index].Name : alias, index < 0 ? typeof(int) : table.Fields[index].NetType);
                    }
                }
                foreach (var (recno, record) in Matches(table, Where(table)))
                {
                    result.Rows.Add(columns.Select(index => Get(table, record, recno, index)).ToArray());
                }

                if (Accept("ORDER"))
                {
                    Expect("BY");
                    var key = Operand();
                    var column = int.TryParse(key, out int number) && number >= 1 && number <= result.Columns.Count ? result.Columns[number - 1].ColumnName
                        : result.Columns.Contains(key) ? key
                        : throw new VfpException($"SQL: ORDER BY clause '{key}' is invalid.");
                    bool descending = Accept("DESC");
                    if (!descending) Accept("ASC");
                    result.DefaultView.Sort = $"[{column}]" + (descending ? " DESC" : "");
                    result = result.DefaultView.ToTable();
                }
                End();

                while (top >= 0 && result.Rows.Count > top) result.Rows.RemoveAt(top);
                return result;
            }
        }

        int Update()
        {
            using (var table = Open(Next(), true))
            {
                Expect("SET");
                var assignments = new List<(DbfField field, object value)>();
                do
                {
                    var field = table.Fields[Field(table, Next())];
                    Expect("=");
                    assignments.Add((field, Value()));
                } while (Accept(","));
                var matches = Matches(table, Where(table)).ToList();
                End();

                foreach (var (recno, record) in matches)
                {
                    assignments.ForEach(assignment => table.SetValue(record, assignment.field, assignment.value));
                    table.WriteRecord(recno, record);
                }
                return matches.Count;
            }
        }

        int Delete()
        {
            Expect("FROM");
            using (var table = Open(Next(), true))
            {
                var matches = Matches(table, Where(table)).ToList();
                End();

                foreach (var (recno, record) in matches)
                {
                    record[0] = (byte)'*';
                    table.WriteRecord(recno, record);
                }
                return matches.Count;
            }
        }

        int Insert()
        {
            Expect("INTO");
            using (var table = Open(Next(), true))
            {
                var fields = new List<DbfField>();
                var values = new List<object>();
                Expect("(");
                do fields.Add(table.Fields[Field(table, Next())]); while (Accept(","));
                Expect(")");
                Expect("VALUES");
                Expect("(");
                do values.Add(Value()); while (Accept(","));
                Expect(")");
                End();
                if (fields.Count != values.Count) throw new VfpException("SQL: INSERT has not as many values as columns.");

                var record = table.NewRecord();
                for (int i = 0; i < fields.Count; i++) table.SetValue(record, fields[i], values[i]);
                table.Append(record);
                return 1;
            }
        }

        List<(int field, string op, object value)> Where(DbfTable table)
        {
            var conditions = new List<(int field, string op, object value)>();
            if (Accept("WHERE"))
            {
                do
                {
                    int field = Field(table, Operand());
                    var op = Next().ToUpperInvariant();
                    if (!Operators.Contains(op)) throw Error(op);
                    conditions.Add((field, op, Value()));
                } while (Accept("AND"));
            }
            return conditions;
        }

        IEnumerable<(int recno, byte[] record)> Matches(DbfTable table, List<(int field, string op, object value)> conditions)
        {
            for (int recno = 1; recno <= table.Count; recno++)
            {
                if (command.Cancelled) throw new VfpException("The operation was canceled.");
                var record = table.ReadRecord(recno);
                if (!DbfTable.IsDeleted(record) && conditions.All(condition => Test(Get(table, record, recno, condition.field), condition.op, condition.value)))
                {
                    yield return (recno, record);
                }
            }
        }

        static object Get(DbfTable table, byte[] record, int recno, int field) =>
            field < 0 ? recno : table.GetValue(record, table.Fields[field]);

        static bool Test(object left, string op, object right)
        {
            if (left is DBNull || right is DBNull) return false;
            if (op == "LIKE")
            {
                var pattern = "^" + Regex.Escape(right.ToString()).Replace("%", ".*").Replace("_", ".") + "$";
                return Regex.IsMatch(left.ToString(), pattern, RegexOptions.Singleline);
            }
            int compare = left is string text
                ? string.CompareOrdinal(text, right.ToString().TrimEnd())
                : Comparer.Default.Compare(left, Coerce(right, left.GetType()));
            switch (op)
            {
                case "=": return compare == 0;
                case ">": return compare > 0;
                case ">=": return compare >= 0;
                case "<": return compare < 0;
                case "<=": return compare <= 0;
                default: return compare != 0;
            }
        }

        public static object Coerce(object value, Type type) =>
            value is DBNull ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

        /// <summary>The index of the named field, or -1 for RECNO().</summary>
        static int Field(DbfTable table, string name)
        {
            if (name == "RECNO()") return -1;
            int index = table.Fields.FindIndex(field => field.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            return index >= 0 ? index : throw new VfpException($"SQL: Column '{name}' is not found.");
        }

        DbfTable Open(string name, bool write) => new DbfTable(folder, name, write);

        string Operand()
        {
            var name = Next();
            if (name.Equals("RECNO", StringComparison.OrdinalIgnoreCase) && Accept("("))
            {
                Expect(")");
                return "RECNO()";
            }
            return name;
        }

        /// <summary>A literal: ?, 'text', a number, .T. / .F. or a date {^yyyy-mm-dd}.</summary>
        object Value()
        {
            var token = Next();
            if (token == "?") return parameters[parameterIndex++];
            if (token[0] == '\'' || token[0] == '"') return token.Substring(1, token.Length - 2);
            if (token.StartsWith("{^")) return DateTime.Parse(token.Substring(2, token.Length - 3), CultureInfo.InvariantCulture);
            if (token.Length == 3 && token[0] == '.') return char.ToUpperInvariant(token[1]) == 'T';
            if (decimal.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal number)) return number;
            throw Error(token);
        }

        void Start(string text, IList<object> values)
        {
            sql = text;
            tokens = TokenPattern.Matches(text).Cast<Match>().Select(match => match.Value).ToList();
            position = 0;
            parameters = values;
            parameterIndex = 0;
        }

        string Next() => position < tokens.Count ? tokens[position++] : throw Error("");

        bool Accept(string word)
        {
            if (position >= tokens.Count || !tokens[position].Equals(word, StringComparison.OrdinalIgnoreCase)) return false;
            position++;
            return true;
        }

        void Expect(string word)
        {
            if (!Accept(word)) throw Error(position < tokens.Count ? tokens[position] : "");
        }

        void End()
        {
            if (position < tokens.Count) throw Error(tokens[position]);
        }

        Exception Error(string token) => new VfpException(token == ""
            ? $"Command is missing required clause: {sql}"
            : $"Command contains unrecognized phrase/keyword '{token}': {sql}");
    }
}
