/*
 * Exposes a fixed set of typed application settings as static properties and resolves each read
 * through a chain of sources: a registry.xml file, then the current user's registry key, then the
 * local machine key when the setting's scope allows, then a coded default. The XML file is parsed
 * once into a dictionary with lowercase keys on the first read, and that dictionary is reused
 * afterwards. Writes go only to the registry and never touch the file, so a value present in the
 * file keeps winning over anything written. Every step of a lookup, including the raw file text,
 * is appended to a shared in-memory log exposed through Log. Typed properties read through strings
 * and write through ToString, and bool and int parsing fall back to the default.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;

namespace MILATOR.Wordvote.Application
{
    public static class SettingsManager
    {
        /// <summary>
        /// Each hive tries this key first. AltRegistryLocation is tried only when this key cannot
        /// be opened, for reads and writes alike. A key that opens but lacks the value does not
        /// trigger the alternate path.
        /// </summary>
        const string RegistryLocation = "Software\\Wordvote";
        const string AltRegistryLocation = "Software\\Wow6432Node\\Wordvote";

        /// <summary>
        /// Grows for the life of the process and is never cleared. Every lookup appends several
        /// lines, and the first file read copies the full registry.xml contents in.
        /// </summary>
        static StringBuilder log = new StringBuilder();

        public static string Log
        {
            get
            {
                return log.ToString();
            }
        }

        /// <summary>
        /// Dumps the whole file into the log between dashed rule lines. An unreadable file only
        /// adds the failure and exception text and does not stop the caller, which then opens the
        /// file again on its own.
        /// </summary>
        private static void AddFileToLog(string filename)
        {
            try
            {
                using (var sr = new StreamReader(filename))
                {
                    AddToLog("reading file contents >>> " + filename);
                    AddToLog("-----------------------\r\n" + sr.ReadToEnd() + "\r\n-----------------------");
                }
            }
            catch (Exception e)
            {
                AddToLog("file open failed: " + filename);
                AddToLog(e.ToString());
            }
        }
        private static void AddToLog(string text)
        {
            log.AppendLine(text);
        }

        /// <summary>
        /// Null until the first lookup and never reset once created. Even when no file was found it
        /// stays as an empty dictionary, so later calls skip the file search and simply miss.
        /// </summary>
        private static Dictionary<string, string> registryXmlDictionary = null;
        /// <summary>
        /// The leading backslash lets this be appended straight onto a directory path with no
        /// separator, so a folder X gives X\registry.xml.
        /// </summary>
        const string registryFileName = "\\registry.xml";

        /// <summary>
        /// Returns the file's value for name, or null when the file is absent, lacks the attribute,
        /// or reading throws. Matching is case-insensitive because both sides are lowercased. The
        /// search order is executable folder, current directory, then startup path; the first file
        /// found is used and the rest are ignored.
        /// </summary>
        private static string ReadFromRegistryXml(string name)
        {
            try
            {
                // The dictionary is assigned before the search, so the search runs at most once
                // per process, even when it ends in the early return below.
                if (registryXmlDictionary == null)
                {
                    registryXmlDictionary = new Dictionary<string,string>();

                    string programFolderDir = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                    string currentDir = Directory.GetCurrentDirectory();
                    string startupDir = System.Windows.Forms.Application.StartupPath;

                    XmlTextReader reader = null;
                    AddToLog("first looking for settings in the "+registryFileName+" file");
                    if (File.Exists(programFolderDir + registryFileName))
                    {
                        AddFileToLog(programFolderDir + registryFileName);
                        reader = new XmlTextReader(programFolderDir + registryFileName);
                        AddToLog(registryFileName + "found at executable path (" + programFolderDir + ")");
                    }
                    else
                    {
                        AddToLog(registryFileName + " not found at executable path (" + programFolderDir + ")");

                        if (File.Exists(currentDir + registryFileName))
                        {
                            AddFileToLog(currentDir + registryFileName);
                            reader = new XmlTextReader(currentDir + registryFileName);
                            AddToLog(registryFileName + "found at current dir (" + currentDir + ")");
                        }
                        else
                        {
                            AddToLog(registryFileName + " not found in current dir (" + currentDir + ")");


                            if (File.Exists(startupDir + registryFileName))
                            {
                                AddFileToLog(startupDir + registryFileName);
                                reader = new XmlTextReader(startupDir + registryFileName);
                                AddToLog(registryFileName + "found at startup path (" + startupDir + ")");
                            }
                            else
                            {
                                AddToLog(registryFileName + " not found at startup path (" + startupDir + ")");
                                AddToLog("now looking for settings in the registry instead");
                                // Returns null for this call only; later calls find the empty
                                // dictionary and log a failed retrieval instead of repeating the
                                // search.
                                return null;
                            }
                        }
                    }

                    // With no resolver the reader does not fetch external resources, such as DTDs,
                    // that the file refers to.
                    reader.XmlResolver = null;

                    // Element names and nesting are ignored: every attribute on every element
                    // becomes an entry. A repeated name overwrites the earlier one, so <a
                    // Radio_Channel="1"/><b RADIO_CHANNEL="2"/> leaves radio_channel = 2.
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                while (reader.MoveToNextAttribute())
                                {
                                    var attributeName = reader.Name.ToLower();
                                    registryXmlDictionary[attributeName] = reader.Value;
                                    AddToLog("read: " + attributeName + "=" + reader.Value);
                                }
                                break;
                        }
                    }

                    // The whole file is loaded before the first lookup below.
                    reader.Close();
                }

                string lowerName = name.ToLower();
                string valueText;
                // A present but empty attribute is returned as an empty string, not null, so it
                // still stops the registry search in the caller.
                if (registryXmlDictionary.TryGetValue(lowerName, out valueText))
                {
                    AddToLog("retreived: " + lowerName + "=" + valueText);
                    return valueText;
                }
                else
                {
                    AddToLog("could not retreive: " + lowerName);
                    return null;
                }
            }
            catch (Exception e)
            {
                // Any failure while opening or parsing lands here. Entries added before the
                // failure remain in the dictionary for later calls.
                AddToLog(e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Treats a value that is absent or whitespace-only as not found. Non-string registry
        /// values come back through ToString, so a DWORD of 5 reads as "5".
        /// </summary>
        private static bool Read(RegistryKey key, string name, ScopeEnum scope, out string value)
        {
            if (key == null)
            {
                value = null;
                return false;
            }

            object valueObject = key.GetValue(name);
            if (valueObject != null)
            {
                value = valueObject.ToString();
                return (string.IsNullOrWhiteSpace(value) == false);
            }
            else
            {
                value = null;
                return false;
            }
        }
        /// <summary>
        /// Resolves a setting as text in a fixed order: registry.xml, then HKCU (main key, else the
        /// Wow6432Node key), then HKLM the same way unless the scope is ThisUser, and finally
        /// defaultValue. Any non-null file value wins outright, even an empty one, while in the
        /// registry only non-blank values count. Unexpected exceptions are logged and also end in
        /// defaultValue.
        /// </summary>
        private static string Read(string name, ScopeEnum scope, string defaultValue)
        {
            string value;
            RegistryKey key = null;

            //
            // look first in the registry.xml file
            //

            string xmlValue = ReadFromRegistryXml(name);
            if (xmlValue != null) return xmlValue;

            try
            {
                //
                // look for the setting in the HKCU part of the registry first
                //

                try
                {
                    AddToLog("reading registry key HKCU\\Software\\Wordvote");
                    // OpenSubKey returns null for a missing key, which sends control to the
                    // alternate path. The catch covers opening that fails outright, such as when
                    // access is denied.
                    key = Registry.CurrentUser.OpenSubKey(RegistryLocation);
                }
                catch (Exception)
                {
                    key = null;
                }

                if (key == null)
                {
                    AddToLog("reading registry key HKCU\\Software\\Wow6432Node\\Wordvote");
                    try
                    {
                        AddToLog("key not found");
                        key = Registry.CurrentUser.OpenSubKey(AltRegistryLocation);
                    }
                    catch (Exception)
                    {
                        AddToLog("key not found");
                    }
                }

                if (key != null)
                {
                    // When the key opens but the value is missing or blank, control falls through
                    // to the scope check rather than returning at once.
                    if (Read(key, name, scope, out value))
                    {
                        AddToLog("found value: " + name + "=" + value);
                        return value;
                    }
                    else
                    {
                        AddToLog("value not found: " + name);
                    }
                }

                //
                // if the scope is user only, don't look in the HKLM part of the registry
                //

                if (scope == ScopeEnum.ThisUser)
                {
                    AddToLog("setting is user level --> don't check HKLM");
                    // The blank check only changes the log text; defaultValue is returned as
                    // passed, including null.
                    if (string.IsNullOrWhiteSpace(defaultValue))
                    {
                        AddToLog("falling back on default value: " + name + "= [BLANK]");
                    }
                    else
                    {
                        AddToLog("falling back on default value: " + name + "=" + defaultValue);
                    }
                    return defaultValue;
                }

                //
                // look for the setting in the HKLM part of the registry as a secondary
                //

                try
                {
                    AddToLog("reading registry key HKLM\\Software\\Wordvote");
                    // Reached only for AllUsers settings whose HKCU lookup found nothing usable.
                    key = Registry.LocalMachine.OpenSubKey(RegistryLocation);
                }
                catch (Exception)
                {
                    key = null;
                }

                if (key == null)
                {
                    AddToLog("key not found");
                    AddToLog("reading registry key HKLM\\Software\\Wow6432Node\\Wordvote");
                    try
                    {
                        key = Registry.LocalMachine.OpenSubKey(AltRegistryLocation);
                    }
                    catch (Exception)
                    {
                        AddToLog("key not found");
                    }
                }

                if (key != null)
                {
                    if (Read(key, name, scope, out value))
                    {
                        AddToLog("found value: " + name + "=" + value);
                        return value;
                    }
                    else
                    {
                        AddToLog("value not found: " + name);
                    }
                }

                //
                // if all else fails, fall back on the default value
                //
                if (string.IsNullOrWhiteSpace(defaultValue))
                {
                    AddToLog("falling back on default value: " + name + "= [BLANK]");
                }
                else
                {
                    AddToLog("falling back on default value: " + name + "=" + defaultValue);
                }
                return defaultValue;

            }
            catch (Exception e)
            {
                AddToLog(e.ToString());
                if (string.IsNullOrWhiteSpace(defaultValue))
                {
                    AddToLog("falling back on default value: " + name + "= [BLANK]");
                }
                else
                {
                    AddToLog("falling back on default value: " + name + "=" + defaultValue);
                }
                return defaultValue;
            }
        }
        /// <summary>
        /// Parses the resolved text with bool.TryParse, which ignores letter case, so "TRUE" works
        /// but "1" or "yes" yields defaultValue. The default is passed down as "True" or "False",
        /// so it parses back unchanged when nothing is stored.
        /// </summary>
        private static bool Read(string name, ScopeEnum scope, bool defaultValue)
        {
            bool value;
            if (bool.TryParse(Read(name, scope, defaultValue.ToString()), out value))
                return value;
            else
                return defaultValue;
        }

        /// <summary>
        /// Same pattern with int.TryParse: "12" gives 12, while "12.0", "abc" or an out-of-range
        /// "99999999999" give defaultValue.
        /// </summary>
        private static int Read(string name, ScopeEnum scope, int defaultValue)
        {
            int value;
            if (int.TryParse(Read(name, scope, defaultValue.ToString()), out value))
                return value;
            else
                return defaultValue;
        }

        private static void Write(RegistryKey key, string name, string value)
        {
            key.SetValue(name, value);
        }

        /// <summary>
        /// Stores value.ToString() as a string value, so true is written as "True" and 2057 as
        /// "2057", which the typed reads parse back. HKCU is always written first, and AllUsers
        /// settings are then also written to HKLM; a failure there leaves the HKCU write in place.
        /// Any exception outside the inner catches ends the call silently.
        /// </summary>
        private static void Write(string name, ScopeEnum scope, object value)
        {
            try
            {
                //
                // first we write to the HKCU section, which isn't always allowed (for different user accounts)
                //
                RegistryKey key;
                try
                {
                    key = Registry.CurrentUser.OpenSubKey(RegistryLocation, true);
                    if (key == null) key = Registry.CurrentUser.CreateSubKey(RegistryLocation);
                }
                catch (Exception)
                {
                    key = null;
                }

                // This fallback has no catch of its own. If it throws, the outer catch returns and
                // the HKLM write is skipped too.
                if (key == null)
                {
                    key = Registry.CurrentUser.OpenSubKey(AltRegistryLocation, true);
                    if (key == null) key = Registry.CurrentUser.CreateSubKey(AltRegistryLocation);
                }

                Write(key, name, value.ToString());

                //
                // if the scope is machine-wide, we write to the HKLM section, which isn't always allowed
                //
                if (scope == ScopeEnum.AllUsers)
                {
                    RegistryKey key2 = null;
                    try
                    {
                        key2 = Registry.LocalMachine.OpenSubKey(RegistryLocation, true);
                        if (key2 == null) key2 = Registry.LocalMachine.CreateSubKey(RegistryLocation);
                    }
                    catch (Exception)
                    {
                        key2 = null;
                    }

                    if (key2 == null)
                    {
                        key2 = Registry.LocalMachine.OpenSubKey(AltRegistryLocation, true);
                        if (key2 == null) key2 = Registry.LocalMachine.CreateSubKey(AltRegistryLocation);
                    }

                    Write(key2, name, value.ToString());

                }

            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Each property below pairs a stored name, a scope and a default. The stored name is
        /// matched case-insensitively against registry.xml attributes and, as given, against
        /// registry value names.
        /// </summary>
        const int Wordpad2KeyboardDefault = 0;
        const string Wordpad2KeyboardSetting = "Wordpad2_Keyboard";
        const SettingsManager.ScopeEnum Wordpad2KeyboardScope = SettingsManager.ScopeEnum.ThisUser;
        /// <summary>
        /// A user-scoped int: reads never consult HKLM and writes go only to HKCU. A missing or
        /// unparsable value gives 0.
        /// </summary>
        public static int Wordpad2Keyboard
        {
            get { return SettingsManager.Read(Wordpad2KeyboardSetting, Wordpad2KeyboardScope, Wordpad2KeyboardDefault); }
            set { SettingsManager.Write(Wordpad2KeyboardSetting, Wordpad2KeyboardScope, value); }
        }


        const bool WebgameInternetDefault = false;
        const string WebgameInternetSetting = "Webgame_Internet";
        const SettingsManager.ScopeEnum WebgameInternetScope = SettingsManager.ScopeEnum.ThisUser;
        /// <summary>
        /// A user-scoped bool defaulting to false; a stored "True" in any letter case turns it on.
        /// </summary>
        public static bool WebgameInternet
        {
            get { return SettingsManager.Read(WebgameInternetSetting, WebgameInternetScope, WebgameInternetDefault); }
            set { SettingsManager.Write(WebgameInternetSetting, WebgameInternetScope, value); }
        }

        const string InterferenceJumpSetting = "Interference_Jump";
        const SettingsManager.ScopeEnum InterferenceJumpScope = SettingsManager.ScopeEnum.AllUsers;
        /// <summary>
        /// A machine-scoped bool whose default of true is written inline. Reads fall back from HKCU
        /// to HKLM, and setting it writes HKCU and then attempts HKLM, so the HKCU copy wins on
        /// that user's later reads.
        /// </summary>
        public static bool InterferenceJump
        {
            get { return SettingsManager.Read(InterferenceJumpSetting, InterferenceJumpScope, true); }
            set { SettingsManager.Write(InterferenceJumpSetting, InterferenceJumpScope, value); }
        }

        const string RadioChannelSetting = "Radio_Channel";
        const SettingsManager.ScopeEnum RadioChannelScope = SettingsManager.ScopeEnum.AllUsers;
        /// <summary>
        /// A machine-scoped int with default 0. As with the other AllUsers settings, a per-user
        /// HKCU value shadows the machine-wide one.
        /// </summary>
        public static int RadioChannel
        {
            get { return Read(RadioChannelSetting, RadioChannelScope, 0); }
            set { Write(RadioChannelSetting, RadioChannelScope, value); }
        }

        const int LocaleIdDefault = 2057;
        const string LocaleIdSetting = "Locale_Lcid";
        const SettingsManager.ScopeEnum LocaleIdScope = SettingsManager.ScopeEnum.AllUsers;
        /// <summary>
        /// A machine-scoped int that reads as 2057 when no source gives a parsable integer.
        /// </summary>
        public static int LocaleId
        {
            get { return SettingsManager.Read(LocaleIdSetting, LocaleIdScope, LocaleIdDefault); }
            set { SettingsManager.Write(LocaleIdSetting, LocaleIdScope, value); }
        }

        /// <summary>
        /// ThisUser limits reads and writes to HKCU; AllUsers reads HKCU then HKLM and writes both.
        /// </summary>
        private enum ScopeEnum { ThisUser, AllUsers }

    }
}
