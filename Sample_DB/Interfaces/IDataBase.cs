/*
 * Defines the template store contract: each operation returns true on success and false on failure
 * or absence, passing data back through out and ref parameters.
 */
using System;
using System.Collections.Generic;

namespace Sample_DB.Interfaces
{
    public interface IDataBase
    {
        bool InsertTemplate(String _identifier, Byte[] _tpt);

        bool ReadTemplate(Int32 _id, out String _identifier, ref Byte[] _tpt);

        bool SearchByIdentifier(String _identifier, ref Byte[] _tpt);

        bool GetTemplates(ref Dictionary<String, Byte[]> _dictonary);

        bool UpdateTemplate(Int32 _id, String _identifier, Byte[] _tpt);

        bool DeleteTemplate(Int32 _id);

        bool ClearDataBase();
    }
}
