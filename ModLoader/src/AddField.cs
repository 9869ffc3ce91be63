/*
 * Holds the assembly, type and field names given to the constructor, while FieldType and
 * StandardValue start null until assigned from outside.
 */
using System;
using Mono.Cecil;

namespace ModLoader
{
    public class AddField
    {
        public string Assembly;
        public string Type;
        public string FieldName;
        public TypeReference FieldType;
        public object StandardValue;

        public AddField(string assembly, string type, string fieldName)
        {
            Assembly = assembly;
            Type = type;
            FieldName = fieldName;
        }
    }
}
