/*
 * Runs both stores once. It stores a template under an identifier in the Sample_DB store and reads
 * it back by that identifier. It then initializes Demo_DataBase, saves a person with one finger
 * image and template, and reads the person and their fingers back by document number.
 */
using System;
using Demo_DataBase;
using Sample_DB;
using Sample_DB.Interfaces;

namespace Example
{
    class Program
    {
        static void Main()
        {
            IDataBase templates = DataBaseFactory.GetDataBaseInstance();
            // The store refuses an identifier it already holds, so a second run prints False here.
            Console.WriteLine("Template stored: " + templates.InsertTemplate("left thumb", new byte[] { 1, 2, 3 }));
            byte[] tpt = null;
            // SearchByIdentifier hands the stored bytes back through tpt.
            templates.SearchByIdentifier("left thumb", ref tpt);
            Console.WriteLine("Template 'left thumb': " + BitConverter.ToString(tpt));

            DataBase.Initialize();
            Person person = new Person { Name = "Ivan Petrov", Doc = "EX-001", BirthDate = new DateTime(1985, 3, 14) };
            // Finger key 1 is RightThumb.
            person.fingers[1] = new byte[] { 10, 20 };
            person.fingersTpt[1] = new byte[] { 30, 40 };
            // A second run finds the person of the first one, so that one goes first.
            DataBase.DeletePerson(person);
            DataBase.CreatePerson(person);

            // Only the document is set, because both reads look the person up by it.
            Person read = new Person { Doc = "EX-001" };
            DataBase.ReadPerson(ref read);
            DataBase.ReadPersonData(ref read);
            Console.WriteLine("Person: " + read.Name + ", document " + read.Doc + ", born " + read.BirthDate.ToString("yyyy-MM-dd"));
            foreach (int finger in read.fingers.Keys)
            {
                Console.WriteLine("Finger " + finger + ": image " + BitConverter.ToString(read.fingers[finger]) + ", template " + BitConverter.ToString(read.fingersTpt[finger]));
            }
        }
    }
}
