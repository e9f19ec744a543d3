/*
 * xUnit tests of Demo_DataBase against a real SQLite file. The static constructor points the
 * application data folder at a fresh folder beside the tests, works out the database path and
 * initializes the database once, so every test shares one database. Each test uses its own
 * document numbers (C-1, R-1, U-1 and so on), so their rows do not collide in whatever order the
 * tests run. NewPerson builds a person whose finger images and templates encode each finger's
 * number.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Demo_DataBase;
using Xunit;

namespace Security.Tests
{
    public class DataBaseTests
    {
        private static readonly string dbFile;

        static DataBaseTests()
        {
            // DataBase keeps its file under ApplicationData, which follows XDG_CONFIG_HOME here.
            string root = Path.Combine(AppContext.BaseDirectory, "appdata");
            // Removing the previous run's folder starts each run with an empty database; otherwise
            // documents left from that run would make CreatePerson throw.
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
            Directory.CreateDirectory(Path.Combine(root, "config"));
            // This must be set before the path below and DataBase.Initialize read ApplicationData.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            // The licence test opens this file directly to inspect the tables that Initialize
            // made.
            dbFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Dratavex\\Dratavex_DB.db3";
            DataBase.Initialize();
        }

        private static Person NewPerson(string _doc, string _name, params int[] _fingers)
        {
            Person person = new Person { Doc = _doc, Name = _name, BirthDate = new DateTime(1980, 5, 17) };
            foreach (int finger in _fingers)
            {
                // For finger 2, the image is {1, 2} and the template is {2, 2}.
                person.fingers[finger] = new byte[] { 1, (byte)finger };
                person.fingersTpt[finger] = new byte[] { 2, (byte)finger };
            }
            return person;
        }

        [Fact]
        public void InitializeCreatesTablesAndOneLicenceRow()
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbFile))
            {
                conn.Open();
                SQLiteCommand comm = new SQLiteCommand("SELECT group_concat(name) FROM (SELECT name FROM sqlite_master WHERE type='table' ORDER BY name)", conn);
                // The sub-select orders the names, so the expected string lists exactly these
                // three tables alphabetically; any other table fails the check.
                Assert.Equal("license,person,person_tpt", comm.ExecuteScalar());
                comm.CommandText = "SELECT COUNT(*) FROM license";
                // SQLite's COUNT comes back as a long, so the expected value is 1L; a boxed int 1
                // would not be equal to it.
                Assert.Equal(1L, comm.ExecuteScalar());
            }
        }

        [Fact]
        public void CreatePersonStoresFingersAndRefusesStoredDocument()
        {
            DataBase.CreatePerson(NewPerson("C-1", "Ivan", 1, 2));
            Dictionary<int, byte[]> img = new Dictionary<int, byte[]>();
            Dictionary<int, byte[]> tpt = new Dictionary<int, byte[]>();
            DataBase.Read("C-1", ref img, ref tpt);
            // By NewPerson, finger 2's image is {1, 2} and finger 1's template is {2, 1}.
            Assert.Equal(new byte[] { 1, 2 }, img[2]);
            Assert.Equal(new byte[] { 2, 1 }, tpt[1]);

            // A second create with the same document throws, and the database's own message is
            // compared word for word.
            InvalidOperationException e = Assert.Throws<InvalidOperationException>(() => DataBase.CreatePerson(NewPerson("C-1", "Other")));
            Assert.Equal("Запись с таким документом уже есть в базе!", e.Message);
        }

        [Fact]
        public void ReadPersonAndReadPersonDataFillThePerson()
        {
            DataBase.CreatePerson(NewPerson("R-1", "Maria", 3));
            Person person = new Person { Doc = "R-1" };
            DataBase.ReadPerson(ref person);
            DataBase.ReadPersonData(ref person);
            Assert.Equal("Maria", person.Name);
            Assert.Equal(new DateTime(1980, 5, 17), person.BirthDate);
            Assert.Equal(new byte[] { 2, 3 }, person.fingersTpt[3]);

            // For a document that is not stored, Name comes back as "" instead of the "x" set
            // here.
            Person missing = new Person { Doc = "R-none", Name = "x" };
            DataBase.ReadPerson(ref missing);
            Assert.Equal("", missing.Name);
        }

        [Fact]
        public void UpdatePersonReplacesFingersAsAWhole()
        {
            DataBase.CreatePerson(NewPerson("U-1", "Oleg", 1, 2));
            // The update carries only finger 5, so fingers 1 and 2 must disappear.
            DataBase.UpdatePerson(NewPerson("U-1", "Oleg Ivanov", 5));
            // Another document that differs only by case and an underscore keeps these fingers.
            DataBase.CreatePerson(NewPerson("u_1", "Olga", 6));
            Person person = new Person { Doc = "U-1" };
            DataBase.ReadPerson(ref person);
            DataBase.ReadPersonData(ref person);
            Assert.Equal("Oleg Ivanov", person.Name);
            // Only key 5 proves both that the old fingers are gone and that finger 6 of u_1 was
            // not mixed in.
            Assert.Equal(new[] { 5 }, person.fingers.Keys);
        }

        [Fact]
        public void FingersOfAnUnstoredDocumentAreRefused()
        {
            // Updating a document that is not stored throws instead of inserting it.
            InvalidOperationException e = Assert.Throws<InvalidOperationException>(() => DataBase.UpdatePerson(NewPerson("N-1", "Nobody", 1)));
            Assert.Equal("Запись с таким документом не была найдена!", e.Message);
        }

        [Fact]
        public void DeletePersonRemovesPersonAndFingers()
        {
            DataBase.CreatePerson(NewPerson("D-1", "Pavel", 4));
            // Deletion needs only the document.
            DataBase.DeletePerson(new Person { Doc = "D-1" });
            List<Person> people = null;
            DataBase.GetAll(ref people, "");
            Assert.DoesNotContain(people, p => p.Doc == "D-1");
            Dictionary<int, byte[]> img = new Dictionary<int, byte[]>();
            Dictionary<int, byte[]> tpt = new Dictionary<int, byte[]>();
            DataBase.Read("D-1", ref img, ref tpt);
            // An empty template dictionary shows that the finger rows were removed along with the
            // person.
            Assert.Empty(tpt);
        }

        [Fact]
        public void GetAllFiltersByNameFraction()
        {
            DataBase.CreatePerson(NewPerson("G-1", "Anna Smirnova"));
            DataBase.CreatePerson(NewPerson("G-2", "Boris Orlov"));
            List<Person> people = null;
            // "Smirn" is a fragment from inside the name. Other tests' people may also be listed,
            // so the checks use Contains and DoesNotContain rather than exact counts.
            DataBase.GetAll(ref people, "Smirn");
            Assert.Contains(people, p => p.Doc == "G-1");
            Assert.DoesNotContain(people, p => p.Doc == "G-2");
            DataBase.GetAll(ref people, "");
            Assert.Contains(people, p => p.Doc == "G-1");
            Assert.Contains(people, p => p.Doc == "G-2");
        }

        [Fact]
        public void SaveLicenseIsReadBackByGetLicense()
        {
            DataBase.SaveLicense("KEY-123");
            // The licence key is read back exactly as it was saved.
            Assert.Equal("KEY-123", DataBase.GetLicense());
        }
    }
}
