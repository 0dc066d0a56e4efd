// Stand-in for System.Data.OracleClient and the Oracle server: only the types and members that
// DBHelper, the example and the tests call, handing the work on to Npgsql against the local
// PostgreSQL (started by stubs/start-db.sh).
using System.Text.RegularExpressions;
using Npgsql;

namespace System.Data.OracleClient
{
    public enum OracleType
    {
        VarChar
    }

    public sealed class OracleConnection : IDisposable
    {
        internal readonly NpgsqlConnection Inner;

        /// <summary>
        /// The connect descriptor's HOST, PORT and SERVICE_NAME, User Id and Password become
        /// PostgreSQL's host, port, database, user and password.
        /// </summary>
        public OracleConnection(string connectionString)
        {
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
            builder.Host = Part(connectionString, @"\(\s*HOST\s*=\s*([^)\s]*)");
            builder.Port = int.Parse(Part(connectionString, @"\(\s*PORT\s*=\s*([^)\s]*)"));
            builder.Database = Part(connectionString, @"\(\s*SERVICE_NAME\s*=\s*([^)\s]*)");
            builder.Username = Part(connectionString, @"User Id\s*=\s*([^;]*)");
            builder.Password = Part(connectionString, @"Password\s*=\s*([^;]*)");
            Inner = new NpgsqlConnection(builder.ConnectionString);
        }

        private static string Part(string connectionString, string pattern)
        {
            return Regex.Match(connectionString, pattern, RegexOptions.IgnoreCase).Groups[1].Value.Trim();
        }

        public void Open()
        {
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }

        public OracleTransaction BeginTransaction()
        {
            return new OracleTransaction(Inner.BeginTransaction());
        }

        public OracleCommand CreateCommand()
        {
            OracleCommand cmd = new OracleCommand();
            cmd.Connection = this;
            return cmd;
        }
    }

    public sealed class OracleTransaction : IDisposable
    {
        internal readonly NpgsqlTransaction Inner;

        internal OracleTransaction(NpgsqlTransaction inner)
        {
            Inner = inner;
        }

        public void Commit()
        {
            Inner.Commit();
        }

        public void Rollback()
        {
            Inner.Rollback();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class OracleCommand
    {
        internal readonly NpgsqlCommand Inner = new NpgsqlCommand();
        private OracleConnection connection;

        public OracleCommand()
        {
            Parameters = new OracleParameterCollection(Inner.Parameters);
        }

        public OracleCommand(string commandText, OracleConnection connection) : this()
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText
        {
            get { return Inner.CommandText; }
            set { Inner.CommandText = value; }
        }

        /// <summary>
        /// A stored procedure is a PostgreSQL function, which Npgsql calls as SELECT * FROM name(...).
        /// </summary>
        public CommandType CommandType
        {
            get { return Inner.CommandType; }
            set { Inner.CommandType = value; }
        }

        public OracleConnection Connection
        {
            get { return connection; }
            set
            {
                connection = value;
                Inner.Connection = value == null ? null : value.Inner;
            }
        }

        /// <summary>
        /// This stub only lets the transaction be set, while the real OracleCommand.Transaction can
        /// also be read.
        /// </summary>
        public OracleTransaction Transaction
        {
            set { Inner.Transaction = value == null ? null : value.Inner; }
        }

        public OracleParameterCollection Parameters { get; private set; }

        /// <summary>
        /// A completed stored procedure call counts as one row, as the Oracle client counts it;
        /// Npgsql gives -1 for it.
        /// </summary>
        public int ExecuteNonQuery()
        {
            int rows = Inner.ExecuteNonQuery();
            return CommandType == CommandType.StoredProcedure ? 1 : rows;
        }

        public object ExecuteScalar()
        {
            return Inner.ExecuteScalar();
        }

        public OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OracleDataReader(Inner.ExecuteReader(behavior));
        }
    }

    public class OracleParameter : NpgsqlParameter
    {
        public OracleParameter(string name, object value) : base(name, value)
        {
        }

        /// <summary>
        /// The OracleType argument is ignored in this stub, and every parameter made this way is
        /// typed DbType.String with the given size. The real OracleParameter keeps the OracleType
        /// it is given.
        /// </summary>
        internal OracleParameter(string name, OracleType type, int size) : base(name, DbType.String, size)
        {
        }
    }

    public sealed class OracleParameterCollection
    {
        private readonly NpgsqlParameterCollection inner;

        internal OracleParameterCollection(NpgsqlParameterCollection inner)
        {
            this.inner = inner;
        }

        public OracleParameter this[string name]
        {
            get { return (OracleParameter)inner[name]; }
        }

        public OracleParameter Add(string name, OracleType type)
        {
            return Add(name, type, 0);
        }

        public OracleParameter Add(string name, OracleType type, int size)
        {
            OracleParameter parameter = new OracleParameter(name, type, size);
            inner.Add(parameter);
            return parameter;
        }

        public void AddRange(OracleParameter[] values)
        {
            inner.AddRange(values);
        }

        public void Clear()
        {
            inner.Clear();
        }
    }

    public sealed class OracleDataReader
    {
        private readonly NpgsqlDataReader inner;

        internal OracleDataReader(NpgsqlDataReader inner)
        {
            this.inner = inner;
        }

        public object this[string name]
        {
            get { return inner[name]; }
        }

        public bool Read()
        {
            return inner.Read();
        }

        public void Close()
        {
            inner.Close();
        }
    }

    public sealed class OracleDataAdapter
    {
        private readonly OracleCommand command;

        public OracleDataAdapter(OracleCommand command)
        {
            this.command = command;
        }

        /// <summary>
        /// One table a result set.
        /// </summary>
        public int Fill(DataSet dataSet)
        {
            return new NpgsqlDataAdapter(command.Inner).Fill(dataSet);
        }
    }
}
