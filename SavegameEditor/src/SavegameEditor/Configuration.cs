/*
 * Holds the editor's settings and translated interface texts in static state shared by the whole
 * program. Load must run first: it fills the built-in defaults, reads each .lang file and its
 * matching .png icon from the langs folder, then overrides settings from config.dat and picks the
 * current and fallback languages. Get and GetInt look in the loaded settings and then the
 * defaults. GetLang looks in the current language and then the fallback. Save writes only the
 * loaded or changed settings back to config.dat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using UnityEngine;

namespace SavegameEditor {
    public class Configuration {
        /// <summary>
        /// Full path of the working directory; Load appends "/" so that the joins with "langs/" and
        /// "config.dat" form valid paths.
        /// </summary>
        public static string ProgramPath = Path.GetFullPath("."); 

        /// <summary>
        /// Data holds values from config.dat and Set, Standard holds defaults used when a key is
        /// absent from Data; all keys are stored lowercase.
        /// </summary>
        protected static Dictionary<string, string> Data;
        protected static Dictionary<string, string> Standard;
        public static Language CurrentLanguage;
        protected static Language StandardLanguage;
        public static Dictionary<string, Language> Languages;

        /// <summary>
        /// Returns 0 when the key is in neither dictionary, when its text is not an integer, or
        /// when Load has not yet created the dictionaries, since every exception is caught.
        /// </summary>
        public static int GetInt(string key) {
            key = key.ToLower();
            try {
                if (!Data.ContainsKey(key)) return int.Parse(Standard[key]);
                return int.Parse(Data[key]);
            } catch (Exception) {
                return 0;
            }
        }

        /// <summary>
        /// Same lookup order as GetInt, falling back to an empty string on any failure.
        /// </summary>
        public static string Get(string key) {
            key = key.ToLower();
            try {
                if (!Data.ContainsKey(key)) return Standard[key];
                return Data[key];
            } catch (Exception) {
                return string.Empty;
            }
        }

        public static void Set(string key, string value) {
            key = key.ToLower();
            if (Data.ContainsKey(key)) Data[key] = value;
            else Data.Add(key, value);
        }

        public static void Set(string key, int value) {
            key = key.ToLower();
            // Stores the number as text, e.g. 5 becomes "5", so GetInt can parse it back.
            Set(key, string.Empty + value);
        }

        public static string GetLang(string key) {
            key = key.ToLower();
            if (CurrentLanguage == null) return "No language selected";
            string r = CurrentLanguage.GetString(key);
            // A stored empty text counts as missing, so it also falls back to the standard
            // language.
            if (r == string.Empty && StandardLanguage != null) r = StandardLanguage.GetString(key);
            if (r == string.Empty) r = "#MISSING TEXT";
            return r;
        }

        public static void StandardConfiguration() {
            // Guarded so a repeated Load does not Add "savepath" twice, which would throw.
            if (Standard == null) {
                Standard = new Dictionary<string, string>();
                Standard.Add("savepath", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"Low\SKS\TheForest\");
            }
        }

        public static ResultCode Load() {
            StandardConfiguration();
            Data = new Dictionary<string, string>();
            Languages = new Dictionary<string, Language>();

            if (!ProgramPath.EndsWith("/")) ProgramPath += "/";

            if (Directory.Exists("langs")) {
                string[] Files = Directory.GetFiles(ProgramPath + "langs");

                List<string> IconFiles = new List<string>();
                List<string> LangFiles = new List<string>();

                for (int i = 0; i < Files.Length; i++) {
                    // Strips the folder prefix and extension, e.g. "langs/german.lang" becomes the
                    // language name "german".
                    string s = Files[i].Replace(ProgramPath + "langs/", string.Empty);
                    if (Files[i].EndsWith(".lang")) {
                        s = s.Substring(0, s.Length - 5);
                        LangFiles.Add(s);
                    }
                    if (Files[i].EndsWith(".png")) {
                        s = s.Substring(0, s.Length - 4);
                        IconFiles.Add(s);
                    }
                }

                const int IconWidth = 36;
                const int IconHeight = 26;
                for (int i = 0; i < LangFiles.Count; i++) {
                    Texture2D Icon = null;
                    // An icon is only read when a .png with the same base name exists.
                    if (IconFiles.Contains(LangFiles[i])) {
                        try {
                            Texture2D Ic = new Texture2D(IconWidth, IconHeight, TextureFormat.RGB24, true);
                            Ic.LoadImage(File.ReadAllBytes(ProgramPath + "langs/" + LangFiles[i] + ".png"));
                            // Forces the size to 36x26 so the pixel loop below can index exactly
                            // IconWidth*IconHeight pixels.
                            if (Ic.width != IconWidth || Ic.height != IconHeight) {
                                Ic.Resize(IconWidth, IconHeight);
                                Ic.Apply();
                            }
                            Icon = Ic;
                        } catch (Exception) {
                            // Ignore
                        }
                    }
                    // A missing or unreadable icon becomes a blank texture so every language still
                    // gets one.
                    if (Icon == null) Icon = new Texture2D(IconWidth, IconHeight, TextureFormat.RGB24, true);
                    Color[] Cols = Icon.GetPixels(0, 0, IconWidth, IconHeight);
                    for (int x = 0; x < IconWidth; x++) {
                        for (int y = 0; y < IconHeight; y++) {
                            // GetPixels starts at the bottom row, so this flips y to make y=0 the
                            // top row.
                            int PIndex = (IconHeight - y - 1) * IconWidth + x;
                            // Lightens rows 1 to 13 from the top, except the outer columns, toward
                            // white by (14-y)/28: y=1 gives 13/28, about 0.46, and y=13 gives
                            // 1/28, about 0.04, a highlight fading downward.
                            if (x >= 1 && x <= IconWidth - 2 && y >= 1 && y <= 13) {
                                Cols[PIndex] = Color.Lerp(Cols[PIndex], new Color(1, 1, 1, 1), (14 - y) / 28f);
                            }
                        }
                    }
                    Icon.SetPixels(Cols);
                    Icon.Apply();

                    Language Lang = new Language(Icon, LangFiles[i]);
                    string[] lines = File.ReadAllLines(ProgramPath + "langs/" + LangFiles[i] + ".lang");
                    for (int j = 0; j < lines.Length; j++) {
                        // Splits at the first "=", so values may contain "="; lines without "=" or
                        // starting with it (k is 0) are skipped.
                        int k = lines[j].IndexOf("=");
                        if (k > 0) {
                            Lang.AddString(lines[j].Substring(0, k).Trim().ToLower(), lines[j].Substring(k + 1).Trim());
                        }
                    }

                    Languages.Add(LangFiles[i], Lang);
                }
            } else {
                return ResultCode.ERROR_FILENOTFOUND;
            }

            if (File.Exists("config.dat")) {
                string[] lines = File.ReadAllLines(ProgramPath + "config.dat");
                for (int i = 0; i < lines.Length; i++) {
                    int j = lines[i].IndexOf("=");
                    if (j > 0) {
                        // Entries go through Set, so a later line with the same key overrides an
                        // earlier one.
                        Set(lines[i].Substring(0, j).Trim().ToLower(), lines[i].Substring(j + 1).Trim());
                    }
                }
            }

            string languageName = Get("Language");
            // Without a saved language, the system language picks one; other system languages
            // leave the name empty, which then falls to the standard language.
            if (languageName == string.Empty) {
                if (Application.systemLanguage == SystemLanguage.English) languageName = "english";
                if (Application.systemLanguage == SystemLanguage.German) languageName = "german";
                if (Application.systemLanguage == SystemLanguage.Spanish) languageName = "spanish";
            }
            if (Languages.Count == 0) return ResultCode.ERROR_FILENOTFOUND;
            // English is the fallback when present, otherwise the first key the dictionary
            // returns.
            if (Languages.ContainsKey("english")) StandardLanguage = Languages["english"];
            else {
                StandardLanguage = Languages[Languages.Keys.ToArray()[0]];
            }
            if (Languages.ContainsKey(languageName)) CurrentLanguage = Languages[languageName];
            else CurrentLanguage = StandardLanguage;

            return ResultCode.OK;
        }

        public static void Save() {
            string Text = string.Empty;

            string[] keys = Data.Keys.ToArray();
            // Writes key=value lines joined by CRLF without a trailing newline; defaults in
            // Standard are not written unless they were Set.
            for (int i = 0; i < keys.Length; i++) Text += (i == 0 ? string.Empty : "\r\n") + keys[i] + "=" + Data[keys[i]];

            File.WriteAllText(ProgramPath + "config.dat", Text);
        }

        public class Language {
            protected Dictionary<string, string> Keys = new Dictionary<string, string>();
            public Texture2D Icon;
            public string Name;

            public Language(Texture2D Icon, string Name) {
                this.Name = Name;
                this.Icon = Icon;
            }

            /// <summary>
            /// A repeated key overwrites the earlier value; returning this allows chained calls.
            /// </summary>
            public Language AddString(string key, string value) {
                if (Keys.ContainsKey(key)) Keys[key] = value;
                else Keys.Add(key, value);
                return this;
            }

            /// <summary>
            /// Callers pass lowercase keys, matching the lowercase keys Load stores.
            /// </summary>
            public string GetString(string key) {
                if (Keys.ContainsKey(key)) return Keys[key];
                return string.Empty;
            }
        }
    }
}
