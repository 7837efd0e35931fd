using System;
using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Finds font programs that a document does not hold among the TrueType fonts of the system
    /// (the font folders of the machine), by the font name and its variations.
    /// </summary>
    internal class FontProgramsControllerBase
    {
        static Dictionary<string, string> _fontFiles;

        /// <summary>
        /// Returns a TrueType font program for a simple font, or null.
        /// </summary>
        internal virtual Stream GetTrueTypeFontProgram(PdfFont font, string fontName)
        {
            return FindFont(fontName);
        }

        /// <summary>
        /// Returns a TrueType font program for the descendant font of a Type0 font, or null.
        /// </summary>
        internal virtual Stream GetCIDFontProgram(Type0Font font, string fontName)
        {
            return FindFont(fontName);
        }

        /// <summary>
        /// Returns the names a font can have in the system: the name, the name without style suffix and
        /// separators, and for the standard fonts the families that share their metrics.
        /// </summary>
        internal virtual string[] GetFontNameVariations(string fontName)
        {
            List<string> names = new List<string>();
            names.Add(fontName);
            names.Add(fontName.Replace(",", "-"));
            names.Add(fontName.Replace(",", string.Empty).Replace("-", string.Empty).Replace(" ", string.Empty));
            string family = fontName.Split(',', '-')[0];
            string style = fontName.Length > family.Length ? fontName.Substring(family.Length + 1) : string.Empty;
            string[] substitutes;
            switch (family)
            {
                case "Helvetica": substitutes = new string[] { "Arial", "LiberationSans", "NimbusSans", "DejaVuSans" }; break;
                case "Times": substitutes = new string[] { "TimesNewRoman", "LiberationSerif", "NimbusRoman", "DejaVuSerif" }; break;
                case "Courier": substitutes = new string[] { "CourierNew", "LiberationMono", "NimbusMonoPS", "DejaVuSansMono" }; break;
                default: substitutes = new string[] { family }; break;
            }
            if (style == "Roman")
                style = string.Empty;
            foreach (string substitute in substitutes)
            {
                if (style.Length > 0)
                    names.Add(substitute + "-" + style.Replace("Oblique", "Italic"));
                names.Add(substitute + (style.Length > 0 ? "-" + style : string.Empty));
                names.Add(substitute);
            }
            return names.ToArray();
        }

        Stream FindFont(string fontName)
        {
            Dictionary<string, string> files = GetFontFiles();
            foreach (string name in GetFontNameVariations(fontName))
            {
                string path;
                if (files.TryGetValue(name.ToLowerInvariant(), out path))
                    return File.OpenRead(path);
            }
            return null;
        }

        /// <summary>
        /// Returns the TrueType font files of the system by their file names without extension (lower case).
        /// </summary>
        static Dictionary<string, string> GetFontFiles()
        {
            if (_fontFiles == null)
            {
                Dictionary<string, string> files = new Dictionary<string, string>();
                List<string> folders = new List<string>();
                folders.Add(Environment.GetFolderPath(Environment.SpecialFolder.Fonts));
                folders.Add("/usr/share/fonts");
                folders.Add("/usr/local/share/fonts");
                folders.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts"));
                foreach (string folder in folders)
                {
                    if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                        continue;
                    foreach (string file in Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories))
                    {
                        string extension = Path.GetExtension(file).ToLowerInvariant();
                        string key = Path.GetFileNameWithoutExtension(file).ToLowerInvariant();
                        if ((extension == ".ttf" || extension == ".ttc") && !files.ContainsKey(key))
                            files[key] = file;
                    }
                }
                _fontFiles = files;
            }
            return _fontFiles;
        }
    }
}
