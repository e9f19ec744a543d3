/*
 * Stores and loads per-finger image and template blobs in the person_tpt table, keyed by a
 * person's document string and an integer finger index. Every method takes the caller's shared
 * connection and command, opens the connection, runs one statement, clears the command's
 * parameters and closes the connection again. Add first checks through PersonDB.Read that a person
 * row with that document exists, and Read rebuilds the caller's two dictionaries from the matching
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;


namespace Demo_DataBase
{
    public class BiometricDB
    {
        /// <summary>
        /// Throws InvalidOperationException when no person row has this document and returns 0
        /// otherwise. Nothing in the table stops a second row with the same person and finger_id.
        /// </summary>
        public static int Add(string _personId, int _fingerId, byte[] _fingerImage, byte[] _fingerTpt, SQLiteConnection _conn, SQLiteCommand _comm, SQLiteDataReader _reader)
        {
            string nameTemp = "";
            DateTime birthTemp = new DateTime();
            byte[] photoTemp = null;

            // PersonDB.Read opens and closes the same connection itself, so the existence check
            // has to finish before the Open below.
            if (PersonDB.Read(ref nameTemp, _personId, ref birthTemp, ref photoTemp, _conn, _comm, _reader) != 0)
            {
                throw new InvalidOperationException(Properties.Resources.VR_DATABASE_NOT_FOUND);
            }
            _conn.Open();
            _comm.CommandText = "INSERT INTO person_tpt (person_id, finger_id, finger_image, finger_tpt) VALUES (@personId, " + _fingerId + ", @image, @tpt)";
            _comm.Parameters.AddWithValue("@personId", _personId);
            _comm.Parameters.Add("@image", DbType.Binary).Value = _fingerImage;
            _comm.Parameters.Add("@tpt", DbType.Binary).Value = _fingerTpt;
            _comm.ExecuteNonQuery();
            // The command object is shared by every caller, so leftover parameters would otherwise
            // be bound into the next statement run on it.
            _comm.Parameters.Clear();
            _conn.Close();
            return 0;
        }

        public static int Remove(string _personId, SQLiteConnection _conn, SQLiteCommand _comm)
        {
            _conn.Open();
            _comm.CommandText = "DELETE FROM person_tpt WHERE person_id=@personId";
            _comm.Parameters.AddWithValue("@personId", _personId);
            _comm.ExecuteNonQuery();
            _comm.Parameters.Clear();
            _conn.Close();
            return 0;
        }

        /// <summary>
        /// Changes only the row that matches both person and finger. When none matches, nothing
        /// changes and 0 is still returned.
        /// </summary>
        public static int Update(string _personId, int _fingerId, byte[] _fingerImage, byte[] _fingerTpt, SQLiteConnection _conn, SQLiteCommand _comm)
        {
            _conn.Open();
            _comm.CommandText = "UPDATE person_tpt SET finger_image=@image, finger_tpt=@tpt WHERE person_id=@personId AND finger_id=" + _fingerId;
            _comm.Parameters.AddWithValue("@personId", _personId);
            _comm.Parameters.Add("@image", DbType.Binary).Value = _fingerImage;
            _comm.Parameters.Add("@tpt", DbType.Binary).Value = _fingerTpt;
            _comm.ExecuteNonQuery();
            _comm.Parameters.Clear();
            _conn.Close();
            return 0;
        }

        /// <summary>
        /// Returns 0 when at least one row matched and -1 when none did. Both dictionaries are
        /// emptied first, so after -1 they come back empty.
        /// </summary>
        public static int Read(string _personId, ref Dictionary<int, byte[]> _fingerImage, ref Dictionary<int, byte[]> _fingerTpt, SQLiteConnection _conn, SQLiteCommand _comm, SQLiteDataReader _reader)
        {
            _conn.Open();
            _comm.CommandText = "SELECT * FROM person_tpt WHERE person_id=@personId";
            _comm.Parameters.AddWithValue("@personId", _personId);
            _reader = _comm.ExecuteReader();
            int ret = -1;
            _fingerImage.Clear();
            _fingerTpt.Clear();
            while (_reader.Read())
            {
                ret = 0;
                Int32 idx = Convert.ToInt32(_reader["FINGER_ID"]);

                // SELECT * follows the schema built in DataBase.CreateDataBase (id, person_id,
                // finger_id, finger_image, finger_tpt), so ordinal 3 is the image and 4 the
                // template. GetBytes with a null buffer returns the blob length, which sizes the
                // array filled on the next line.
                long size = _reader.GetBytes(3, 0, null, 0, 0);
                byte[] data_image = new byte[size];
                _reader.GetBytes(3, 0, data_image, 0, (int)size); //get Array from database

                size = _reader.GetBytes(4, 0, null, 0, 0);
                byte[] data_tpt = new byte[size];
                _reader.GetBytes(4, 0, data_tpt, 0, (int)size); //get Array from database

                // Dictionary.Add throws ArgumentException if two rows for this person share a
                // finger_id.
                _fingerImage.Add(idx, data_image);
                _fingerTpt.Add(idx, data_tpt);

            }
            _reader.Close();
            _comm.Parameters.Clear();
            _conn.Close();
            return ret;
        }

        /// <summary>
        /// Runs the same delete as Remove. DataBase calls it to wipe a person's finger rows before
        /// writing them again.
        /// </summary>
        public static int Clear(string _personId, SQLiteConnection _conn, SQLiteCommand _comm)
        {
            _conn.Open();
            _comm.CommandText = "DELETE FROM person_tpt WHERE person_id=@personId";
            _comm.Parameters.AddWithValue("@personId", _personId);
            _comm.ExecuteNonQuery();
            _comm.Parameters.Clear();
            _conn.Close();
            return 0;
        }
    }
}
