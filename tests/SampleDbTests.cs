/*
 * xUnit tests of the Sample_DB template store obtained from DataBaseFactory. Each test first
 * clears the store through Fill and inserts its own identifiers, so the ids it reads are known.
 * The tests cover insert, reads by id and by identifier, listing, update, delete and clear. By
 * default, xUnit runs the tests of one class one after another, so one test's clear does not
 * disturb another test.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Sample_DB;
using Sample_DB.Interfaces;
using Xunit;

namespace Security.Tests
{
    public class SampleDbTests
    {
        private readonly IDataBase db = DataBaseFactory.GetDataBaseInstance();

        // After a clear the next rows get ids 1, 2, ...
        private void Fill(params string[] _identifiers)
        {
            Assert.True(db.ClearDataBase());
            foreach (string identifier in _identifiers)
            {
                // Each template is 7 followed by the identifier's first character code; "b" gives
                // {7, 98}.
                Assert.True(db.InsertTemplate(identifier, new byte[] { 7, (byte)identifier[0] }));
            }
        }

        [Fact]
        public void InsertTemplateStoresLongTemplateAndRefusesStoredIdentifier()
        {
            Fill();
            // 5000 bytes counting 0 to 255 and wrapping, through the byte cast.
            byte[] big = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            Assert.True(db.InsertTemplate("big", big));
            // A stored identifier is refused with false, not an exception.
            Assert.False(db.InsertTemplate("big", new byte[] { 1 }));

            String identifier;
            byte[] tpt = null;
            // "big" is the first row after the clear, so it has id 1.
            Assert.True(db.ReadTemplate(1, out identifier, ref tpt));
            Assert.Equal("big", identifier);
            Assert.Equal(big, tpt);

            // A failed insert on a locked file leaves the store usable.
            using (SQLiteConnection other = new SQLiteConnection("Data Source=DratavexSample.db3"))
            {
                other.Open();
                other.BeginTransaction();
                // The other connection's open transaction is expected to make this insert fail.
                Assert.False(db.InsertTemplate("locked", new byte[] { 1 }));
            }
            // Once the other connection is disposed, the same identifier inserts, which shows the
            // failed insert stored nothing.
            Assert.True(db.InsertTemplate("locked", new byte[] { 1 }));
        }

        [Fact]
        public void ReadTemplateOfMissingIdGivesEmptyIdentifierAndNull()
        {
            Fill("a");
            String identifier;
            // tpt starts non-null to show that a missing id resets it to null.
            byte[] tpt = new byte[1];
            Assert.False(db.ReadTemplate(99, out identifier, ref tpt));
            Assert.Equal("", identifier);
            Assert.Null(tpt);
        }

        [Fact]
        public void SearchByIdentifierAndGetTemplatesReturnStoredBytes()
        {
            Fill("a", "b");
            byte[] tpt = null;
            Assert.True(db.SearchByIdentifier("b", ref tpt));
            Assert.Equal(new byte[] { 7, (byte)'b' }, tpt);
            // An unknown identifier returns false.
            Assert.False(db.SearchByIdentifier("z", ref tpt));

            Dictionary<String, byte[]> all = new Dictionary<String, byte[]>();
            Assert.True(db.GetTemplates(ref all));
            // The keys are sorted because the dictionary's order is not what is being checked.
            Assert.Equal(new[] { "a", "b" }, all.Keys.OrderBy(k => k));
            Assert.Equal(new byte[] { 7, (byte)'a' }, all["a"]);
        }

        [Fact]
        public void UpdateTemplateRenamesAndRefusesIdentifierOfAnotherRow()
        {
            Fill("a", "b");
            // Row 1, which held "a", is renamed to "c" and given new bytes.
            Assert.True(db.UpdateTemplate(1, "c", new byte[] { 9 }));
            String identifier;
            byte[] tpt = null;
            db.ReadTemplate(1, out identifier, ref tpt);
            Assert.Equal("c", identifier);
            Assert.Equal(new byte[] { 9 }, tpt);

            // "b" belongs to row 2, so giving row 1 that identifier is refused.
            Assert.False(db.UpdateTemplate(1, "b", new byte[] { 8 }));
        }

        [Fact]
        public void DeleteTemplateAndClearDataBaseRemoveRows()
        {
            Fill("a", "b");
            // Deletes row 1, "a", and leaves "b" in place.
            Assert.True(db.DeleteTemplate(1));
            byte[] tpt = null;
            Assert.False(db.SearchByIdentifier("a", ref tpt));
            Assert.True(db.SearchByIdentifier("b", ref tpt));

            Assert.True(db.ClearDataBase());
            Dictionary<String, byte[]> all = new Dictionary<String, byte[]>();
            db.GetTemplates(ref all);
            Assert.Empty(all);
        }
    }
}
