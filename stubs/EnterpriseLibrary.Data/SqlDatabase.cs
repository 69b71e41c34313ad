// Stand-in for Enterprise Library Data (Microsoft.Practices.EnterpriseLibrary.Data, not served by any
// registry) with SQL Server, which does not run here: SqlDatabase hands on to SQLite through
// Mono.Data.Sqlite. The connection string is SQLite's ("Data Source=file.db"). The T-SQL that the
// designer gives stays as it is; this class rewrites the few forms SQLite lacks and supplies the
// T-SQL functions that SQL uses.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public abstract class Database
    {
        public abstract object ExecuteScalar(CommandType commandType, string commandText);
        public abstract IDataReader ExecuteReader(CommandType commandType, string commandText);
        public abstract IDataReader ExecuteReader(DbCommand command);
        public abstract int ExecuteNonQuery(CommandType commandType, string commandText);
        public abstract int ExecuteNonQuery(DbTransaction transaction, CommandType commandType, string commandText);
        public abstract DataSet ExecuteDataSet(DbCommand command);
        public abstract DbDataAdapter GetDataAdapter();
        public abstract DbCommand GetSqlStringCommand(string query);
        public abstract DbConnection CreateConnection();
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Data.Sql
{
    public class SqlDatabase : Database
    {
        private readonly string connectionString;

        static SqlDatabase()
        {
            SqliteFunction.RegisterFunction(typeof(IsNumericFunction));
            SqliteFunction.RegisterFunction(typeof(DatePartFunction));
            SqliteFunction.RegisterFunction(typeof(RightFunction));
            SqliteFunction.RegisterFunction(typeof(LenFunction));
            SqliteFunction.RegisterFunction(typeof(GetDateFunction));
        }

        public SqlDatabase(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>Rewrites T-SQL forms that SQLite does not read.</summary>
        public static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\[dbo\]\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"(?<![\w'])N'", "'");
            sql = Regex.Replace(sql, @"\bScope_Identity\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            // RIGHT is a join keyword to SQLite: as a function name it has to be quoted.
            sql = Regex.Replace(sql, @"(?<![\w""])Right\s*\(", "\"RIGHT\"(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bDatePart\s*\(\s*(year|month|day)\s*,", "DATEPART('$1',", RegexOptions.IgnoreCase);
            // Select Top N ... becomes Select ... Limit N, in each (sub)query that closes with ')' or the end.
            Match m;
            // Only a literal digit count is rewritten; forms such as Top (10) or Top 10 Percent
            // are left as they are, though SQL Server reads them.
            while ((m = Regex.Match(sql, @"\bSelect\s+Top\s+(\d+)\s+", RegexOptions.IgnoreCase)).Success)
            {
                int end = EndOfQuery(sql, m.Index + m.Length);
                sql = sql.Substring(0, m.Index) + "Select " + sql.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd()
                    + " Limit " + m.Groups[1].Value + sql.Substring(end);
            }
            return sql;
        }

        private static int EndOfQuery(string sql, int start)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') quoted = !quoted;
                else if (quoted) continue;
                else if (c == '(') depth++;
                else if (c == ')' && depth-- == 0) return i;
                else if (c == ';' && depth == 0) return i;
            }
            return sql.Length;
        }

        private SqliteCommand Command(SqliteConnection conn, string text)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = Translate(text);
            return cmd;
        }

        private SqliteConnection Open()
        {
            SqliteConnection conn = new SqliteConnection(connectionString);
            conn.Open();
            return conn;
        }

        /// <summary>Whole numbers come back as int when they fit, as SQL Server's int columns do.</summary>
        public override object ExecuteScalar(CommandType commandType, string commandText)
        {
            // Every overload here ignores commandType, so a stored procedure name runs as SQL
            // text, unlike Enterprise Library, which calls the procedure.
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = Command(conn, commandText))
            {
                object o = cmd.ExecuteScalar();
                if (o is long && (long)o >= int.MinValue && (long)o <= int.MaxValue)
                    return (int)(long)o;
                return o;
            }
        }

        public override IDataReader ExecuteReader(CommandType commandType, string commandText)
        {
            SqliteConnection conn = Open();
            return Command(conn, commandText).ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>Runs the text of a command that has no connection of its own.</summary>
        public override IDataReader ExecuteReader(DbCommand command)
        {
            // Only the text is used: the command's parameters and transaction are dropped, unlike
            // Enterprise Library, which runs the command as built.
            return ExecuteReader(CommandType.Text, command.CommandText);
        }

        public override int ExecuteNonQuery(CommandType commandType, string commandText)
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = Command(conn, commandText))
                return cmd.ExecuteNonQuery();
        }

        public override int ExecuteNonQuery(DbTransaction transaction, CommandType commandType, string commandText)
        {
            SqliteConnection conn = (SqliteConnection)transaction.Connection;
            using (SqliteCommand cmd = Command(conn, commandText))
            {
                cmd.Transaction = (SqliteTransaction)transaction;
                return cmd.ExecuteNonQuery();
            }
        }

        public override DataSet ExecuteDataSet(DbCommand command)
        {
            // As in ExecuteReader(DbCommand), only the command text runs and its parameters are
            // not passed on.
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = Command(conn, command.CommandText))
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(cmd))
            {
                DataSet ds = new DataSet();
                adapter.Fill(ds);
                return ds;
            }
        }

        public override DbDataAdapter GetDataAdapter()
        {
            return new SqliteDataAdapter();
        }

        public override DbCommand GetSqlStringCommand(string query)
        {
            SqliteCommand cmd = new SqliteCommand();
            cmd.CommandText = Translate(query);
            return cmd;
        }

        /// <summary>An unopened connection to the database.</summary>
        public override DbConnection CreateConnection()
        {
            return new SqliteConnection(connectionString);
        }

        [SqliteFunction(Name = "ISNUMERIC", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class IsNumericFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                decimal d;
                return args[0] != null && args[0] != DBNull.Value && decimal.TryParse(Convert.ToString(args[0], CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? 1 : 0;
            }
        }

        [SqliteFunction(Name = "DATEPART", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class DatePartFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                DateTime d;
                if (args[1] == null || args[1] == DBNull.Value) return DBNull.Value;
                d = args[1] is DateTime ? (DateTime)args[1] : DateTime.Parse(Convert.ToString(args[1], CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                string part = Convert.ToString(args[0]).ToLowerInvariant();
                // Any part other than year or month gives the day, unlike SQL Server's DATEPART,
                // which also knows hour, week, quarter and more.
                return part == "year" ? d.Year : part == "month" ? d.Month : d.Day;
            }
        }

        [SqliteFunction(Name = "RIGHT", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class RightFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] == null || args[0] == DBNull.Value) return DBNull.Value;
                string s = Convert.ToString(args[0], CultureInfo.InvariantCulture);
                int n = Convert.ToInt32(args[1]);
                // A negative count gives an empty string here, for example n = -2 on "abc" takes
                // Substring(3), where SQL Server's RIGHT raises an error.
                return n >= s.Length ? s : s.Substring(s.Length - Math.Max(0, n));
            }
        }

        [SqliteFunction(Name = "LEN", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class LenFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] == null || args[0] == DBNull.Value) return DBNull.Value;
                return Convert.ToString(args[0], CultureInfo.InvariantCulture).TrimEnd().Length;
            }
        }

        [SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class GetDateFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                // The result is text in this format, where SQL Server's GETDATE gives a datetime
                // value.
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }
    }
}
