/*
 * Records a method target by assembly, type and method name, together with a category, integer
 * priority and inject string, all set by the constructor.
 */
using System;
using Mono.Cecil;

namespace ModLoader
{
    public class AddInto
    {
        public string Assembly;
        public string Type;
        public string Method;
        public string Category;
        public int Priority;
        public string Inject;
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public MethodDefinition MethodDef;

        public AddInto(string assembly, string type, string method, string category, int priority, string inject)
        {
            Assembly = assembly;
            Type = type;
            Method = method;
            Category = category;
            Priority = priority;
            Inject = inject;
        }
    }
}
