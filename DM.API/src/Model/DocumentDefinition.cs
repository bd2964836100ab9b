/*
 * Describes what the server says a document type looks like. A definition is a name plus key
 * definitions, and each key has a cardinality and a value type. DocumentKey is the id and revision
 * the server returns for a stored document.
 */
using System.Collections.Generic;

namespace DM.API.Model
{
    public class DocumentDefinition
    {
        public string Name { get; set; }
        public List<KeyDefinition> KeyDefinitions { get; set; } = new List<KeyDefinition>();

        public override string ToString()
        {
            // For example, a definition Invoice with one key Amount, SINGLE and NUMBER, prints as
            // "DocumentDefinition[Name: Invoice, Keys: Amount (SINGLE NUMBER)]".
            return $"DocumentDefinition[Name: {Name}, Keys: {string.Join(",", KeyDefinitions)}]";
        }
    }

    public class KeyDefinition
    {
        public string Name { get; set; }
        public Cardinality Cardinality { get; set; }
        public KeyValueType ValueType { get; set; }

        public override string ToString()
        {
            return $"{Name} ({Cardinality} {ValueType})";
        }
    }

    public enum Cardinality
    {
        SINGLE,
        MULTIPLE
    }

    public enum KeyValueType
    {
        STRING,
        NUMBER,
        DATE,
        BOOLEAN
    }

    public class DocumentKey
    {
        public long Id { get; set; }
        public int Revision { get; set; }

        public override string ToString()
        {
            return $"DocumentKey[Id: {Id}, Revision: {Revision}]";
        }
    }
}
