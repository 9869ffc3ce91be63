/*
 * Stores a single type name, set by the constructor.
 */
using System;
using Mono.Cecil;

namespace ModLoader
{
    public class AddClass
    {
        public string Type;

        public AddClass(string type)
        {
            Type = type;
        }
    }
}
