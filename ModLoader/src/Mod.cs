/*
 * Mod holds one mod's metadata and its patch requests, and SetXML fills them from an XML manifest.
 * SetXML first replaces every collection, then reads localized names and descriptions, version
 * text and number, and categories. It then turns each injectInto, addInto, addClass and addField
 * element into a typed entry in its list. Module is not set here, and a second SetXML call
 * discards what the first one parsed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Forms;
using Mono.Cecil;

namespace ModLoader
{
    public class Mod
    {
        public string ID;
        public string Version;
        public int VersionNumber;
        public List<InjectInto> InjectIntos;
        public List<AddInto> AddIntos;
        public List<AddClass> AddClasses;
        public List<AddField> AddFields;
        /// <summary>
        /// Keys are the child element names under name, so a name element holding an en child with
        /// text Foo gives Name["en"] = "Foo".
        /// </summary>
        public Dictionary<string, string> Name;
        public Dictionary<string, string> Description;
        /// <summary>
        /// Keyed by the lower-cased category id, while Category.ID keeps the id exactly as written.
        /// </summary>
        public Dictionary<string, Category> Categories;
        public ModuleDefinition Module;


        public class Category
        {
            public Dictionary<string, string> Name;
            public Dictionary<string, string> Description;
            public string ID;
            public Category(string ID)
            {
                this.ID = ID;
            }
        }

        public Mod(string id)
        {
            ID = id;
        }

        public void SetXML(XDocument document)
        {
            // The lists are new on each call, so parsing twice does not pile up entries from both
            // manifests.
            InjectIntos = new List<InjectInto>();
            AddIntos = new List<AddInto>();
            AddFields = new List<AddField>();
            AddClasses = new List<AddClass>();
            Name = new Dictionary<string, string>();
            Description = new Dictionary<string, string>();
            Categories = new Dictionary<string, Category>();
            if (document.Root.Element("name") != null)
            {
                foreach (XElement lang in document.Root.Element("name").Elements())
                {
                    // If a language appears twice, the first value is kept and later ones are
                    // skipped, rather than Dictionary.Add throwing.
                    if (!Name.ContainsKey(lang.Name.ToString()))
                    {
                        Name.Add(lang.Name.ToString(), lang.Value);
                    }
                }

            }
            if (document.Root.Element("description") != null)
            {
                foreach (XElement lang in document.Root.Element("description").Elements())
                {
                    if (!Description.ContainsKey(lang.Name.ToString()))
                    {
                        Description.Add(lang.Name.ToString(), lang.Value);
                    }
                }
            }
            if (document.Root.Element("version") != null)
            {
                // Version stays at its previous value (null on a fresh Mod) when the element is
                // absent.
                Version = document.Root.Element("version").Value;
            }
            if (document.Root.Element("versionNumber") != null)
            {
                // int.Parse throws FormatException on non-numeric text; without the element,
                // VersionNumber keeps its prior value.
                VersionNumber = int.Parse(document.Root.Element("versionNumber").Value);
            }
            foreach (XElement category in document.Root.Elements("category"))
            {
                // The id attribute is required: without it Attribute returns null and reading
                // Value throws.
                string categoryId = category.Attribute("id").Value;
                // Duplicates are found without regard to case, so after "Tools", a later "tools"
                // category is ignored entirely.
                if (!Categories.ContainsKey(categoryId.ToLower()))
                {
                    Category cat = new Category(categoryId);
                    cat.Name = new Dictionary<string, string>();
                    cat.Description = new Dictionary<string, string>();
                    if (category.Element("name") != null)
                    {
                        foreach (XElement lang in category.Element("name").Elements())
                        {
                            if (!cat.Name.ContainsKey(lang.Name.ToString()))
                            {
                                cat.Name.Add(lang.Name.ToString(), lang.Value);
                            }
                        }
                    }
                    if (category.Element("description") != null)
                    {
                        foreach (XElement lang in category.Element("description").Elements())
                        {
                            if (!cat.Description.ContainsKey(lang.Name.ToString()))
                            {
                                cat.Description.Add(lang.Name.ToString(), lang.Value);
                            }
                        }
                    }
                    Categories.Add(categoryId.ToLower(), cat);
                }
            }
            // This guarantees a "general" key after parsing; if it is added here, its Name and
            // Description stay null.
            if (!Categories.ContainsKey("general"))
            {
                Categories.Add("general",new Category("general"));
            }
            foreach (XElement entry in document.Root.Elements("injectInto"))
            {
                string injectAssembly = entry.Attribute("assembly").Value;
                string injectType = entry.Attribute("type").Value;
                string injectMethod = entry.Attribute("method").Value;
                // All five attributes must be present, and priority must parse as an int, or the
                // whole parse stops with an exception.
                int injectPriority = int.Parse(entry.Attribute("priority").Value);
                string injectCategory = entry.Attribute("category").Value;
                // The element's text becomes the entry's body, and InjectInto also gets this Mod;
                // AddInto below is built without it.
                InjectIntos.Add(new InjectInto(injectAssembly, injectType, injectMethod, injectCategory, injectPriority, entry.Value, this));
            }
            foreach (XElement entry in document.Root.Elements("addInto"))
            {
                string injectAssembly = entry.Attribute("assembly").Value;
                string injectType = entry.Attribute("type").Value;
                string injectMethod = entry.Attribute("method").Value;
                int injectPriority = int.Parse(entry.Attribute("priority").Value);
                string injectCategory = entry.Attribute("category").Value;
                AddIntos.Add(new AddInto(injectAssembly, injectType, injectMethod, injectCategory, injectPriority, entry.Value));
            }
            foreach (XElement entry in document.Root.Elements("addClass"))
            {
                // Only the element text is used; attributes on addClass are not read.
                AddClasses.Add(new AddClass(entry.Value));
            }
            foreach (XElement entry in document.Root.Elements("addField"))
            {
                string injectAssembly = entry.Attribute("assembly").Value;
                string injectType = entry.Attribute("type").Value;
                string value = entry.Value;
                // addField needs assembly and type attributes, and its text is passed on unchanged
                // as the value.
                AddFields.Add(new AddField(injectAssembly, injectType, value));
            }
        }

        public void AddError(string errorKey)
        {
        }

        public void AddWarning(string warningKey)
        {
        }

    }
}
