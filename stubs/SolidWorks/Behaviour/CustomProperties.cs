// Stand-in for the SolidWorks API (a CAD system, not rebuilt): custom properties of a stand-in
// document, shared by SolidWorks and the Document Manager. A property's value may contain
// $PRP:"name", which resolves against the same set and then the file's properties.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;

namespace SolidWorks.StandIn
{
    /// <summary>
    /// Property types by word. The number for a type is the enum value named after it
    /// (swCustomInfoText, swDmCustomInfoText …) where the stand-in's enums name it, else these
    /// fallbacks.
    /// </summary>
    internal static class PropertyTypes
    {
        private static readonly (string Word, int Code)[] Fallback =
        {
            ("Unknown", 0), ("Text", 1), ("Number", 2), ("Double", 4), ("YesOrNo", 8), ("Date", 16),
        };

        private static string Word(string word) =>
            string.Equals(word, "YesNo", StringComparison.OrdinalIgnoreCase) ? "YesOrNo"
            : Fallback.FirstOrDefault(f => string.Equals(f.Word, word, StringComparison.OrdinalIgnoreCase)).Word ?? "Text";

        private static int Code<TEnum>(string prefix, string word) where TEnum : struct, Enum
        {
            word = Word(word);
            return Enum.TryParse<TEnum>(prefix + word, out var value)
                ? Convert.ToInt32(value)
                : Fallback.First(f => f.Word == word).Code;
        }

        private static string FromCode<TEnum>(string prefix, int code) where TEnum : struct, Enum
        {
            var name = Enum.GetValues<TEnum>().Where(v => Convert.ToInt32(v) == code)
                .Select(v => v.ToString()).FirstOrDefault(n => n.StartsWith(prefix, StringComparison.Ordinal));
            if (name != null)
            {
                return Word(name.Substring(prefix.Length));
            }
            return Fallback.Where(f => f.Code == code).Select(f => f.Word).FirstOrDefault() ?? "Text";
        }

        public static int ToSolidWorks(string word) => Code<swCustomInfoType_e>("swCustomInfo", word);
        public static string FromSolidWorks(int code) => FromCode<swCustomInfoType_e>("swCustomInfo", code);
        public static SwDmCustomInfoType ToDocumentManager(string word) => (SwDmCustomInfoType)Code<SwDmCustomInfoType>("swDmCustomInfo", word);
        public static string FromDocumentManager(SwDmCustomInfoType type) => FromCode<SwDmCustomInfoType>("swDmCustomInfo", (int)type);
    }

    /// <summary>
    /// One set of custom properties: the file's, or one configuration's.
    /// </summary>
    internal class PropertySet
    {
        private readonly Func<List<PropertyEntry>> _entries;
        private readonly Func<List<PropertyEntry>> _fileEntries;
        private readonly Action _changed;

        public PropertySet(Func<List<PropertyEntry>> entries, Func<List<PropertyEntry>> fileEntries, Action changed)
        {
            _entries = entries;
            _fileEntries = fileEntries;
            _changed = changed ?? (() => { });
        }

        public List<PropertyEntry> Entries => _entries();

        public PropertyEntry Find(string name) =>
            Entries.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

        public string[] Names => Entries.Select(p => p.Name).ToArray();

        /// <summary>Adds a property; an existing one is replaced only when replace is true.</summary>
        public bool Add(string name, string type, string value, bool replace)
        {
            if (string.IsNullOrWhiteSpace(name) || value == null)
            {
                return false;
            }
            var existing = Find(name);
            if (existing != null && !replace)
            {
                return false;
            }
            if (existing != null)
            {
                Entries.Remove(existing);
            }
            Entries.Add(new PropertyEntry { Name = name, Type = type, Value = value });
            _changed();
            return true;
        }

        public bool Set(string name, string value)
        {
            var existing = Find(name);
            if (existing == null || value == null)
            {
                return false;
            }
            existing.Value = value;
            _changed();
            return true;
        }

        public bool Delete(string name)
        {
            var existing = Find(name);
            if (existing == null)
            {
                return false;
            }
            Entries.Remove(existing);
            _changed();
            return true;
        }

        /// <summary>The value with each $PRP:"name" replaced by that property's value.</summary>
        public string Resolve(string value)
        {
            const string marker = "$PRP:\"";
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            var start = value.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
            while (start >= 0)
            {
                var end = value.IndexOf('"', start + marker.Length);
                if (end < 0)
                {
                    break;
                }
                var name = value.Substring(start + marker.Length, end - start - marker.Length);
                var linked = Find(name) ?? _fileEntries()?.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
                var replacement = linked?.Value ?? string.Empty;
                value = value.Remove(start, end + 1 - start).Insert(start, replacement);
                start = value.IndexOf(marker, start + replacement.Length, StringComparison.OrdinalIgnoreCase);
            }
            return value;
        }
    }
}
