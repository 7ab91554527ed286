/*
 * Defines the single SQLite table that stores transactions and creates it when the database file
 * is first opened. Two index-aligned static arrays give the column names and their types, and
 * OnCreate joins them into one CREATE TABLE statement. Raising m_iVersion makes OnUpgrade drop the
 * table, which deletes every stored row, and then build it again.
 */
using Android.Content;
using Android.Database.Sqlite;

namespace TrainMobileID
{
    class TransactionDBHelper : SQLiteOpenHelper
    {
        public static string m_sDBName = "MobileID.db";
        /// <summary>
        /// SQLiteOpenHelper compares this with the version stored in the file to decide whether to
        /// call OnUpgrade.
        /// </summary>
        public static int m_iVersion = 1;

        public static string m_sTableName = "Transactions";
        // Keep our "identity" data up to date. 
        public static string[] m_sAllColumns = {
            "PKID", "Key", "SearchKey", "Sent", "NewHit", "ResponseComplete", "DTCaptured", 
            "Moniker", "Description", "AssociationFrontViewFileName", "Name",
            "Finger1",  "Finger1FileNameBMP", "Finger1FileNameWSQ",
            "Finger2",   "Finger2FileNameBMP", "Finger2FileNameWSQ",            
            "DTSendStart", "DTSendComplete", "DTResponse", "DTResponseComplete",
            "ReviewStatusVal", "ReviewComment", "SendReviewToServer",
            "ErrorMsg",
            "ArrNumHits", "ArrNumPossibleHits",
            "ArrPending", "ArrResultTypeSuccess", "ArrResultTypeErrorStr"
        };

        /// <summary>
        /// Entry i is the SQL type of m_sAllColumns[i]; the two arrays must keep the same length
        /// and order, which TransactionDataSrc.Open checks before using the database.
        /// </summary>
        public static string[] m_sAllColumnsTypes = {
            "INTEGER", "TEXT","TEXT","INTEGER","INTEGER","INTEGER",
            "TEXT","TEXT","TEXT", "TEXT", "TEXT",
            "INTEGER","TEXT", "TEXT", 
            "INTEGER", "TEXT", "TEXT", 
            "TEXT", "TEXT", "TEXT","TEXT",
            "INTEGER", "TEXT",  "INTEGER",
            "TEXT",
            "TEXT","TEXT",
            "TEXT","TEXT","TEXT"
        };

        public TransactionDBHelper(Context context) : base(context, m_sDBName, null, m_iVersion) { }

        public override void OnCreate(SQLiteDatabase db)
        {
            string sSQL = "";
            string sColumn = "";
            string sColumnType = "";

            sSQL = "CREATE TABLE " + m_sTableName + " (";

            //Autoincrement primary key for tables
            sSQL += "PKID INTEGER PRIMARY KEY AUTOINCREMENT, ";
            // Starts at 1 because PKID, at index 0, was already written with its AUTOINCREMENT key
            // clause, so its type entry here is not read.
            for (int i = 1; i < m_sAllColumns.Length; i++)
            {
                sColumn = m_sAllColumns[i];
                sColumnType = m_sAllColumnsTypes[i];
                sSQL += sColumn + " " + sColumnType + " ";
                // A comma goes after every column except the last, which gives "...
                // ArrResultTypeErrorStr TEXT );".
                if (i < m_sAllColumns.Length - 1)
                    sSQL += ", ";
            }
            sSQL += ");";

            db.ExecSQL(sSQL);
        }

        public override void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion)
        {
            // Drops and rebuilds the table rather than migrating it, so every stored transaction
            // is lost.
            db.ExecSQL("DROP TABLE IF EXISTS " + m_sTableName);
            OnCreate(db);
        }
    }
}
