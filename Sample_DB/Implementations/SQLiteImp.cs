/*
 * Stores byte-array templates under unique text identifiers in a local SQLite file, behind the
 * IDataBase contract. GetSQLiteDataBase builds one instance lazily, and its constructor creates
 * the file and the templates table. Every public method then reuses the same connection, command
 * and reader fields. Each call opens the connection, runs its statements and closes it before
 * returning, so calls must not overlap. InsertTemplate and GetTemplates call SearchByIdentifier
 * between their own statements, which works only because the connection is closed at that point.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;

using Sample_DB.Interfaces;

namespace Sample_DB.Implementations
{
    class SQLiteImp : IDataBase
    {
        /// <summary>
        /// Set on the first GetSQLiteDataBase call and returned by every later call.
        /// </summary>
        private static SQLiteImp instance = null;
        
        /// <summary>
        /// The connection, command and reader are shared by all methods; each method sets
        /// CommandText, and the methods that bind values clear Parameters first.
        /// </summary>
        private SQLiteConnection Connection = null;

        private SQLiteCommand Command = null;

        private SQLiteDataReader Reader = null;

        public static SQLiteImp GetSQLiteDataBase()
        {
            instance = instance == null ? new SQLiteImp() : instance;

            return instance;
        }

        /// <summary>
        /// The file path is relative, so it resolves against the process's current directory;
        /// ConnectDataBase must run before CreateDataBase, which uses the fields it sets.
        /// </summary>
        private SQLiteImp()
        {
            if (!File.Exists("DratavexSample.db3"))
                SQLiteConnection.CreateFile("DratavexSample.db3");

            ConnectDataBase();

            CreateDataBase();
        }

        /// <summary>
        /// Returns false without inserting when SearchByIdentifier finds the identifier; any
        /// exception during the insert also returns false, after the connection is closed.
        /// </summary>
        public bool InsertTemplate(String _identifier, Byte[] _tpt)
        {

            if (SearchByIdentifier(_identifier, ref _tpt))
            {
                return false;
            }

            // Opened only after the search, because SearchByIdentifier opens and closes this same
            // connection itself.
            Connection.Open();

            try
            {
                Command.CommandText = "INSERT INTO templates (identifier, tpt_data) VALUES (@identifier, @tpt)";

                // Drops parameters left on the shared command by earlier calls.
                Command.Parameters.Clear();

                Command.Parameters.Add("@identifier", DbType.String).Value = _identifier;

                Command.Parameters.Add("@tpt", DbType.Binary).Value = _tpt;

                Command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                Connection.Close();

                return false;
            }

            Connection.Close();

            return true;
        }

        /// <summary>
        /// Reads one row by id using two queries, first for its identifier and then for its blob;
        /// false means a query found no row.
        /// </summary>
        public bool ReadTemplate(Int32 _id, out String _identifier, ref Byte[] _tpt)
        {

            // A miss on the first query returns these values: an empty identifier and null data.
            _identifier = "";
            _tpt = null;

            Connection.Open();

            Command.CommandText = "SELECT identifier FROM templates WHERE id = " + _id;

            Reader = Command.ExecuteReader();

            if (Reader.HasRows)
            {
                // id is the primary key, so at most one row comes back.
                while (Reader.Read())
                {
                    _identifier = Convert.ToString(Reader["IDENTIFIER"]);
                }
            }
            else
            {
                Reader.Close();

                Connection.Close();

                return false;
            }

            // The reader must be closed before the shared command runs another query on the same
            // connection.
            Reader.Close();

            Command.CommandText = "SELECT tpt_data FROM templates WHERE id =" + _id;

            Reader = Command.ExecuteReader();

            if (Reader.HasRows)
            {
                while (Reader.Read())
                {
                    // tpt_data is the only selected column, so it is column 0, which GetBytes
                    // reads.
                    _tpt = GetBytes(Reader);
                }
            }
            else
            {
                Reader.Close();

                Connection.Close();

                return false;
            }

            Reader.Close();

            Connection.Close();

            return true;
        }

        /// <summary>
        /// Returns true and sets _tpt to the stored blob when the identifier exists; on a miss it
        /// returns false and leaves _tpt as passed in.
        /// </summary>
        public bool SearchByIdentifier(string _identifier, ref Byte[] _tpt)
        {
            Connection.Open();

            Command.CommandText = "SELECT tpt_data FROM templates WHERE identifier = @identifier";

            Command.Parameters.Clear();

            Command.Parameters.Add("@identifier", DbType.String).Value = _identifier;

            Reader = Command.ExecuteReader();

            if (Reader.HasRows)
            {
                while (Reader.Read())
                {
                    _tpt = GetBytes(Reader);
                }
            }
            else
            {
                Reader.Close();

                Connection.Close();
            
                return false;            
            }

            Reader.Close();

            Connection.Close();

            return true;
        }

        /// <summary>
        /// Works in two phases: it collects every identifier and closes the connection, then
        /// fetches each blob with SearchByIdentifier. The dictionary must be non-null and must not
        /// already hold any of these keys, because Add throws on a duplicate key. An empty table
        /// leaves it unchanged and returns true.
        /// </summary>
        public bool GetTemplates(ref Dictionary<String, Byte[]> _dictonary)
        {

            Connection.Open();

            Command.CommandText = "SELECT identifier FROM templates";

            List<String> _identifierList = new List<String>();

            Reader = Command.ExecuteReader();

            if (Reader.HasRows)
            {
                while (Reader.Read())
                {
                    _identifierList.Add(Convert.ToString(Reader["IDENTIFIER"]));
                }
            }

            Reader.Close();

            // Closed before the loop because each SearchByIdentifier call opens this connection
            // again.
            Connection.Close();

            foreach (String key in _identifierList)
            {


                Byte[] _tpt = null;

                if (SearchByIdentifier(key, ref _tpt))
                    _dictonary.Add(key, _tpt);
                else
                {
                    // If a lookup misses, the caller's reference is replaced with null instead of
                    // being left partly filled.
                    _dictonary = null;

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true even when no row has this id, because the affected row count is not
        /// checked; an exception, such as an identifier already used by another row, returns false.
        /// </summary>
        public bool UpdateTemplate(Int32 _id, String _identifier, Byte[] _tpt)
        {
            Connection.Open();

            try
            {
                Command.CommandText = "UPDATE templates SET identifier = @identifier,tpt_data = @tpt WHERE id = " + _id;

                Command.Parameters.Clear();

                Command.Parameters.Add("@identifier", DbType.String).Value = _identifier;

                SQLiteParameter tptParameter = new SQLiteParameter("@tpt", DbType.Binary);

                tptParameter.Value = _tpt;

                Command.Parameters.Add(tptParameter);

                Command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                Connection.Close();

                return false;
            }

            Connection.Close();

            return true;
        }

        /// <summary>
        /// Returns true whether or not a row had this id; only an exception returns false.
        /// </summary>
        public bool DeleteTemplate(Int32 _id)
        {
            Connection.Open();

            try
            {
                Command.CommandText = "DELETE FROM templates WHERE id = " + _id;

                Command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                Connection.Close();

                return false;
            }

            Connection.Close();

            return true;
        }

        /// <summary>
        /// Removes every row but keeps the table, so later calls work without re-creating it.
        /// </summary>
        public bool ClearDataBase()
        {
            Connection.Open();

            try
            {
                Command.CommandText = "DELETE FROM templates";

                Command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                Connection.Close();

                return false;
            }

            Connection.Close();

            return true;
        }

        /* Private methods */        
        private Int32 ConnectDataBase()
        {
            try
            {
                // Construction only, nothing is opened here; returns -1 if construction throws and
                // 0 otherwise.
                Connection = new SQLiteConnection("Data Source=DratavexSample.db3");

                Command = new SQLiteCommand(Connection);
            }
            catch (Exception)
            {
                return -1;
            }

            return 0;
        }

        private void CreateDataBase()
        {
            Connection.Open();

            // IF NOT EXISTS makes this step do nothing on an existing file; the UNIQUE identifier
            // also backs InsertTemplate's duplicate refusal.
            Command.CommandText = "CREATE TABLE IF NOT EXISTS templates (id INTEGER PRIMARY KEY, quality INTEGER, identifier VARCHAR(80) UNIQUE, tpt_data BLOB)";

            Command.ExecuteNonQuery();

            Connection.Close();
        }


        /* => Static tool methods <= */

        private static byte[] GetBytes(SQLiteDataReader reader)
        {
            // Reads column 0 of the current row in 2048-byte chunks, each starting at the running
            // offset, until a read returns 0; a 5000-byte blob is read as 2048, 2048, 904 and then
            // 0.
            const int CHUNK_SIZE = 2 * 1024;
            byte[] buffer = new byte[CHUNK_SIZE];
            long bytesRead;
            long fieldOffset = 0;
            using (MemoryStream stream = new MemoryStream())
            {
                while ((bytesRead = reader.GetBytes(0, fieldOffset, buffer, 0, buffer.Length)) > 0)
                {
                    // Writes only bytesRead bytes, because the last chunk is usually shorter than
                    // the buffer.
                    stream.Write(buffer, 0, (int)bytesRead);
                    fieldOffset += bytesRead;
                }
                return stream.ToArray();
            }
        }
    }
}
