/*
 * Holds one node of a tree as a plain mutable record: a type tag, text fields for name and
 * location, a raw page number, integer ids, and lists of result sets and measurement entries. Each
 * property reads or writes its backing field directly with no checks, so callers keep fields such
 * as MeasCount and MeasEntry.Count in step.
 */
using NorveLor.Meters.MPI.MPI530;
using System.Collections.Generic;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Structures.Base
{
    public class Node
    {
        private TreeNodeType _typ;
        private string _name;
        private string _city;
        private string _address;
        private string _zipCode;
        private string _attention;

        private uint _RawPage;
        private List<ResultSet> _value;
        private int _id;
        private int _idParent;
        private List<Enrty> _MeasEntry;
        private int _MeasCount;
        private List<string> _DescriptionMeasPoitn;

        public TreeNodeType Typ { get => _typ; set => _typ = value; }
        public string Name { get => _name; set => _name = value; }
        public string City { get => _city; set => _city = value; }
        public string Address { get => _address; set => _address = value; }
        public string ZipCode { get => _zipCode; set => _zipCode = value; }
        public string Attention { get => _attention; set => _attention = value; }
        public uint RawPage { get => _RawPage; set => _RawPage = value; }
        /// <summary>
        /// Setters replace the whole list reference, so code still holding the old list no longer
        /// sees this node's data.
        /// </summary>
        public List<ResultSet> Value { get => _value; set => _value = value; }
        public int ID { get => _id; set => _id = value; }
        public int IDparent { get => _idParent; set => _idParent = value; }
        public List<Enrty> MeasEntry { get => _MeasEntry; set => _MeasEntry = value; }
        public int MeasCount { get => _MeasCount; set => _MeasCount = value; }
        public List<string> DescriptionMeasPoitn { get => _DescriptionMeasPoitn; set => _DescriptionMeasPoitn = value; }

        public Node()
        {
            // The two lists and five strings start empty rather than null; DescriptionMeasPoitn is
            // not set here and stays null until assigned.
            _value = new List<ResultSet>();
            _MeasEntry = new List<Enrty>();
            _name = "";
            _city = "";
            _address = "";
            _zipCode = "";
            _attention = "";
        }
    }
}
