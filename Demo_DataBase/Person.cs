/*
 * Holds one person's record as DataBase reads and writes it: name, document, birth date, an
 * optional photo, and finger images and templates that must share the same finger keys.
 */
using System;
using System.Collections.Generic;

namespace Demo_DataBase
{
    public class Person
    {
        public string Name { get; set; }

        public string Doc { get; set; }

        public DateTime BirthDate { get; set; }

        public Dictionary<Int32, byte[]> fingers;

        public Dictionary<int, byte[]> fingersTpt;

        public byte[] photo;

        public Person()
        {
            Name = "";
            Doc = "";
            BirthDate = DateTime.Now;
            fingers = new Dictionary<Int32, byte[]>();
            fingersTpt = new Dictionary<int, byte[]>();
            photo = null;
        }
      }
}
