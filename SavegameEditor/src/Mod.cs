/*
 * Loads a mod's metadata from an XML document. SetXML fills per-language name and description
 * maps, the id, a version string and number, keyed buttons and categories, and adds a "general"
 * category if none was declared. GetName and GetDescription fall back from the requested language
 * to "EN" and then to the first stored entry. SetConfig needs SetXML to have run first, because it
 * only overwrites keys on buttons SetXML created; before that, Buttons is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using SavegameEditor;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;



public class Mod
{
    public string ID;

    public string Version;

    public int VersionNumber;

    public Dictionary<string, string> Name;

    public Dictionary<string, string> Description;

    public Dictionary<string, Category> Categories;

    public bool Selected;

    public String FileName;

    public Dictionary<string, Button> Buttons;

    public Mod(string fileName)
    {
        FileName = fileName;
    }
    /// <summary>
    /// Matches each config button element's text against button IDs and skips unknown IDs. A
    /// matching element with no "key" attribute throws.
    /// </summary>
    public void SetConfig(XElement e)
    {
       foreach (XElement buttonElement in e.Elements("button"))
            {
                if (Buttons.ContainsKey(buttonElement.Value))
                {
                    Buttons[buttonElement.Value].Key = buttonElement.Attribute("key").Value;
                }
            }
    }

    /// <summary>
    /// Lookup order is the requested language, then "EN", then the first key in Name. For example,
    /// with only "DE" stored, GetName("FR") returns the German name. An empty Name map makes the
    /// last step throw.
    /// </summary>
    public string GetName(string lang = "EN")
    {
        if (Name.ContainsKey(lang))
        {
            return Name[lang];
        }
        else if (Name.ContainsKey("EN"))
        {
            return Name["EN"];
        }

        return Name[Name.Keys.ToList()[0]];
    }

    public string GetDescription(string lang = "EN")
    {

        // Unlike GetName, an empty description map returns a localized placeholder from
        // Configuration instead of throwing.
        if(Description.Count == 0)
        {
            return Configuration.GetLang("modapi.nodescription");
        }
        else if (Description.ContainsKey(lang))
        {
            return Description[lang];
        }
        else if (Description.ContainsKey("EN"))
        {
            return Description["EN"];
        }

        return Description[Description.Keys.ToList()[0]];
    }

    public void SetXML(XDocument document)
    {
        // All maps are rebuilt, so calling SetXML again discards earlier names, descriptions and
        // categories rather than merging them.
        Name = new Dictionary<string, string>();
        Description = new Dictionary<string, string>();
        Categories = new Dictionary<string, Category>();

        if (document.Root.Attribute("id") != null)
        {
            ID = document.Root.Attribute("id").Value;
        }

        if (document.Root.Element("name") != null)
        {
            foreach (XElement name in document.Root.Element("name").Elements())
            {
                // Language codes come from the child element names. A repeated language keeps its
                // first value.
                if (!Name.ContainsKey(name.Name.ToString()))
                {
                    Name.Add(name.Name.ToString(), name.Value);
                }
            }
        }

        if(document.Root.Element("description") != null)
        {
            foreach (XElement description in document.Root.Element("description").Elements())
            {
                if (!Description.ContainsKey(description.Name.ToString()))
                {
                    Description.Add(description.Name.ToString(), description.Value);
                }
            }
        }

        if(document.Root.Element("version") != null)
        {
            Version = document.Root.Element("version").Value;
        }

        if (document.Root.Element("versionNumber") != null)
        {
            // int.Parse throws on non-numeric text. When the element is absent, VersionNumber
            // keeps its previous value, which is 0 on a new object.
            VersionNumber = int.Parse(document.Root.Element("versionNumber").Value);
        }

        //Start Buttons
        Buttons = new Dictionary<string, Button>();

        foreach( XElement buttonElement in document.Root.Elements("button"))
        {
            Button ButtonObject = new Button(buttonElement);
            // Dictionary.Add throws if two buttons share an id.
            Buttons.Add(ButtonObject.ID, ButtonObject);
        }
        //End Buttons

        foreach (XElement category in document.Root.Elements("category"))
        {
            string categoryId = category.Attribute("id").Value;

            // Category ids are compared lower-cased, so "Tools" and "tools" collide and only the
            // first is kept. The Category object itself keeps the original casing as its ID.
            if (!Categories.ContainsKey(categoryId.ToLower()))
            {
                //Create namespace in dictionary
                Category cat = new Category(categoryId);
                cat.Name = new Dictionary<string, string>();
                cat.Description = new Dictionary<string, string>();

                if (category.Element("name") != null) {
                    foreach (XElement name in category.Element("name").Elements())//Get the name in different Languages
                    {
                        if (!cat.Name.ContainsKey(name.Name.ToString()))
                        {
                            cat.Name.Add(name.Name.ToString(), name.Value);
                        }
                    }
                }

                if (category.Element("description") != null) {
                    foreach (XElement description in category.Element("description").Elements())//Get the description in different Languages
                    {
                        if (!cat.Description.ContainsKey(description.Name.ToString()))
                        {
                            cat.Description.Add(description.Name.ToString(), description.Value);
                        }
                    }
                }
                Categories.Add(categoryId.ToLower(), cat);
            }
        }

        // This fallback "general" category is created with null Name and Description maps, unlike
        // the categories parsed above.
        if (!Categories.ContainsKey("general"))
        {
            Categories.Add("general", new Category("general")); 
        }
    }

    public class Category
    {
        //Key for a Language
        public Dictionary<string, string> Name;
        public Dictionary<string, string> Description;
        public string ID;

        public Category(string ID)
        {
            this.ID = ID;
        }
    }

    public class Button
    {
        public string Key;
        public string ID;
        public Dictionary<string, string> Name = new Dictionary<string, string>();

        public Button(XElement element)
        {
            try {
                // A missing "standard" attribute leaves Key null, and the exception is swallowed
                // here.
                Key = element.Attribute("standard").Value;
            } catch (Exception) { }
            // Unlike the key, a missing id or name element throws.
            this.ID = element.Element("id").Value;
            foreach (XElement name in element.Element("name").Elements())//Get the name in different Languages
            {
                if (!Name.ContainsKey(name.Name.ToString()))
                {
                    Name.Add(name.Name.ToString(), name.Value);
                }
            }
        }

        /// <summary>
        /// Uses the same fallback order as Mod.GetName: requested language, then "EN", then the
        /// first entry. It throws when Name is empty.
        /// </summary>
        public string GetName(string lang = "EN")
        {
            if (Name.ContainsKey(lang))
            {
                return Name[lang];
            }
            else if (Name.ContainsKey("EN"))
            {
                return Name["EN"];
            }

            return Name[Name.Keys.ToList()[0]];
        }

    }
}
