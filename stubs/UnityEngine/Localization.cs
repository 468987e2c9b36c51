// Stand-in for the engine's Localization package. The locales are the ones the player names (the
// game's SaverLoader.locale_suffixes); the string tables are assets that are not in the source, so a
// looked-up entry answers with its key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public string Code { get; }
        public LocaleIdentifier(string code) { Code = code; }
        public CultureInfo CultureInfo => new CultureInfo(Code);
        public override string ToString() => Code;
    }

    public class Locale : ScriptableObject
    {
        public LocaleIdentifier Identifier { get; internal set; }
        public int SortOrder { get; internal set; }
        public string LocaleName { get; internal set; }
        public override string ToString() => LocaleName;
    }

    namespace Tables
    {
        public struct TableReference
        {
            public string TableCollectionName { get; set; }
            public static implicit operator TableReference(string name) => new TableReference { TableCollectionName = name };
        }
        public struct TableEntryReference
        {
            public string Key { get; set; }
            public static implicit operator TableEntryReference(string key) => new TableEntryReference { Key = key };
        }
    }

    [Serializable]
    public class LocalizedString
    {
        public Tables.TableReference TableReference { get; set; } = "strings";
        public Tables.TableEntryReference TableEntryReference { get; set; }
        public event Action<string> StringChanged;
        public void SetReference(Tables.TableReference table, Tables.TableEntryReference entry)
        {
            TableReference = table;
            TableEntryReference = entry;
            StringChanged?.Invoke(GetLocalizedString());
        }
        public string GetLocalizedString() => TableEntryReference.Key ?? "";
        /// <summary>
        /// The arguments are ignored and the key comes back unformatted, unlike Unity, which
        /// formats the arguments into the looked-up string.
        /// </summary>
        public string GetLocalizedString(params object[] arguments) => GetLocalizedString();
        public void RefreshString() => StringChanged?.Invoke(GetLocalizedString());
    }

    namespace Components
    {
        /// <summary>Sets its text target to the looked-up entry whenever the reference changes.</summary>
        public class LocalizeStringEvent : MonoBehaviour
        {
            LocalizedString reference;
            public LocalizedString StringReference
            {
                get { if (reference == null) StringReference = new LocalizedString(); return reference; }
                set { reference = value; }
            }
            public void RefreshString() => StringReference.RefreshString();
        }
    }

    namespace SmartFormat.PersistentVariables
    {
        /// <summary>Imported by the game and not used: it holds the namespace.</summary>
        public class VariablesGroupAsset : ScriptableObject { }
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();
        /// <summary>
        /// A code with no matching locale gives null.
        /// </summary>
        public Locale GetLocale(string code) => Locales.FirstOrDefault(l => l.Identifier.Code == code);
    }

    public static class LocalizationSettings
    {
        static Locale selected;
        public static LocalesProvider AvailableLocales { get; } = new LocalesProvider();
        public static event Action<Locale> SelectedLocaleChanged;

        /// <summary>Called by the player with the game's locale codes, in their order.</summary>
        public static void SetLocales(IEnumerable<string> codes)
        {
            AvailableLocales.Locales.Clear();
            foreach (string code in codes)
            {
                string english;
                try { english = new CultureInfo(code).EnglishName; } catch (CultureNotFoundException) { english = code; }
                AvailableLocales.Locales.Add(new Locale { Identifier = new LocaleIdentifier(code), SortOrder = AvailableLocales.Locales.Count, LocaleName = english + " (" + code + ")", name = code });
            }
            selected = AvailableLocales.Locales.FirstOrDefault();
        }

        public static Locale SelectedLocale
        {
            get => selected;
            set { if (selected == value) return; selected = value; SelectedLocaleChanged?.Invoke(value); }
        }
    }
}
