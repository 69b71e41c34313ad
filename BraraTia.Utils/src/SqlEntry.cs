/*
 * Wraps one SqlConnection to run T-SQL built from string pieces, returning scalars, DataTables,
 * open readers, single rows or affected-row counts. On top of that it offers schema discovery,
 * chunked image-column storage, and server administration for databases, logins, roles, backup and
 * restore. The general query methods enlist their commands in the active transaction when one
 * exists. StartTran opens the connection, and Close leaves it open until CommitTran or
 * RollbackTran ends the transaction and closes it. Failures are rethrown by default; with
 * EnableThrowException off, most methods store the message in LastExceptionMessage and return
 * null, 0 or false. Methods that run an SqlCommand directly need an already open connection, while
 * the adapter-based ones open it themselves.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Net;

namespace BraraTia.Utils
{
    /// <summary>
    /// Owns the connection it holds: Dispose disposes it even when it was passed in from outside.
    /// </summary>
    public class SqlEntry : IDisposable
    {
        /// <summary>
        /// Filled by GetSqlVersion from three server properties, each converted to text.
        /// </summary>
        public class SqlVersion
        {
            public string ProductVersion;
            public string ProductLevel;
            public string Edition;
        }

        /// <summary>
        /// Shared by every member. Dispose sets it to null, after which Connected reports false.
        /// </summary>
        protected SqlConnection cn;
        /// <summary>
        /// Non-null from StartTran until CommitTran or RollbackTran. While set, the query methods
        /// attach it to their commands and Close leaves the connection open.
        /// </summary>
        private SqlTransaction Tran;
        /// <summary>
        /// Kept in step with Tran: set when a transaction begins and cleared when it ends.
        /// </summary>
        private bool _InTransaction;
        private string _CurrentUser = "";
        private string _LastExceptionMessage = "";

        /// <summary>
        /// True by default, so failures surface as exceptions until a caller turns this off.
        /// </summary>
        private bool _EnableThrowException = true;
        /// <summary>
        /// Written only by the ExecuteNoQuery overloads, and only after the statement ran without
        /// error.
        /// </summary>
        private string _LastSqlCommand = "";

        /// <summary>
        /// Lazy caches filled on first access and never cleared, so later schema changes don't show
        /// up in them.
        /// </summary>
        private ArrayList _UserTables;
        private ArrayList _DatabaseList;

        /// <summary>
        /// Cache behind SchemaDataSet, built once by GetSchemaDataSet.
        /// </summary>
        private DataSet _SchemaDataSet;
        private object _Tag;

        /// <summary>
        /// Private, so every instance gets its connection through one of the public constructors.
        /// </summary>
        private SqlEntry() { }

        /// <summary>
        /// SSPI uses the Windows identity of the running process. The server and database names go
        /// into the string as given.
        /// </summary>
        public SqlEntry(String Server, String Database)
            : this(String.Format("Server={0};Initial Catalog={1};Integrated Security=SSPI", Server, Database))
        {
        }

        /// <summary>
        /// SQL Server authentication; for example ("srv","Sales","u","p") gives "Server=srv;Initial
        /// Catalog=Sales;User Id=u;Password=p".
        /// </summary>
        public SqlEntry(String Server, String Database, String User, String Password)
            : this(String.Format("Server={0};Initial Catalog={1};User Id={2};Password={3}", Server, Database, User, Password))
        {
        }

        public SqlEntry(String ConnectionString)
        {
            // The connection is created closed; nothing here opens it.
            cn = new SqlConnection(ConnectionString);
        }

        public SqlEntry(SqlConnection cn)
        {
            // Adopts the caller's connection, including its current state; Dispose will dispose
            // it.
            this.cn = cn;
        }

        /// <summary>
        /// Close does nothing while Tran is set, but disposing the connection still closes it, and
        /// closing a connection rolls back a pending transaction.
        /// </summary>
        public void Dispose()
        {
            if (cn != null)
            {
                Close();
                cn.Dispose();
                cn = null;
            }
        }

        public bool Connected
        {
            get
            {
                if (cn == null)
                    return false;
                // An open connection, inside a transaction say, stays open.
                if (cn.State == ConnectionState.Open)
                    return true;

                // Reached only when the connection isn't open. It probes by opening, and finally
                // closes again, so a check leaves a closed connection closed. Only SqlException is
                // caught, and its message is kept.
                try
                {
                    cn.Open();
                    return true;
                }
                catch (SqlException e)
                {
                    LastExceptionMessage = e.Message;
                    return false;
                }
                finally
                {
                    if (cn.State != ConnectionState.Closed)
                        cn.Close();
                }
            }
        }

        public string DataSource
        {
            // The server part of the connection string, available without opening.
            get { return cn.DataSource; }
        }

        public String ConnectionString
        {
            get
            {
                return this.cn.ConnectionString;
            }
            // SqlConnection accepts a new connection string only while it is closed.
            set { cn.ConnectionString = value; }
        }


        public string Database
        {
            // ChangeDatabase needs an open connection and switches the session's database. The
            // UserTables and DatabaseList caches keep what they read before the switch.
            set { cn.ChangeDatabase(value); }
            get { return cn.Database; }
        }

        public string ServerVersion
        {
            get { return cn.ServerVersion; }
        }

        /// <summary>
        /// Builds "Select Top 1 field From table", adding " Where " plus the filter text verbatim
        /// unless the filter is "". For example ("Users","Name","Id=3") gives "Select Top 1 Name
        /// From Users Where Id=3".
        /// </summary>
        public Object GetValue(String tableName, String fieldName, String filter)
        {
            String sql = "Select Top 1 {0} From {1}";
            sql = String.Format(sql, fieldName, tableName);
            if (filter != "")
                sql += " Where " + filter;

            return GetValue(sql);
        }

        public string GetValue(String tableName, String fieldName, String filter, string defaultValue)
        {
            String sql = "Select Top 1 {0} From {1}";
            sql = String.Format(sql, fieldName, tableName);
            if (filter != "")
                sql += " Where " + filter;

            // No matching row yields "" (the default used by GetValue(string)), and a NULL column
            // yields DBNull, whose ToString is also "". Both therefore return defaultValue.
            string v = GetValue(sql).ToString();
            if (v == "")
                return defaultValue;
            else
                return v;
        }

        public Object GetValue(String sqlQuery)
        {
            // Passes "" as the default, so a query returning no rows gives "" and a null result
            // can only come from a swallowed failure.
            return GetValue(sqlQuery, "");
        }


        public Object GetValue(String sqlQuery, Object DefaultValue)
        {
            SqlCommand cmd = null;

            try
            {
                cmd = cn.CreateCommand();
                cmd.CommandText = sqlQuery;
                if (Tran != null) cmd.Transaction = Tran;
                // ExecuteScalar returns the first column of the first row, or null when there are
                // no rows. A SQL NULL comes back as DBNull.Value and is returned as is. This call
                // needs the connection to be open already.
                Object objValue = cmd.ExecuteScalar();
                if (objValue != null)
                    return objValue;
                else
                    return DefaultValue;
            }
            catch (Exception ex)
            {
                // With throwing off, the message is stored and null returned. Callers passing a
                // null DefaultValue cannot tell that apart from an empty result.
                if (EnableThrowException)
                    throw ex;
                else
                    LastExceptionMessage = ex.Message;
                return null;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
        }

        public Double Calc(String tableName, String Function, String CalcField)
        {
            return Calc(tableName, Function, CalcField, "");
        }

        public Double Calc(String tableName, String Function, String CalcField, String filter)
        {
            String sql = "Select {0}({1}) From {2}";
            // For example ("Orders","Sum","Qty","Qty>0") gives "Select Sum(Qty) From Orders Where
            // Qty>0". The function name is placed in the SQL unchanged.
            sql = String.Format(sql, Function, CalcField, tableName);
            if (filter != "")
                sql += " Where " + filter;

            return Calc(sql);
        }

        public double Calc(String sqlQuery)
        {
            Object objValue = GetValue(sqlQuery);
            if (objValue is DBNull || objValue.ToString() == "")
                return 0.0;
            else
                return Convert.ToDouble(objValue);
        }

        public Object GetMaxValue(String tableName, String Field)
        {
            // Sorts descending and keeps the first row. SQL Server sorts NULLs lowest, so they
            // only come back when every value is NULL. An empty table gives "".
            String sql = "Select Top 1 {0} From {1} Order By {0} Desc";
            sql = String.Format(sql, Field, tableName);
            return GetValue(sql);
        }

        public DataTable GetDataTable(String tableName, String sqlQuery)
        {
            SqlDataAdapter da = null;
            DataTable dt = null;

            try
            {
                // The adapter opens a closed connection for Fill and closes it again, so this
                // works without Open.
                da = new SqlDataAdapter(sqlQuery, cn);
                if (Tran != null)
                    da.SelectCommand.Transaction = Tran;

                // tableName only labels the returned DataTable; the rows come from sqlQuery.
                dt = new DataTable(tableName);
                da.Fill(dt);
                return dt;
            }
            catch (Exception ex)
            {
                if (EnableThrowException)
                    throw ex;
                else
                    _LastExceptionMessage = ex.Message;
                return null;
            }
            finally
            {
                if (da != null)
                {
                    da.Dispose();
                    da = null;
                }
            }
        }

        public string SqlStr(String str)
        {
            if (str == "")
                return "''";

            // Doubles embedded quotes and wraps the result: O'Neil becomes 'O''Neil'.
            str = str.Replace("'", "''");
            return "'" + str + "'";
        }

        public Int32 ExecuteNoQuery(String sqlQuery)
        {
            SqlCommand cmd = null;

            try
            {
                cmd = cn.CreateCommand();
                cmd.CommandText = sqlQuery;
                if (Tran != null)
                    cmd.Transaction = Tran;
                // Returns the number of rows affected, or -1 for statements that affect none, such
                // as DDL and most EXEC calls. The administration methods below read -1 as success.
                // A swallowed failure returns 0.
                int result = cmd.ExecuteNonQuery();
                _LastSqlCommand = sqlQuery;
                return result;
            }
            catch (Exception ex)
            {
                if (EnableThrowException)
                    throw ex;
                else
                    LastExceptionMessage = ex.Message;
                return 0;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
        }

        public Int32 GetLastId(String tableName)
        {
            // IDENT_CURRENT gives the last identity value generated for the table in any session
            // or scope. Its numeric result arrives as decimal, which decimal.ToInt32 truncates and
            // range-checks.
            String sql = String.Format("Select Ident_Current('{0}')", tableName);
            Object objValue = GetValue(sql);
            Int32 intValue;
            if (objValue is Decimal)
                intValue = decimal.ToInt32((decimal)objValue);
            else
                intValue = (Int32)objValue;
            return intValue;
        }

        public bool InTransaction
        {
            get { return _InTransaction; }
        }

        public void StartTran()
        {
            // A second call while a transaction is active does nothing. There is no nesting count,
            // so one CommitTran or RollbackTran ends the whole transaction.
            if (Tran == null)
            {
                Open();
                Tran = cn.BeginTransaction(IsolationLevel.ReadCommitted);
                _InTransaction = true;
            }
        }

        public void StartTran(String savePointName)
        {
            // An empty name starts a full transaction; any other name sets a savepoint in the
            // active one and does nothing when there is none.
            if (savePointName == "")
            {
                StartTran();
                return;
            }

            if (Tran != null)
                Tran.Save(savePointName);
        }

        public void RollbackTran()
        {
            if (Tran != null)
            {
                if (cn.State == ConnectionState.Open)
                {
                    // Tran.Connection becomes null once the server-side transaction has ended, so
                    // Rollback is only sent for a live one. The connection is closed afterwards
                    // because Close refused to close it while Tran was set.
                    if (Tran.Connection != null)
                        Tran.Rollback();
                    cn.Close();
                }
                // Tran is cleared even when the connection was already closed, so the object can
                // start a fresh transaction.
                Tran.Dispose();
                Tran = null;
                _InTransaction = false;
            }
        }

        public void RollbackTran(String savePointName)
        {
            if (Tran != null)
            {
                if (savePointName == "")
                {
                    RollbackTran();
                    return;
                }

                // Undoes work back to the named savepoint; the transaction stays active and the
                // connection stays open.
                Tran.Rollback(savePointName);
            }
        }

        public void CommitTran()
        {
            if (Tran != null)
            {
                if (cn.State == ConnectionState.Open)
                {
                    // Same order as RollbackTran: commit, close the held connection, then clear
                    // Tran and the flag.
                    if (Tran.Connection != null)
                        Tran.Commit();
                    cn.Close();
                }
                Tran.Dispose();
                Tran = null;
                _InTransaction = false;
            }
        }

        public DataTable GetSchemaTable(String tableName)
        {
            DataTable dt = new DataTable();
            String sql;
            SqlDataAdapter da = null;


            // Only the schema is read, so the query returns no rows. FillSchema with
            // SchemaType.Source fills column names, types and PrimaryKey.
            sql = "Select * From " + tableName;

            try
            {
                da = new SqlDataAdapter(sql, cn);
                da.FillSchema(dt, SchemaType.Source);

                return dt;
            }
            catch (Exception ex)
            {
                if (EnableThrowException)
                    throw ex;
                else
                    _LastExceptionMessage = ex.Message;
                return null;
            }
            finally
            {
                if (da != null)
                {
                    da.Dispose();
                    da = null;
                }
            }
        }

        public ArrayList UserTables
        {
            get
            {
                if (_UserTables == null)
                {
                    // xtype 'U' selects user tables, and the table named dtproperties is left out.
                    String sqlQuery = "Select Name From sysobjects Where xtype='U' And Name<>'dtproperties'";
                    _UserTables = new ArrayList();
                    // GetDataReader doesn't open the connection, so the first access needs it
                    // open. The reader is closed before returning so the connection is free again.
                    SqlDataReader sdr = GetDataReader(sqlQuery);
                    while (sdr.Read())
                    {
                        _UserTables.Add(sdr[0].ToString());
                    }
                    sdr.Close();
                    return _UserTables;
                }
                else
                    return _UserTables;
            }
        }

        public ArrayList DatabaseList
        {
            get
            {
                if (_DatabaseList == null)
                {
                    string sqlQuery;
                    // In master a plain query suffices. Otherwise the batch switches to master and
                    // back, so the session ends in its own database. The USE statements return no
                    // result set, so the reader sees only the Select rows. ToLower lets "Master"
                    // match.
                    if (this.Database.ToLower() == "master")
                        sqlQuery = "Select Name From sysdatabases";
                    else
                        sqlQuery = "USE master;Select Name From sysdatabases;USE " + this.Database;
                    _DatabaseList = new ArrayList();
                    SqlDataReader sdr = GetDataReader(sqlQuery);
                    while (sdr.Read())
                    {
                        string dbName = sdr[0].ToString();
                        // System databases are dropped, so the list holds only user databases.
                        if (!this.IsSystemDatabase(dbName))
                            _DatabaseList.Add(dbName);
                    }
                    sdr.Close();
                }
                return _DatabaseList;
            }
        }

        private bool IsSystemDatabase(string dbName)
        {
            // An exact, case-sensitive match on these four names; "Master" would not count.
            return dbName == "master" || dbName == "tempdb" || dbName == "model" || dbName == "msdb";
        }

        public DataSet SchemaDataSet
        {
            get
            {
                // Built on first access and reused afterwards, even if GetSchemaDataSet is later
                // called directly.
                if (_SchemaDataSet == null)
                    _SchemaDataSet = GetSchemaDataSet();
                return _SchemaDataSet;
            }
        }

        public DataSet GetSchemaDataSet()
        {
            string sqlQuery;
            string tableName;
            DataSet dsSchema = null;
            SqlDataAdapter da = null;
            SqlDataReader sdr = null;
            System.Collections.Hashtable htUserTables = null;

            try
            {
                // The listing runs first and its reader is closed before any adapter work, because
                // the connection cannot run another command while a reader is open.
                sqlQuery = "SELECT id, name FROM sysobjects WHERE xtype = 'U' and name <> 'dtproperties'";
                htUserTables = new System.Collections.Hashtable();
                sdr = GetDataReader(sqlQuery, CommandBehavior.Default);
                while (sdr.Read())
                {
                    // Keyed by object id, with the table name as value. Hashtable enumeration
                    // order is unspecified, so the DataSet's table order need not follow the
                    // query.
                    htUserTables.Add(sdr[0], sdr[1]);
                }
                sdr.Close();

                // The adapter is created with the listing query only to get a SelectCommand bound
                // to cn; its text is replaced for each table.
                da = new SqlDataAdapter(sqlQuery, cn);
                dsSchema = new DataSet();
                foreach (System.Collections.DictionaryEntry de in htUserTables)
                {
                    tableName = de.Value.ToString();
                    da.SelectCommand.CommandText = "Select * From " + tableName;
                    if (Tran != null)
                        da.SelectCommand.Transaction = Tran;
                    // Creates a DataTable named after the table, holding its columns and keys but
                    // no rows, and adds it to dsSchema.
                    da.FillSchema(dsSchema, SchemaType.Source, tableName);
                }
                return dsSchema;
            }
            catch (Exception ex)
            {
                // With throwing off, this returns null without storing a message.
                if (this.EnableThrowException)
                    throw ex;
                else
                    return null;
            }
            finally
            {
                if (da != null)
                {
                    da.Dispose();
                    da = null;
                }
                if (htUserTables != null)
                {
                    htUserTables.Clear();
                    htUserTables = null;
                }
            }
        }

        public NameValueCollection GetSingleRow(String tableName, String filter)
        {
            // Reads "Select * From table [Where filter]" and keeps only the first row.
            SqlDataReader sdr = GetDataReader(tableName, filter);
            NameValueCollection nvc = null;
            if (sdr.Read())
            {
                nvc = new NameValueCollection();
                for (int i = 0; i < sdr.FieldCount; i++)
                {
                    // Values are stored as text, with NULL becoming "". If two columns share a
                    // name, NameValueCollection keeps both under one key and returns them
                    // comma-joined.
                    nvc.Add(sdr.GetName(i), sdr[i].ToString());
                }
            }
            sdr.Close();
            // Null means no row matched; with throwing off, a failed query makes sdr null before
            // this point.
            return nvc;
        }

        public NameValueCollection GetSingleRow(String sqlQuery)
        {
            SqlDataReader sdr = GetDataReader(sqlQuery);
            NameValueCollection nvc = null;
            if (sdr.Read())
            {
                nvc = new NameValueCollection();
                for (int i = 0; i < sdr.FieldCount; i++)
                {
                    nvc.Add(sdr.GetName(i), sdr[i].ToString());
                }
            }
            sdr.Close();
            return nvc;
        }


        public SqlDataReader GetDataReader(String sqlQuery)
        {
            return GetDataReader(sqlQuery, CommandBehavior.Default);
        }

        public SqlDataReader GetDataReader(String tableName, String filter)
        {
            return GetDataReader(tableName, filter, CommandBehavior.Default);
        }

        public SqlDataReader GetDataReader(String tableName, String filter, CommandBehavior cmdBehavior)
        {
            // For example ("Orders","Id=5") gives "Select * From Orders Where Id=5".
            String sql = "Select * From " + tableName;
            if (filter != "")
                sql += " Where " + filter;
            return GetDataReader(sql, cmdBehavior);
        }

        public SqlDataReader GetDataReader(String sqlQuery, CommandBehavior cmdBehavior)
        {
            SqlCommand cmd = null;

            try
            {
                cmd = cn.CreateCommand();
                cmd.CommandText = sqlQuery;
                if (Tran != null)
                    cmd.Transaction = Tran;
                // The reader is returned open, and the caller must close it before this connection
                // runs another command. Disposing cmd in finally does not close it. With
                // CommandBehavior.CloseConnection, closing the reader closes the connection too.
                SqlDataReader sdr = cmd.ExecuteReader(cmdBehavior);
                return sdr;
            }
            catch (Exception ex)
            {
                if (EnableThrowException)
                    throw ex;
                else
                    LastExceptionMessage = ex.Message;
                return null;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
        }

        public int SaveBlob(string FileName, String tableName, String IdField, string BlobField, string[] fieldName, SqlDbType[] FieldType, Object[] Values, int BufferLen)
        {
            // Return codes: -1 for an empty name or file argument, -2 when the file is absent, -3
            // when the three arrays differ in length. Otherwise it returns the new row's identity.
            if (tableName == "" || FileName == "" || IdField == "" || BlobField == "")
                return -1;

            if (!File.Exists(FileName))
                return -2;

            if (fieldName.Length != FieldType.Length ||
                fieldName.Length != Values.Length ||
                FieldType.Length != Values.Length)
                return -3;

            // Chunks smaller than 1024 bytes are raised to 1024.
            if (BufferLen < 1024) BufferLen = 1024;

            String sql;
            int i;
            int BlobId;

            String strField = BlobField;
            String strValue = "0x0";
            // For BlobField "Data" and fields Name and Size this builds "(Data,Name,Size)" and
            // "(0x0,@Name,@Size)", so the extra values travel as typed parameters named after
            // their fields.
            for (i = 0; i < fieldName.Length; i++)
            {
                strField += "," + fieldName[i];
                strValue += ",@" + fieldName[i];
            }

            sql = "Insert Into {0} ({1}) Values ({2});";
            sql = String.Format(sql, tableName, strField, strValue);
            // SCOPE_IDENTITY returns the identity created by this insert. TEXTPTR then takes the
            // 16-byte text pointer of the new row's image value, located through IdField.
            sql += "Select @BlobId=SCOPE_IDENTITY();";
            sql += String.Format("Select @BlobPointer=TEXTPTR({0}) From {1} Where {2}=@BlobId", BlobField, tableName, IdField);

            SqlCommand cmd = new SqlCommand(sql, cn);

            SqlParameter BlobId_Param = cmd.Parameters.Add("@BlobId", SqlDbType.Int);
            BlobId_Param.Direction = ParameterDirection.Output;

            SqlParameter Blob_Param = cmd.Parameters.Add("@BlobPointer", SqlDbType.Binary, 16);
            Blob_Param.Direction = ParameterDirection.Output;

            for (i = 0; i < fieldName.Length; i++)
            {
                SqlParameter param = cmd.Parameters.Add("@" + fieldName[i], FieldType[i]);
                param.Direction = ParameterDirection.Input;
                param.Value = Values[i];
            }

            // This runs on cn without the active transaction and needs the connection open. The
            // output parameters hold their values only after execution.
            cmd.ExecuteNonQuery();

            BlobId = (Int32)BlobId_Param.Value;

            this.StoreBlob(FileName, tableName, BlobField, (byte[])Blob_Param.Value, BufferLen);

            return BlobId;

        }

        void StoreBlob(string FileName, String tableName, String BlobField, byte[] pointer, int BufferLen)
        {
            // Streams the file into the image value through repeated UPDATETEXT calls at
            // increasing offsets, using the pointer that SaveBlob fetched.
            SqlCommand cmd;

            //Update BLOB Data TEXTPTR
            String sql = String.Format("UPDATETEXT {0}.{1} @Pointer @Offset @Delete @Bytes", tableName, BlobField);
            cmd = new SqlCommand(sql, cn);
            SqlParameter param_Pointer = cmd.Parameters.Add("@Pointer", SqlDbType.Binary, 16);
            param_Pointer.Value = pointer;
            SqlParameter param_Offset = cmd.Parameters.Add("@Offset", SqlDbType.Int);
            param_Offset.Value = 0;
            // The first chunk replaces the one-byte placeholder that SaveBlob inserted.
            SqlParameter param_Delete = cmd.Parameters.Add("@Delete", SqlDbType.Int);
            param_Delete.Value = 1;
            SqlParameter param_Bytes = cmd.Parameters.Add("@Bytes", SqlDbType.Image, BufferLen);

            FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            byte[] chunk;
            int offset = 0;
            int size = 0;
            //读一个Buffer长度的数据并写入SqlParameter，然后执行命令，直到文件结束。
            chunk = br.ReadBytes(BufferLen);
            // With BufferLen 1024 and a 2500-byte file, the chunks are 1024 bytes at offset 0
            // (removing the one placeholder byte), 1024 at 1024, and 452 at 2048. The next read
            // returns zero bytes and ends the loop.
            while (chunk.Length > 0)
            {
                size += chunk.Length;
                param_Bytes.Value = chunk;
                cmd.ExecuteNonQuery();
                // Only the first call removes a byte; later chunks are inserted at their offset
                // without deleting anything.
                param_Delete.Value = 0;
                // ReadBytes returns a full BufferLen except at end of file, so adding BufferLen
                // keeps offset equal to the bytes written so far.
                offset += BufferLen;
                param_Offset.Value = offset;
                chunk = br.ReadBytes(BufferLen);
            }
            br.Close();
            fs.Close();
        }

        public bool LoadBlob(string tableName, string BlobField, string IdField, int IdValue, string SaveTo)
        {
            // The id is formatted into the Where clause as a number. Only the first column of the
            // first row is written.
            string sql = "Select {0} From {1} Where {2}={3}";
            sql = String.Format(sql, BlobField, tableName, IdField, IdValue);
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (dr.Read())
                {
                    // FileMode.Create replaces any existing file at SaveTo.
                    FileStream fs = new FileStream(SaveTo, FileMode.Create);
                    BinaryWriter bw = new BinaryWriter(fs);
                    byte[] blob = dr[0] as byte[];
                    bw.Write(blob, 0, blob.Length);
                    bw.Close();
                    fs.Close();
                    return true;
                }
                else
                    return false;
            }
        }

        public string GetKeyField(String tableName)
        {
            // For a composite key only the first key column is returned. "" covers both a table
            // without a key and a schema read that failed with throwing off.
            DataTable dt = this.GetSchemaTable(tableName);
            if (dt != null && dt.PrimaryKey.Length > 0)
                return dt.PrimaryKey[0].ColumnName;
            return "";
        }

        /// <summary>
        /// 创建数据库
        /// </summary>
        /// <param name="DatabaseName">数据库名</param>
        /// <param name="DataFileName">数据文件名</param>
        /// <param name="LogFileName">日志文件名</param>
        /// <param name="StorePath">存储路径</param>
        /// <param name="InitSize">初始大小(MB)</param>
        /// <param name="MaxSize">最大容量(MB)</param>
        public bool CreateDatabase(string DatabaseName, String DataFileName, String LogFileName, String StorePath, long InitSize, long MaxSize)
        {
            // Rejects names outside 1 to 123 characters, the four system names, a missing folder,
            // non-positive sizes and a maximum below the initial size.
            if (DatabaseName == null || DatabaseName.Length < 1 || DatabaseName.Length > 123 ||
                this.IsSystemDatabase(DatabaseName))
                return false;
            if (!Directory.Exists(StorePath))
                return false;
            if (InitSize <= 0 || MaxSize <= 0 || MaxSize < InitSize)
                return false;

            string sql;
            //确定增量建议值
            int increase = 5;
            // The growth step becomes the largest of 5, 4, 3 and 2 that divides MaxSize minus
            // InitSize, or 1 when none does. For example, 10 to 100 MB gives a difference of 90
            // and a step of 5; 10 to 22 gives 12 and a step of 4; 10 to 17 gives 7 and a step of
            // 1.
            int diff = (int)(MaxSize - InitSize);
            while (increase > 1)
            {
                if (diff % increase == 0)
                    break;
                else
                    increase--;
            }

            // Dropping a trailing backslash keeps the later "{3}\\{0}.mdf" join to a single
            // separator.
            if (StorePath.EndsWith("\\"))
                StorePath = StorePath.Substring(0, StorePath.Length - 1);

            // The physical files are named after DatabaseName in StorePath, while DataFileName and
            // LogFileName become the logical NAMEs. Data and log share size, maximum and step, and
            // the batch ends with USE back to the current database.
            sql = "USE master;" +
                  "CREATE DATABASE {0} " +
                  "ON(" +
                  "NAME = {1}," +
                  "FILENAME = '{3}\\{0}.mdf'," +
                  "SIZE = {4}MB," +
                  "MAXSIZE = {5}MB," +
                  "FILEGROWTH = {6}MB)" +
                  "LOG ON( " +
                  "NAME = '{2}'," +
                  "FILENAME = '{3}\\{0}.ldf'," +
                  "SIZE = {4}MB," +
                  "MAXSIZE = {5}MB," +
                  "FILEGROWTH = {6}MB);" +
                  "USE " + this.Database;
            sql = String.Format(sql, DatabaseName, DataFileName, LogFileName, StorePath, InitSize, MaxSize, increase);
            return (this.ExecuteNoQuery(sql) == -1);
        }

        public bool DeleteDatabase(String dbName)
        {
            if (IsSystemDatabase(dbName)) return false;

            // The name is bracket-quoted, so it cannot extend the statement.
            String sql = "DROP DATABASE " + QuoteIdentifier(dbName);
            return (this.ExecuteNoQuery(sql) == -1);
        }

        private static string QuoteIdentifier(string name)
        {
            // Doubles closing brackets and wraps the name: a]b becomes [a]]b], and null becomes
            // [].
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        private static SqlParameter TextParam(string name, string value)
        {
            SqlParameter param = new SqlParameter(name, SqlDbType.NVarChar, 256);
            // Values longer than 256 characters exceed the declared NVarChar size; null is sent as
            // SQL NULL.
            param.Value = (value == null) ? (object)DBNull.Value : value;
            return param;
        }

        private Int32 ExecuteNoQuery(String sqlQuery, params SqlParameter[] parameters)
        {
            SqlCommand cmd = null;

            try
            {
                cmd = cn.CreateCommand();
                cmd.CommandText = sqlQuery;
                // TextParam creates fresh parameters for each call. That matters because a
                // SqlParameter can belong to only one command's collection at a time.
                cmd.Parameters.AddRange(parameters);
                if (Tran != null)
                    cmd.Transaction = Tran;
                int result = cmd.ExecuteNonQuery();
                _LastSqlCommand = sqlQuery;
                return result;
            }
            catch (Exception ex)
            {
                if (EnableThrowException)
                    throw ex;
                else
                    LastExceptionMessage = ex.Message;
                return 0;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
        }

        /// <summary>
        /// 设置数据文件最大容量
        /// </summary>
        /// <param name="databaseName">数据库名</param>
        /// <param name="databaseDataName">数据文件名</param>
        /// <param name="mb">设置值</param>
        /// <returns></returns>
        public Boolean ModifyDatabase(string databaseName, string databaseDataName, int mb)
        {
            string sql;

            // Sets the maximum size, in MB, of the logical file databaseDataName inside
            // databaseName.
            sql = "Alter Database {0} Modify File (Name={1},MaxSize={2}MB)";
            sql = String.Format(sql, databaseName, databaseDataName, mb);
            return (this.ExecuteNoQuery(sql) == -1);
        }

        /// <summary>
        /// 从指定文件附加数据库
        /// </summary>
        /// <param name="DatabaseName">数据库名</param>
        /// <param name="dataFile">数据文件名</param>
        /// <param name="logFile">日志文件名</param>
        /// <returns></returns>
        public Boolean AttachDatabase(string DatabaseName, String dataFile, String logFile)
        {
            // File.Exists looks at the file system of the machine running this code, while the
            // server opens the paths itself.
            if (!File.Exists(dataFile))
                return false;

            String sql;
            if (String.IsNullOrEmpty(logFile))
            {
                // Without a log file, only the data file is attached. Otherwise sp_attach_db
                // receives both files.
                sql = "CREATE DATABASE {0} ON PRIMARY (FILENAME = '{1}') FOR ATTACH";
                sql = String.Format(sql, DatabaseName, dataFile);
            }
            else
            {
                sql = "sp_attach_db '{0}','{1}','{2}' ";
                sql = String.Format(sql, DatabaseName, dataFile, logFile);
            }

            return (this.ExecuteNoQuery(sql) == -1);
        }

        public Boolean DetachDatabase(string DatabaseName)
        {
            // Single-user mode with ROLLBACK IMMEDIATE ends other sessions' open work, so the
            // detach that follows is not blocked.
            String sql = "alter database {0} set single_user with rollback immediate;";
            sql += "exec sp_detach_db '{0}'";
            sql = String.Format(sql, DatabaseName);
            return (this.ExecuteNoQuery(sql) == -1);
        }

        /// <summary>
        /// 添加一个用户
        /// </summary>
        /// <param name="MemberName">新用户名</param>
        /// <param name="Password">登录密码</param>
        /// <returns></returns>
        public Boolean AddUser(string MemberName, string Password)
        {
            // Logins added through this overload default to master.
            return AddUser("master", MemberName, Password);
        }

        /// <summary>
        /// 添加一个用户
        /// </summary>
        /// <param name="DefaultDatabase">默认数据库</param>
        /// <param name="MemberName">新用户名</param>
        /// <param name="Password">登录密码</param>
        /// <returns></returns>
        public Boolean AddUser(String DefaultDatabase, string MemberName, string Password)
        {
            // sp_addlogin takes login name, password and default database by position, all sent as
            // NVarChar parameters.
            String sql = "EXEC sp_addlogin @loginame, @passwd, @defdb";
            return (this.ExecuteNoQuery(sql,
                TextParam("@loginame", MemberName),
                TextParam("@passwd", Password),
                TextParam("@defdb", DefaultDatabase)) == -1);
        }

        public Boolean AddUserEx(String dbName, String RoleName, String MemberName, String Password)
        {
            // Runs login, database user, then role membership, and stops at the first step
            // returning false. Steps already done are not undone. With throwing on, a failing step
            // throws instead.
            if (AddUser(dbName, MemberName, Password) == false)
                return false;
            if (GrantDatabaseAccess(dbName, MemberName) == false)
                return false;
            if (AddRoleMember(dbName, RoleName, MemberName) == false)
                return false;
            return true;
        }

        public Boolean AddRoleMember(String dbName, String RoleName, string MemberName)
        {
            // Switches to dbName to add the role member and then back to the connection's
            // database, both names bracket-quoted.
            String sql = "USE {0};EXEC sp_addrolemember @rolename, @membername;USE {1}";
            sql = String.Format(sql, QuoteIdentifier(dbName), QuoteIdentifier(this.Database));
            return (this.ExecuteNoQuery(sql,
                TextParam("@rolename", RoleName),
                TextParam("@membername", MemberName)) == -1);
        }

        public Boolean AddServerRoleMember(String RoleName, String MemberName)
        {
            // sp_addsrvrolemember takes the login first and the server role second, the reverse of
            // this method's arguments.
            String sql = "EXEC sp_addsrvrolemember @loginame, @rolename";
            return (this.ExecuteNoQuery(sql,
                TextParam("@loginame", MemberName),
                TextParam("@rolename", RoleName)) == -1);
        }

        public Boolean Login(String UserName)
        {
            // Passes the name to sp_grantlogin as its only argument.
            String sql = "EXEC sp_grantlogin @loginame";
            return (this.ExecuteNoQuery(sql, TextParam("@loginame", UserName)) == -1);
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">新密码</param>
        /// <returns></returns>
        public Boolean ChangeUserPassword(string UserName, string Password)
        {
            // NULL is passed as the old password, so only the new password and the login are
            // supplied.
            String sql = "EXEC sp_password NULL, @new, @loginame";
            return (this.ExecuteNoQuery(sql,
                TextParam("@new", Password),
                TextParam("@loginame", UserName)) == -1);
        }

        public Boolean RemoveUser(String MemberName)
        {
            return (this.ExecuteNoQuery("EXEC sp_droplogin @loginame", TextParam("@loginame", MemberName)) == -1);
        }

        public Boolean RemoveUserEx(String dbName, String RoleName, String MemberName)
        {
            // The reverse of AddUserEx: role membership, database user, then login. It stops at
            // the first false with earlier removals kept.
            if (RemoveRoleMember(dbName, RoleName, MemberName) == false)
                return false;
            if (RevokeDatabaseAccess(dbName, MemberName) == false)
                return false;
            if (RemoveUser(MemberName) == false)
                return false;
            return true;
        }

        public Boolean RemoveRoleMember(String dbName, String RoleName, string MemberName)
        {
            String sql = "USE {0};EXEC sp_droprolemember @rolename, @membername;USE {1}";
            sql = String.Format(sql, QuoteIdentifier(dbName), QuoteIdentifier(this.Database));
            return (this.ExecuteNoQuery(sql,
                TextParam("@rolename", RoleName),
                TextParam("@membername", MemberName)) == -1);
        }


        public Boolean GrantDatabaseAccess(String dbName, String MemberName)
        {
            // The same value fills both arguments, so the database user gets the same name as the
            // login.
            String sql = "USE {0};EXEC sp_grantdbaccess @loginame, @loginame;USE {1}";
            sql = String.Format(sql, QuoteIdentifier(dbName), QuoteIdentifier(this.Database));
            return (this.ExecuteNoQuery(sql, TextParam("@loginame", MemberName)) == -1);
        }

        public bool RevokeDatabaseAccess(String dbName, String MemberName)
        {
            // Removes the named user from dbName, then returns to the current database.
            String sql = "USE {0};EXEC sp_revokedbaccess @name_in_db;USE {1}";
            sql = String.Format(sql, QuoteIdentifier(dbName), QuoteIdentifier(this.Database));
            return (this.ExecuteNoQuery(sql, TextParam("@name_in_db", MemberName)) == -1);
        }

        /// <summary>
        /// 将数据库设置为仅限于单用户转态
        /// </summary>
        /// <param name="DbName"></param>
        public void SetSingleUserMode(String DbName)
        {
            // ROLLBACK IMMEDIATE ends other connections' open transactions instead of waiting for
            // them.
            String sql = "ALTER DATABASE {0} SET  SINGLE_USER WITH ROLLBACK IMMEDIATE";
            sql = String.Format(sql, DbName);
            this.ExecuteNoQuery(sql);
        }

        /// <summary>
        /// 将数据库设置为多用户转态
        /// </summary>
        /// <param name="DbName"></param>
        public void SetMultiUserMode(String DbName)
        {
            // Reopens the database to all users; the result of ExecuteNoQuery is not returned.
            String sql = "ALTER DATABASE {0} SET  MULTI_USER WITH ROLLBACK IMMEDIATE";
            sql = String.Format(sql, DbName);
            this.ExecuteNoQuery(sql);
        }

        /// <summary>
        /// 备份数据库
        /// </summary>
        /// <param name="dbName">数据库名</param>
        /// <param name="LogicDevice">逻辑设备名</param>
        /// <param name="backupFile">备份文件名</param>
        /// <returns></returns>
        public Boolean BackupDatabase(String dbName, String LogicDevice, String backupFile)
        {
            // Registers a disk dump device named LogicDevice at backupFile, locks the database to
            // one user, backs it up to the device, then reopens it to all users.
            String sql = "EXEC sp_addumpdevice 'disk', '{0}', '{1}'; " +
                         "ALTER DATABASE {2} SET  SINGLE_USER WITH ROLLBACK IMMEDIATE;" +
                         "BACKUP DATABASE {2} TO {0};" +
                         "ALTER DATABASE {2} SET  MULTI_USER WITH ROLLBACK IMMEDIATE";
            sql = String.Format(sql, LogicDevice, backupFile, dbName);

            // The folder is checked and created on the machine running this code. A failure to
            // create it returns false with the message stored, without running the backup.
            if (!Directory.Exists(Path.GetDirectoryName(backupFile)))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(backupFile));
                }
                catch (Exception e)
                {
                    _LastExceptionMessage = e.Message;
                    return false;
                }
            }

            return (this.ExecuteNoQuery(sql) == -1);
        }

        /// <summary>
        /// 恢复数据库
        /// </summary>
        /// <param name="dbName">数据库名</param>
        /// <param name="LogicDevice">逻辑设备名</param>
        /// <returns></returns>
        public Boolean RestoreDatabase(String dbName, String LogicDevice)
        {
            // Restores over the existing database from the device name passed in LogicDevice, then
            // switches it back to multi-user.
            String sql = "ALTER DATABASE {0} SET  SINGLE_USER; " +
                         "RESTORE DATABASE {0} FROM {1} WITH REPLACE;" +
                         "ALTER DATABASE {0} SET  MULTI_USER WITH ROLLBACK IMMEDIATE";
            sql = String.Format(sql, dbName, LogicDevice);
            return (this.ExecuteNoQuery(sql) == -1);
        }

        public Int64 GetDatabaseUsedSize(String dbName)
        {
            // Sums the size column of sysfiles, counted in 8 KB pages, for every file of dbName,
            // then returns to the current database.
            String sql = "USE {0};Select Sum(Size) From SysFiles;USE {1}";
            sql = String.Format(sql, dbName, this.Database);
            Object size = this.GetValue(sql);
            if (size == null)
                return 0;
            // For example, 1280 pages give 1280 × 8 = 10240, so the result is in KB.
            int pages = (int)size;
            pages = pages * 8;//每页8KB
            return pages;
        }

        /// <summary>
        /// 收缩日志文件
        /// </summary>
        /// <param name="dbName">数据库名</param>
        /// <param name="LogFile">日志文件名</param>
        /// <returns></returns>
        public Boolean TruncateLog(String dbName, String LogFile)
        {
            String sql = "USE {0};DBCC SHRINKFILE ({1}, TRUNCATEONLY);USE {2}";
            sql = String.Format(sql, dbName, LogFile, this.Database);
            return (this.ExecuteNoQuery(sql) == -1);
        }

        public int GetNumberOfConnectedUser(String dbName)
        {
            string sqlQuery = "Select Count(*) From master..sysprocesses where dbid=db_id('{0}')";
            // Quotes inside the name are doubled before it goes into the db_id string; a null name
            // becomes "".
            sqlQuery = String.Format(sqlQuery, dbName == null ? "" : dbName.Replace("'", "''"));

            return (int)this.GetValue(sqlQuery);
        }

        public void ShutDownSqlServer()
        {
            // Stops the server at once without checkpointing the databases.
            String SqlCommand = "SHUTDOWN WITH NOWAIT";
            this.ExecuteNoQuery(SqlCommand);
        }

        public void AddFeld(string tableName, string fieldName, string fieldType, string defaultValue)
        {
            // The pieces are joined with single spaces, and defaultValue is appended raw, so it
            // can hold any trailing clause. For example ("T","Age","int","NOT NULL DEFAULT 0")
            // gives "Alter Table T Add Age int NOT NULL DEFAULT 0".
            string sql = "Alter Table " + tableName + " Add ";
            sql = sql + fieldName + " ";
            sql = sql + fieldType + " ";
            sql = sql + defaultValue;
            ExecuteNoQuery(sql);
        }

        public void DeleteField(string tableName, string fieldName)
        {
            string sql = "Alter Table {0} Drop Column {1}";
            sql = string.Format(sql, tableName, fieldName);
            ExecuteNoQuery(sql);
        }

        public void DeleteTable(string tableName)
        {
            string sql = "Drop Table " + tableName;
            ExecuteNoQuery(sql);
        }

        public string GetFieldDefaultValue(string tableName, string fieldName)
        {
            // Looks up a constraint named df_Table_Field, for instance df_Orders_Qty, and returns
            // its stored definition text.
            string sql = "SELECT definition FROM sys.default_constraints WHERE name = 'df_{0}_{1}'";
            sql = string.Format(sql, tableName, fieldName);
            // A null default lets a missing constraint come back as null and map to "".
            Object tmp = GetValue(sql, null);
            if (tmp != null)
                return tmp.ToString();
            else
                return "";
        }

        public void ModifyFieldDefaultValue(string tableName, string fieldName, string DefaultValue)
        {
            // Drops the constraint named df_Table_Field and recreates it under the same name with
            // the new default, so GetFieldDefaultValue still finds it. This relies on the column's
            // default already using that name.
            string sql = "ALTER TABLE {0} DROP CONSTRAINT {1};";
            sql = sql + "ALTER TABLE {0} ADD CONSTRAINT {1} DEFAULT {2} FOR {3}";
            string oldConstraintName = "df_" + tableName + "_" + fieldName;
            sql = string.Format(sql, tableName, oldConstraintName, DefaultValue, fieldName);
            ExecuteNoQuery(sql);
        }

        public SqlVersion GetSqlVersion()
        {
            SqlVersion v = null;
            // The three SERVERPROPERTY values come back in one row; null is returned if the reader
            // yields none.
            SqlDataReader dr = GetDataReader("Select ServerProperty('ProductVersion'), ServerProperty('ProductLevel'), ServerProperty('Edition')");
            if (dr.Read())
            {
                v = new SqlVersion();
                v.ProductVersion = dr[0].ToString();
                v.ProductLevel = dr[1].ToString();
                v.Edition = dr[2].ToString();
            }
            dr.Close();
            return v;
        }

        public string GetSqlName()
        {
            // The host name is that of the machine running this code, and the first column of
            // sp_helpserver's first row is returned.
            string sql = "USE master;EXEC sp_helpserver '{0}'";
            sql = String.Format(sql, System.Net.Dns.GetHostName());
            // USE switches the connection to master; it goes back to its own database after.
            string database = cn.Database;
            string name = GetValue(sql).ToString();
            cn.ChangeDatabase(database);
            return name;
        }

        public void CloseIdentity(string tableName)
        {
            // IDENTITY_INSERT ON permits explicit values in the identity column. The setting
            // belongs to the server session, so it only affects later inserts sent on the same
            // open connection.
            string sql = "SET IDENTITY_INSERT " + tableName + " ON";
            ExecuteNoQuery(sql);
        }

        public void OpenIdentity(String tableName)
        {
            // Turns IDENTITY_INSERT back OFF so the server generates identity values again.
            string sql = "SET IDENTITY_INSERT " + tableName + " OFF";
            ExecuteNoQuery(sql);
        }

        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public string CurrentUser
        {
            get { return _CurrentUser; }
            set { _CurrentUser = value; }
        }

        /// <summary>
        /// Written by the catch blocks when EnableThrowException is false, by Connected, and by
        /// BackupDatabase. It is never cleared, so it can hold a message from an earlier call.
        /// </summary>
        public string LastExceptionMessage
        {
            get
            {
                return _LastExceptionMessage;
            }
            set
            {
                _LastExceptionMessage = value;
            }
        }

        /// <summary>
        /// Caller-owned data carried with the instance; this class never reads it.
        /// </summary>
        public Object Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                _Tag = value;
            }
        }

        public bool EnableThrowException
        {
            get { return _EnableThrowException; }
            set { _EnableThrowException = value; }
        }

        /// <summary>
        /// The last statement that ExecuteNoQuery completed; failed statements and queries leave it
        /// unchanged.
        /// </summary>
        public string LastSqlCommand
        {
            get { return _LastSqlCommand; }
        }

        public void Close()
        {
            // While a transaction is active the connection must stay open, so closing is left to
            // CommitTran or RollbackTran.
            if (Tran != null)
                return;
            if (cn != null && cn.State != ConnectionState.Closed)
                cn.Close();
        }

        public void Open()
        {
            // Opens only when not already open, so repeated calls are harmless.
            if (cn != null && cn.State != ConnectionState.Open)
                cn.Open();
        }
    }
}
