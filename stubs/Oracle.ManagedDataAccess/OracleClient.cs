// Stand-in for Oracle's client (Oracle.ManagedDataAccess.Client), with only the members that the
// project calls. It reads Oracle's connection string and hands the SQL on to a local PostgreSQL
// through Npgsql; oracle_dictionary.sql stands in for the server's data dictionary.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType { Varchar2, Blob }

    public class OracleConnection : IDisposable
    {
        private readonly string connectionString;
        internal NpgsqlConnection Connection;

        public OracleConnection(string connectionString) => this.connectionString = connectionString;

        public ConnectionState State => Connection?.State ?? ConnectionState.Closed;

        /// <summary>Data Source is host[:port]/service; the service names the database.</summary>
        public void Open()
        {
            var oracle = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var postgres = new NpgsqlConnectionStringBuilder();
            if (oracle.TryGetValue("User ID", out var user)) postgres.Username = (string)user;
            if (oracle.TryGetValue("Password", out var password)) postgres.Password = (string)password;
            if (oracle.TryGetValue("Data Source", out var source))
            {
                var hostAndService = ((string)source).Split('/', 2);
                var hostAndPort = hostAndService[0].Split(':');
                postgres.Host = hostAndPort[0];
                if (hostAndPort.Length > 1) postgres.Port = int.Parse(hostAndPort[1]);
                if (hostAndService.Length > 1) postgres.Database = hostAndService[1];
            }
            Connection = new NpgsqlConnection(postgres.ConnectionString);
            Connection.Open();
        }

        public void Close() => Connection?.Close();

        public OracleCommand CreateCommand() => new OracleCommand(this);

        public void Dispose() => Connection?.Dispose();
    }

    public class OracleParameter
    {
        public OracleParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public OracleParameter(string parameterName, OracleDbType type)
        {
            ParameterName = parameterName;
            OracleDbType = type;
        }

        /// <summary>
        /// This stub ignores the direction argument. Oracle's client sets the parameter's Direction
        /// from it.
        /// </summary>
        public OracleParameter(string parameterName, OracleDbType type, ParameterDirection direction)
            : this(parameterName, type) { }

        public string ParameterName { get; }
        public OracleDbType? OracleDbType { get; }
        public object Value { get; set; }

        internal NpgsqlParameter ToNpgsql(object value)
        {
            var parameter = new NpgsqlParameter(ParameterName.TrimStart(':'), value ?? DBNull.Value);
            if (OracleDbType != null)
                parameter.NpgsqlDbType = OracleDbType == Client.OracleDbType.Blob ? NpgsqlDbType.Bytea : NpgsqlDbType.Varchar;
            return parameter;
        }
    }

    public class OracleParameterCollection : List<OracleParameter>
    {
        public new OracleParameter Add(OracleParameter parameter)
        {
            base.Add(parameter);
            return parameter;
        }
    }

    public class OracleCommand : IDisposable
    {
        private readonly OracleConnection connection;

        internal OracleCommand(OracleConnection connection) => this.connection = connection;

        public string CommandText { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();
        /// <summary>Placeholders always take the parameter of their name here.</summary>
        public bool BindByName { get; set; }
        /// <summary>When set, each parameter's value is an array, and the statement runs once for each element.</summary>
        public int ArrayBindCount { get; set; }

        /// <summary>Oracle's SEQ.Nextval becomes nextval('SEQ'); Npgsql itself takes the :name placeholders.</summary>
        internal NpgsqlCommand ToNpgsql(int? arrayIndex = null)
        {
            var sql = Regex.Replace(CommandText, @"\b(\w+)\.Nextval\b", "nextval('$1')", RegexOptions.IgnoreCase);
            var command = new NpgsqlCommand(sql, connection.Connection);
            // Parameters go to Npgsql by name whatever BindByName holds. Oracle's client binds by
            // position unless BindByName is true.
            foreach (var parameter in Parameters)
                command.Parameters.Add(parameter.ToNpgsql(arrayIndex == null ? parameter.Value : ((Array)parameter.Value).GetValue(arrayIndex.Value)));
            return command;
        }

        public int ExecuteNonQuery()
        {
            if (ArrayBindCount == 0)
                using (var command = ToNpgsql())
                    return command.ExecuteNonQuery();
            var count = 0;
            for (var i = 0; i < ArrayBindCount; i++)
                using (var command = ToNpgsql(i))
                    count += command.ExecuteNonQuery();
            return count;
        }

        public object ExecuteScalar()
        {
            using (var command = ToNpgsql())
                return command.ExecuteScalar();
        }

        /// <summary>
        /// Disposing does nothing in this stub. Each Npgsql command is made and disposed inside the
        /// call that uses it.
        /// </summary>
        public void Dispose() { }
    }

    public class OracleDataAdapter
    {
        private readonly OracleCommand command;

        public OracleDataAdapter(OracleCommand command) => this.command = command;

        /// <summary>Column names come back in capitals, as Oracle gives unquoted names.</summary>
        public int Fill(DataTable dataTable)
        {
            using (var npgsqlCommand = command.ToNpgsql())
            using (var reader = npgsqlCommand.ExecuteReader())
            {
                for (var i = 0; i < reader.FieldCount; i++)
                    dataTable.Columns.Add(reader.GetName(i).ToUpperInvariant(), reader.GetFieldType(i));
                var values = new object[reader.FieldCount];
                var rows = 0;
                for (; reader.Read(); rows++)
                {
                    reader.GetValues(values);
                    dataTable.Rows.Add(values);
                }
                return rows;
            }
        }
    }
}
