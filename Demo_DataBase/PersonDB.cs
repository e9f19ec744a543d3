/*
 * Maps Person fields to rows of the person table, using the document string as the lookup key for
 * every query except the name search. Each method opens the caller's shared connection, binds
 * parameters, runs one statement, clears the parameters and closes the connection. Add calls Read
 * first to reject a document that is already stored, and BiometricDB.Add calls Read the same way
 * to require that one is.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace Demo_DataBase
{
    class PersonDB
    {
        public static int Add(string _name, string _doc, DateTime _birth, byte[] _photo, SQLiteConnection _conn, SQLiteCommand _comm, SQLiteDataReader _reader)
        {

            DateTime birthTemp = _birth;
            string nameTemp = "";
            byte[] photoTemp = null;

            // Read returns 0 when a row with this document exists, which makes Add throw
            // InvalidOperationException. The temporaries only receive Read's outputs.
            if (Read(ref nameTemp, _doc, ref birthTemp, ref photoTemp, _conn, _comm, _reader) == 0)
            {
                throw new InvalidOperationException(Properties.Resources.VR_DATABASE_ALREADY_EXISTS);
            }
            _conn.Open();
            _comm.CommandText = @"INSERT INTO person (name, document, birthdate, photo) VALUES (@name, @doc, @birth, @photo)";
            _comm.Parameters.AddWithValue("@name", _name);
            _comm.Parameters.AddWithValue("@doc", _doc);
            _comm.Parameters.Add("@birth", DbType.DateTime).Value = _birth;
            // A null photo is replaced with a new ten-byte array, so this method never binds null
            // to the photo column.
            _comm.Parameters.Add("@photo", DbType.Binary).Value = (_photo != null) ? _photo : new byte[10];
      
            _comm.ExecuteNonQuery();
            _comm.Parameters.Clear();
            _conn.Close();
            return 0;
        }

        public static int Remove(string _doc, SQLiteConnection _conn, SQLiteCommand _comm)
        {
            _conn.Open();
            _comm.CommandText = @"DELETE FROM person WHERE document=@doc";
            _comm.Parameters.AddWithValue("@doc", _doc);
            _comm.ExecuteNonQuery();
            _comm.Parameters.Clear();
            _conn.Close();
            return 0;
        }

        public static int Update(string _name, string _doc, DateTime _birth, byte[] _photo, SQLiteConnection _conn, SQLiteCommand _comm)
        {
            _conn.Open();
            // The document is the match key, so it cannot be changed here. A document with no row
            // updates nothing and still returns 0.
            _comm.CommandText = @"UPDATE person SET name=@name, birthdate=@birth, photo=@photo WHERE document=@doc";
            _comm.Parameters.AddWithValue("@name", _name);
            _comm.Parameters.AddWithValue("@doc", _doc);
            _comm.Parameters.Add("@birth", DbType.DateTime).Value = _birth;
            _comm.Parameters.Add("@photo", DbType.Binary).Value = (_photo != null) ? _photo : new byte[10];
            _comm.ExecuteNonQuery();
            _comm.Parameters.Clear();
            _conn.Close();
            return 0;
        }

        /// <summary>
        /// Returns 0 and fills the ref outputs when a row matches, or -1 leaving them untouched. If
        /// several rows share the document, the last one read overwrites the earlier ones.
        /// </summary>
        public static int Read(ref string _name, string _doc, ref DateTime _birth, ref byte[] _photo, SQLiteConnection _conn, SQLiteCommand _comm, SQLiteDataReader _reader)
        {
            _conn.Open();
            _comm.CommandText = @"SELECT * FROM person WHERE document=@doc";
            _comm.Parameters.AddWithValue("@doc", _doc);
            _reader = _comm.ExecuteReader();
            int ret = -1;
            while (_reader.Read())
            {
                ret = 0;
                _name = Convert.ToString(_reader["NAME"]);
                _birth = Convert.ToDateTime(_reader["BIRTHDATE"]);
                // Ordinal 4 is photo under the schema id, name, document, birthdate, photo. A
                // GetBytes call with a null buffer yields the length used to size the array.
                long size = _reader.GetBytes(4, 0, null, 0, 0);
                _photo = new byte[size];
                _reader.GetBytes(4, 0, _photo, 0, (int)size); //get Array from database
            }
            _reader.Close();
            _comm.Parameters.Clear();
            _conn.Close();
            return ret;
        }

        public static List<Person> GetContaining(string _fraction, SQLiteConnection _conn, SQLiteCommand _comm, SQLiteDataReader _reader)
        {
            List<Person> list = new List<Person>();
            _conn.Open();
            _comm.CommandText = @"SELECT * FROM person";
            // A null fraction passes this test and is bound as an empty string, so the pattern
            // becomes '%%' and matches every non-null name. For example, "an" gives '%an%', which
            // matches any name containing "an".
            if (_fraction != "")
            {
                _comm.CommandText += @" WHERE name LIKE '%' || @fraction || '%'";
                _comm.Parameters.AddWithValue("@fraction", _fraction ?? "");
            }
            _reader = _comm.ExecuteReader();
            while (_reader.Read())
            {
                // Only name, document and birth date are loaded, so photo stays null and the
                // finger dictionaries stay empty.
                Person tmp = new Person();
                tmp.Name = Convert.ToString(_reader["NAME"]);
                tmp.Doc = Convert.ToString(_reader["DOCUMENT"]);
                tmp.BirthDate = Convert.ToDateTime(_reader["BIRTHDATE"]);
                list.Add(tmp);
            }
            _reader.Close();
            _comm.Parameters.Clear();
            _conn.Close();
            return list;
        }
    }
}
