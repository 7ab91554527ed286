// Stand-in for Android.Database.ICursor, Android.Database.Sqlite.SQLiteOpenHelper / SQLiteDatabase and
// Android.Content.ContentValues: real SQLite through Microsoft.Data.Sqlite, every value passed as a parameter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Android.Content;
using Android.Runtime;
using Microsoft.Data.Sqlite;

namespace Android.Content
{
    /// <summary>
    /// Keeps schema and rows in a real SQLite file under AppData.DatabasesDir. The helper opens it
    /// on the first WritableDatabase, SQLiteDatabase builds SQL with every value as a parameter,
    /// and each query's rows are copied into a cursor held in memory.
    /// </summary>
    public class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> m_oValues = new Dictionary<string, object>();

        public void Put(string key, string value) { m_oValues[key] = value; }
        public void Put(string key, int value) { m_oValues[key] = value; }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        bool MoveToNext();
        bool IsAfterLast { get; }
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        void Close();
    }
}

namespace Android.Database.Sqlite
{
    public abstract class SQLiteOpenHelper : Java.Lang.Object
    {
        private readonly string m_sPath;
        private readonly int m_iVersion;
        private SQLiteDatabase m_oDB;

        public SQLiteOpenHelper(Context context, string name, object factory, int version)
        {
            m_sPath = Path.Combine(AppData.DatabasesDir, name);
            m_iVersion = version;
        }

        public abstract void OnCreate(SQLiteDatabase db);
        public abstract void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion);

        /// <summary>Opens (creating it if needed) the database; a new one gets OnCreate, an older version OnUpgrade.</summary>
        public SQLiteDatabase WritableDatabase
        {
            get
            {
                lock (this)
                {
                    if (m_oDB != null)
                        return m_oDB;
                    SQLiteDatabase oDB = new SQLiteDatabase(m_sPath);
                    try
                    {
                        int iOld = oDB.Version;
                        // Unlike Android, OnCreate or OnUpgrade runs outside a transaction, so a
                        // throw can leave part of the schema in place at the old version. A file
                        // newer than m_iVersion opens without any OnDowngrade call.
                        if (iOld < m_iVersion)
                        {
                            if (iOld == 0)
                                OnCreate(oDB);
                            else
                                OnUpgrade(oDB, iOld, m_iVersion);
                            oDB.Version = m_iVersion;
                        }
                    }
                    catch (Exception)
                    {
                        oDB.Close();
                        throw;
                    }
                    return m_oDB = oDB;
                }
            }
        }

        public void Close()
        {
            lock (this)
            {
                m_oDB?.Close();
                m_oDB = null;
            }
        }
    }

    public class SQLiteDatabase : Java.Lang.Object
    {
        private readonly SqliteConnection m_oConn;

        internal SQLiteDatabase(string sPath)
        {
            m_oConn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = sPath, Pooling = false }.ToString());
            m_oConn.Open();
        }

        /// <summary>The schema version kept in PRAGMA user_version.</summary>
        internal int Version
        {
            get
            {
                lock (m_oConn)
                    using (SqliteCommand oCmd = Command("PRAGMA user_version", null))
                        return Convert.ToInt32(oCmd.ExecuteScalar());
            }
            set { ExecSQL("PRAGMA user_version = " + value); }
        }

        public void ExecSQL(string sql) { Execute(sql, null); }

        public ICursor Query(string table, string[] columns, string selection, string[] selectionArgs, string groupBy, string having, string orderBy)
        {
            List<object> oArgs = new List<object>();
            string sSQL = "SELECT " + (columns == null ? "*" : string.Join(", ", columns)) + " FROM " + table
                + Where(selection, selectionArgs, oArgs)
                + (string.IsNullOrEmpty(groupBy) ? "" : " GROUP BY " + groupBy)
                + (string.IsNullOrEmpty(having) ? "" : " HAVING " + having)
                + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy);
            lock (m_oConn)
            {
                using (SqliteCommand oCmd = Command(sSQL, oArgs))
                using (SqliteDataReader oReader = oCmd.ExecuteReader())
                {
                    string[] saColumns = new string[oReader.FieldCount];
                    for (int i = 0; i < saColumns.Length; i++)
                        saColumns[i] = oReader.GetName(i);
                    List<object[]> oRows = new List<object[]>();
                    while (oReader.Read())
                    {
                        object[] oaRow = new object[saColumns.Length];
                        for (int i = 0; i < oaRow.Length; i++)
                            oaRow[i] = oReader.IsDBNull(i) ? null : oReader.GetValue(i);
                        oRows.Add(oaRow);
                    }
                    return new SQLiteCursor(saColumns, oRows);
                }
            }
        }

        /// <summary>Returns the new row id, or -1 when the insert fails (as Android does).</summary>
        public long Insert(string table, string nullColumnHack, ContentValues values)
        {
            List<object> oArgs = new List<object>();
            // nullColumnHack is ignored. With no values the statement is not valid SQL, and the
            // call gives -1.
            string sSQL = "INSERT INTO " + table + " (" + string.Join(", ", values.m_oValues.Keys) + ") VALUES (" + Values(values, oArgs, false) + ")";
            try
            {
                lock (m_oConn)
                {
                    Execute(sSQL, oArgs);
                    using (SqliteCommand oCmd = Command("SELECT last_insert_rowid()", null))
                        return (long)oCmd.ExecuteScalar();
                }
            }
            catch (SqliteException)
            {
                return -1;
            }
        }

        public int Update(string table, ContentValues values, string whereClause, string[] whereArgs)
        {
            List<object> oArgs = new List<object>();
            return Execute("UPDATE " + table + " SET " + Values(values, oArgs, true) + Where(whereClause, whereArgs, oArgs), oArgs);
        }

        public int Delete(string table, string whereClause, string[] whereArgs)
        {
            List<object> oArgs = new List<object>();
            return Execute("DELETE FROM " + table + Where(whereClause, whereArgs, oArgs), oArgs);
        }

        internal void Close()
        {
            lock (m_oConn)
                m_oConn.Dispose();
        }

        private int Execute(string sSQL, List<object> oArgs)
        {
            lock (m_oConn)
                using (SqliteCommand oCmd = Command(sSQL, oArgs))
                    return oCmd.ExecuteNonQuery();
        }

        private SqliteCommand Command(string sSQL, List<object> oArgs)
        {
            SqliteCommand oCmd = m_oConn.CreateCommand();
            oCmd.CommandText = sSQL;
            for (int i = 0; oArgs != null && i < oArgs.Count; i++)
                oCmd.Parameters.AddWithValue("@p" + i, oArgs[i] ?? DBNull.Value);
            return oCmd;
        }

        /// <summary>"@p0, @p1, ..." (or "col = @p0, ..." for an update) for the values, which go to oArgs.</summary>
        private static string Values(ContentValues values, List<object> oArgs, bool bSet)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values.m_oValues)
            {
                if (sb.Length > 0)
                    sb.Append(", ");
                sb.Append((bSet ? kv.Key + " = " : "") + "@p" + oArgs.Count);
                oArgs.Add(kv.Value);
            }
            return sb.ToString();
        }

        /// <summary>" WHERE clause" with each ? (outside quotes) bound to the next argument as a parameter; "" for no clause.</summary>
        private static string Where(string sWhere, string[] saArgs, List<object> oArgs)
        {
            if (string.IsNullOrEmpty(sWhere))
                return "";
            StringBuilder sb = new StringBuilder(" WHERE ");
            char cQuote = '\0';
            int iArg = 0;
            foreach (char c in sWhere)
            {
                if (cQuote != '\0')
                {
                    if (c == cQuote)
                        cQuote = '\0';
                }
                else if (c == '\'' || c == '"')
                    cQuote = c;
                else if (c == '?')
                {
                    sb.Append("@p" + oArgs.Count);
                    // Too few arguments throw IndexOutOfRangeException and extra ones are ignored.
                    // Android leaves missing ones null and rejects extra ones with
                    // IllegalArgumentException.
                    oArgs.Add(saArgs[iArg++]);
                    continue;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    /// <summary>The rows of a query, held in memory.</summary>
    class SQLiteCursor : Java.Lang.Object, Android.Database.ICursor
    {
        private readonly string[] m_saColumns;
        private readonly List<object[]> m_oRows;
        private int m_iPos = -1;

        internal SQLiteCursor(string[] saColumns, List<object[]> oRows)
        {
            m_saColumns = saColumns;
            m_oRows = oRows;
        }

        public bool MoveToFirst() { return MoveTo(0); }
        public bool MoveToNext() { return MoveTo(m_iPos + 1); }
        public bool IsAfterLast => m_oRows.Count == 0 || m_iPos >= m_oRows.Count;
        public int GetColumnIndex(string columnName) { return Array.IndexOf(m_saColumns, columnName); }

        public string GetString(int columnIndex)
        {
            object o = m_oRows[m_iPos][columnIndex];
            return o == null ? null : Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        public int GetInt(int columnIndex)
        {
            object o = m_oRows[m_iPos][columnIndex];
            if (o is string s)
                return int.TryParse(s, out int i) ? i : 0;
            return (int)Convert.ToInt64(o);
        }

        public void Close() { m_oRows.Clear(); }

        private bool MoveTo(int iPos)
        {
            m_iPos = Math.Min(Math.Max(iPos, -1), m_oRows.Count);
            return m_iPos >= 0 && m_iPos < m_oRows.Count;
        }
    }
}
