using System;

namespace ModAPI
{
    /// <summary>
    /// Puts a mod method into the category with this id; CreateMod reads the id field.
    /// </summary>
    public class Category : Attribute
    {
        public string id;
    }

    /// <summary>
    /// Orders the mod methods injected into one game method; CreateMod reads the constructor argument.
    /// </summary>
    public class Priority : Attribute
    {
        public Priority(int priority)
        {
        }
    }
}
