/*
 * Acts as the single entry point: it owns one static SQLite connection, command and reader and
 * hands them to PersonDB and BiometricDB for every operation. Initialize must run before any other
 * member, since until then those fields are null. It creates the database file under a fixed
 * subfolder of the user's ApplicationData folder and builds the schema only when that file did not
 * exist yet. Saving a person writes the person row, deletes all finger rows for that document and
 * inserts one row per entry in the person's fingers dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data.Common;
using System.IO;

namespace Demo_DataBase
{
    public static class DataBase
    {
        private static SQLiteConnection Connection;
        private static SQLiteCommand Command;
        private static SQLiteDataReader Reader;
        /// <summary>
        /// Set only when Initialize had to create the file, so an existing database is never seeded
        /// with a second license row.
        /// </summary>
        private static Boolean isCreate = false;

        public static void Initialize()
        {
            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Dratavex"))
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Dratavex");
            }
            if (!File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Dratavex\\Dratavex_DB.db3"))
            {
                isCreate = true;
                SQLiteConnection.CreateFile(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Dratavex\\Dratavex_DB.db3");
            }
            Connection = new SQLiteConnection("Data Source=" + Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Dratavex\\Dratavex_DB.db3");
            Command = new SQLiteCommand(Connection);
            if (isCreate)
            {
                CreateDataBase();
            }
            
        }

        public static void CreateDataBase()
        {
            Connection.Open();
            Command.CommandText = @"CREATE TABLE IF NOT EXISTS person (id INTEGER PRIMARY KEY, name VARCHAR(100), document VARCHAR(50), birthdate DATETIME, photo BLOB)";
            Command.ExecuteNonQuery();
            Command.CommandText = @"CREATE TABLE IF NOT EXISTS person_tpt (id INTEGER PRIMARY KEY, person_id VARCHAR(50) NOT NULL, finger_id INTEGER NOT NULL, finger_image BLOB, finger_tpt BLOB)";
            Command.ExecuteNonQuery();
            Command.CommandText = @"CREATE TABLE IF NOT EXISTS license (id INTEGER PRIMARY KEY, key VARCHAR(50) NOT NULL)";
            Command.ExecuteNonQuery();
            // Seeds one license row so that SaveLicense, which only updates, has a row to change.
            Command.CommandText = @"INSERT INTO license (key) VALUES (' ')";
            Command.ExecuteNonQuery();
            Connection.Close();
        }

        public static void CreatePerson(Person _person)
        {
            // PersonDB.Add throws if the document already exists and otherwise returns 0, so the
            // finger loop runs whenever this line returns.
            int tmp = PersonDB.Add(_person.Name, _person.Doc, _person.BirthDate, _person.photo, Connection, Command, Reader);
            BiometricDB.Clear(_person.Doc, Connection, Command);
            if (tmp == 0)
            {
                foreach(KeyValuePair<int, byte[]> finger in _person.fingers)
                {
                    // Each finger key must also be present in fingersTpt. Otherwise the indexer
                    // throws KeyNotFoundException partway through the loop, after the earlier
                    // fingers were already written.
                    BiometricDB.Add(_person.Doc, finger.Key, finger.Value, _person.fingersTpt[finger.Key], Connection, Command, Reader);
                }
            }
        }

        public static void ReadPerson(ref Person _person)
        {
            string name = "";
            DateTime bDate = new DateTime();
            // The return code is ignored. If no row has this document, Name becomes empty,
            // BirthDate becomes DateTime's default value, and photo keeps whatever it held before.
            PersonDB.Read(ref name, _person.Doc, ref bDate, ref _person.photo, Connection, Command, Reader);
            _person.Name = name;
            _person.BirthDate = bDate;
        }

        public static void ReadPersonData(ref Person _person)
        {
            BiometricDB.Read(_person.Doc, ref _person.fingers, ref _person.fingersTpt, Connection, Command, Reader);
        }

        public static void UpdatePerson(Person _person)
        {
            // PersonDB.Update returns 0 even when no row matches. In that case BiometricDB.Add
            // below throws because the person row is missing, but only if the fingers dictionary
            // is not empty.
            int tmp = PersonDB.Update(_person.Name, _person.Doc, _person.BirthDate, _person.photo, Connection, Command);
            BiometricDB.Clear(_person.Doc, Connection, Command);
            if (tmp == 0)
            {
                foreach (KeyValuePair<int, byte[]> finger in _person.fingers)
                {
                    BiometricDB.Add(_person.Doc, finger.Key, finger.Value, _person.fingersTpt[finger.Key], Connection, Command, Reader);
                }
            }
        }

        public static void DeletePerson(Person _person)
        {
            PersonDB.Remove(_person.Doc, Connection, Command);
            BiometricDB.Remove(_person.Doc, Connection, Command);
        }

        public static void GetAll(ref List<Person> _people, string _nameFraction)
        {
            // The caller's list reference is replaced, not filled. An empty fraction returns every
            // person.
            _people = PersonDB.GetContaining(_nameFraction, Connection, Command, Reader);
        }

        public static void Read(string _personId, ref Dictionary<int, byte[]> _img, ref Dictionary<int, byte[]> _tpt)
        {
            BiometricDB.Read(_personId, ref _img, ref _tpt, Connection, Command, Reader);
        }

        public static string GetLicense()
        {
            string retVal = "";
            Connection.Open();
            Command.CommandText = "SELECT * FROM license";
            Reader = Command.ExecuteReader();
            // If several license rows exist, the last one read wins. With no rows, an empty string
            // is returned.
            while (Reader.Read())
            {
                retVal = Convert.ToString(Reader["KEY"]);
            }
            Reader.Close();
            Connection.Close();
            return retVal;
        }

        public static void SaveLicense(string _license)
        {
            Connection.Open();
            // There is no WHERE clause, so every row of the license table receives the new key.
            Command.CommandText = "UPDATE license SET key=@key";
            Command.Parameters.AddWithValue("@key", _license);
            Command.ExecuteNonQuery();
            Command.Parameters.Clear();
            Connection.Close();
        }
    }
}
