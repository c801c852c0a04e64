/*
 * Answers which language service and which editor Visual Studio has registered for a file
 * extension, and whether an open document window qualifies for the default editor or for a new
 * window. Initialize stores a service provider, which the cache builders later use to find the
 * Visual Studio registry root, so it must be called before any lookup that fills a cache. Registry
 * data is read once into lazily built caches: extension to language-service GUIDs, and extension
 * to editor entries. Frame checks combine the language service of the frame's text buffer with
 * whether the frame shows a code window or text view. Most extension lookups fall back to the text
 * language service or a default text editor when nothing is registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using System.IO;
using Microsoft.Win32;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio;

namespace Devart.ReviewAssistant
{
    // This class provides helper functions for language services.
    public static class VsLanguageServiceUtils
    {
        // Service provider
        private static IServiceProvider _serviceProvider;

        // Dictionary contains language services registered for extensions: <extension, List<languageServiceGuid>>
        private static Dictionary<string, List<Guid>> _langServicesByExt;

        // Dictionary contains editor types registered for extensions: <extension, List<viewGuid, editorGuid, priority>>
        private static Dictionary<string, List<EditorEntry>> _editorTypesByExt;

        // List contains supported user language names
        private static List<string> _supportedUserLanguageName;

        // List contains all supported languages
        private static List<Guid> _allAvailableLangServices;

        /// <summary>
        /// One registered editor for one lowercased extension: its editor GUID, the priority read
        /// from the registry and the logical view chosen for it. A new entry has priority 0 and
        /// empty GUIDs, and GetEditorInfo uses it as the starting candidate.
        /// </summary>
        private sealed class EditorEntry
        {
            private string _extension;
            private Guid _editorType;
            private int _priority;
            private Guid _logicalView;

            public string GetExtension()
            {
                return _extension;
            }

            public void SetExtension(string extension)
            {
                _extension = extension;
            }

            public Guid GetEditorType()
            {
                return _editorType;
            }

            public void SetEditorType(Guid editorType)
            {
                _editorType = editorType;
            }

            public int GetPriority()
            {
                return _priority;
            }

            public void SetPriority(int priority)
            {
                _priority = priority;
            }

            public Guid GetLogicalView()
            {
                return _logicalView;
            }

            public void SetLogicalView(Guid logicalView)
            {
                _logicalView = logicalView;
            }
        }

        // Text Editor
        public static readonly Guid TextEditorType = new Guid("{24782D28-B69F-4BD9-9874-56CC1AE79CA2}");

        // Binary Editor
        public static readonly Guid BinaryEditorType = new Guid("{D77588D9-4CC9-4068-B924-D38D8E99F3FB}");

        // Text language service
        public static readonly Guid TextLanguageServiceGuid = new Guid("{F6819A78-A205-47B5-BE1C-675B3C7F0B8E}");

        // List of extensions that are supported for default editor
        static readonly string[] _supportedExtensions = new string[]
        {
                ".aspx",
                ".asax",
                ".ascx",
                ".ashx",
                ".asmx",
                ".cd",
                ".cdf",
                ".c",
                ".cpp",
                ".cs",
                ".css",
                ".cxx",
                ".dtml",
                ".edmx",
                ".edmxdiagram",
                ".fs",
                ".fsscript",
                ".fsx",
                ".h",
                ".hpp",
                ".htm",
                ".html",
                ".inc",
                ".inl",
                ".js",
                ".licx",
                ".master",
                ".mk",
                ".ps1",
                ".psm1",
                ".rc",
                ".resources",
                ".resw",
                ".sln",
                ".tst",
                ".txt",
                ".ttinclude",
                ".url",
                ".vb",
                ".vsd",
                ".vssscc",
                ".vstemplate",
                ".wsf",
                ".xml",
                ".xsl"
        };

        // Language services registered by name: <languageName, extension>
        static readonly Dictionary<string, string> _extSupportedForNewWnd = new Dictionary<string, string>
        {
            { ".aspx", ".html" },
            { ".accdb", ".html" },
            { ".accde", ".html" },
            { ".adp", ".html" },
            { ".ade", ".html" },
            { ".cd", ".html" },
            { ".cdf", ".html" },
            { ".chm", ".html" },
            { ".dtml", ".html" },
            { ".edmx", ".html" }
        };

        // List of extensions that are supported for default editor via third-party language
        static readonly Dictionary<string, string> _userLanguageKnownExtensions = new Dictionary<string, string>
        {
            { "Batch File", ".bat" },
            { "Visual Basic Script", ".vbs" },
            { "Resource File", ".rc" },
            { "Registry script", ".reg" },
            { "PlainText", ".txt" },
            { "CSS File", ".css" },
            { "Simple Text File", ".tst" }
        };

        // List of language service extensions that support a new window
        static readonly string[] _otherLanguageExtensions = new string[]
        {
            ".xml",
            ".rpt" ,
            ".cfm",
            ".pal",
            ".sdx",
            ".nmake"
        };

        /// <summary>
        /// Fills the cached name list on first access from the name-to-extension table. Each call
        /// then returns a new array, so callers cannot change the cached list through the result.
        /// </summary>
        public static string[] SupportedUserLanguageNames
        {
            get
            {
                if (_supportedUserLanguageName == null)
                {
                    _supportedUserLanguageName = new List<string>();
                    foreach (var name in _userLanguageKnownExtensions.Keys)
                    {
                        _supportedUserLanguageName.Add(name);
                    }
                }
                return _supportedUserLanguageName.ToArray();
            }
        }

        public static Guid XmlLanguageServiceGuid
        {
            get
            {
                List<Guid> xmlLangService = GetLanguageServiceGuidsByExtension(".xml");
                // Takes the last GUID registered for ".xml", the same choice
                // GetLanguageServiceGuidByExtension makes. The text service covers an empty list.
                return xmlLangService.Count > 0 ? xmlLangService[xmlLangService.Count - 1] : TextLanguageServiceGuid;
            }
        }

        /// <summary>
        /// This getter and the next two share one pattern: the first call builds the cache and
        /// later calls return that same instance. Nothing rebuilds a cache afterwards.
        /// </summary>
        private static List<Guid> GetAllAvailableLangServices()
        {
            if (_allAvailableLangServices == null)
                InitAllAvailableLangServices();
            return _allAvailableLangServices;
        }

        private static Dictionary<string, List<Guid>> GetLangServicesByExt()
        {
            if (_langServicesByExt == null)
                InitLangServicesByExt();
            return _langServicesByExt;
        }

        private static Dictionary<string, List<EditorEntry>> GetEditorTypesByExt()
        {
            if (_editorTypesByExt == null)
                InitEditorTypesByExt();
            return _editorTypesByExt;
        }

        // Initialize variables
        public static void Initialize(IServiceProvider srvProvider)
        {
            // The caches are not cleared here, so calling it again with another provider leaves
            // the registry data already read unchanged.
            _serviceProvider = srvProvider;
        }

        // Get editor guids for language extension
        public static Guid GetEditorInfo(string languageExt, bool checkTextView, out Guid viewGuid)
        {
            // Picks the highest-priority editor for the extension. The comparison is strict, so on
            // equal priorities the first entry wins, and entries with priority 0 or less never
            // beat the blank start. If nothing qualifies, both the editor GUID and the view are
            // Guid.Empty. Example: entries of priority 50 (TextView) and 100 (Designer). With
            // checkTextView true the 100 entry fails the view check and 50 is returned. With it
            // false, 100 wins.
            List<EditorEntry> listEditors = GetAllAvailableEditors(languageExt);
            EditorEntry editorInfo = new EditorEntry();
            bool checkPass;

            foreach (EditorEntry ei in listEditors)
            {
                // When checkTextView is set, only entries whose chosen view is TextView or Code
                // may be picked.
                checkPass = !checkTextView || ei.GetLogicalView() == VSConstants.LOGVIEWID_TextView || ei.GetLogicalView() == VSConstants.LOGVIEWID_Code;
                if (editorInfo.GetPriority() < ei.GetPriority()
                    && checkPass)
                {
                    editorInfo = ei;
                }
            }
            viewGuid = editorInfo.GetLogicalView();
            return editorInfo.GetEditorType();
        }

        public static bool IsDefaultEditorSupported(IVsWindowFrame docFrame)
        {
            // Needs both a language service drawn from the _supportedExtensions set and a frame
            // that shows a code window or text view.
            return IsSupportedEditorByLanguage(GetLanguageServiceGuidByFrame(docFrame)) &&
                IsSupportedEditorByType(docFrame);
        }

        public static bool IsDefaultEditorSupported(string languageExt)
        {
            // Exact, case-sensitive string match, so ".CS" is not found while ".cs" is.
            return Array.IndexOf(_supportedExtensions, languageExt) >= 0;
        }

        public static bool IsNewWindowSupported(IVsWindowFrame docFrame)
        {
            // Same frame check as the default-editor test, but the language must be one registered
            // for _otherLanguageExtensions.
            return IsSupportedNewWindowByLanguage(GetLanguageServiceGuidByFrame(docFrame)) &&
                IsSupportedEditorByType(docFrame);
        }

        public static bool IsTextEditor(IVsWindowFrame docFrame)
        {
            // A null frame gives Guid.Empty, so the result is false.
            return GetDocumentEditorTypeGuid(docFrame) == TextEditorType;
        }

        // Get language service guid by extension
        public static Guid GetLanguageServiceGuidByExtension(string languageExt, string filePath)
        {
            bool isRegistered;
            return GetLanguageServiceGuidByExtension(languageExt, filePath, out isRegistered);
        }

        /// <summary>
        /// Returns the last cached GUID when the extension lookup reports it as registered.
        /// Otherwise isRegistered is false and the text service is returned. An unregistered ".xml"
        /// still comes back as registered, because the list lookup flags it that way; the result is
        /// the text GUID with isRegistered true.
        /// </summary>
        public static Guid GetLanguageServiceGuidByExtension(string languageExt, string filePath, out bool isRegistered)
        {
            isRegistered = true;
            bool isExtensionRegistered;
            List<Guid> langServices = GetLanguageServiceGuidsByExtension(languageExt, out isExtensionRegistered);
            // The Count check guards the indexing below against an empty list.
            if (langServices.Count > 0)
            {
                if (isExtensionRegistered)
                    return langServices[langServices.Count - 1];
            }
            isRegistered = false;
            return TextLanguageServiceGuid;
        }

        public static List<Guid> GetLanguageServiceGuidsByExtension(string languageExt)
        {
            bool isRegistered;
            return GetLanguageServiceGuidsByExtension(languageExt, out isRegistered);
        }

        /// <summary>
        /// Cache keys are lowercased, so the key lookup matches only lowercase input. A hit returns
        /// the cached list itself, so changes made by a caller show up in later lookups.
        /// </summary>
        public static List<Guid> GetLanguageServiceGuidsByExtension(string languageExt, out bool isRegistered)
        {
            isRegistered = true;
            if (GetLangServicesByExt().ContainsKey(languageExt))
                return GetLangServicesByExt()[languageExt];

            // Any casing of ".xml" stays flagged as registered even though only the text service
            // is returned.
            if (languageExt.ToLower() != ".xml")
                isRegistered = false;

            List<Guid> defaultResult = new List<Guid>();
            defaultResult.Add(TextLanguageServiceGuid);
            return defaultResult;
        }

        /// <summary>
        /// A null buffer yields the text service. Otherwise the GUID comes from the buffer, and the
        /// call's return code is not checked.
        /// </summary>
        public static Guid GetLanguageServiceGuidByEditor(IVsTextLines docData)
        {
            Guid languageServiceGuid = TextLanguageServiceGuid;
            if (docData != null)
                docData.GetLanguageServiceID(out languageServiceGuid);
            return languageServiceGuid;
        }

        /// <summary>
        /// The name must be a key of _userLanguageKnownExtensions. It maps to an extension, and the
        /// last GUID for that extension is chosen.
        /// </summary>
        public static Guid GetLanguageServiceGuidByName(string languageName)
        {
            List<Guid> langServices = GetLanguageServiceGuidsByName(languageName);
            return langServices.Count > 0 ? langServices[langServices.Count - 1] : TextLanguageServiceGuid;
        }

        public static List<Guid> GetLanguageServiceGuidsByName(string languageName)
        {
            if (_userLanguageKnownExtensions.ContainsKey(languageName))
                return GetLanguageServiceGuidsByExtension(_userLanguageKnownExtensions[languageName]);

            List<Guid> defaultResult = new List<Guid>();
            defaultResult.Add(TextLanguageServiceGuid);
            return defaultResult;
        }

        /// <summary>
        /// Returns Guid.Empty when the frame has no text buffer. That value is then tested against
        /// the supported GUID lists by the frame checks.
        /// </summary>
        public static Guid GetLanguageServiceGuidByFrame(IVsWindowFrame docFrame)
        {
            Guid languageServiceGuid = Guid.Empty;

            IVsTextLines tmpDocData = VsDocumentUtils.GetTextBuffer(docFrame);
            if (tmpDocData != null)
                tmpDocData.GetLanguageServiceID(out languageServiceGuid);

            return languageServiceGuid;
        }

        /// <summary>
        /// Unknown names, including a known name written in different case, give an empty string.
        /// </summary>
        public static string GetLanguageServiceExtension(string languageName)
        {
            if (_userLanguageKnownExtensions.ContainsKey(languageName))
                return _userLanguageKnownExtensions[languageName];
            return string.Empty;
        }

        // Get language service name by GUID
        public static string GetLanguageServiceName(Guid langGuid)
        {
            // Walks the known names in table order and returns the first name whose extension's
            // GUID list holds langGuid. Unregistered extensions report the text service. So if
            // ".bat" has no registration, the text GUID maps back to "Batch File".
            List<Guid> guidsTmp;
            foreach (var item in _userLanguageKnownExtensions)
            {
                guidsTmp = GetLanguageServiceGuidsByExtension(item.Value);
                foreach (var guidTmp in guidsTmp)
                {
                    if (guidTmp == langGuid)
                        return item.Key;
                }
            }
            return string.Empty;
        }

        // Initialize dictionary contains language services registered for extensions
        private static void InitLangServicesByExt()
        {
            // Builds the extension cache in three passes. Earlier passes win because later ones
            // only add missing keys.
            const string UserLanguageKeyName = @"\Languages\Language Services\";
            const string AllLanguagesKeyName = @"\AllLanguages\";
            const string NewProjectTemplatesKeyName = @"\NewProjectTemplates\TemplateDirs\";
            const string VSTemplates = @"\VSTemplates\Item";

            // Reads the Visual Studio registry root through the provider given to Initialize.
            ILocalRegistry2 localRegistry = _serviceProvider.GetService(typeof(SLocalRegistry)) as ILocalRegistry2;
            string rootKey;
            localRegistry.GetLocalRegistryRoot(out rootKey);

            _langServicesByExt = new Dictionary<string, List<Guid>>();

            // First pass: for each known language name, the default value of its Language Services
            // subkey is parsed as a GUID and appended under the lowercased extension.
            using (RegistryKey mainKey = Registry.LocalMachine.OpenSubKey(rootKey + UserLanguageKeyName, false))
            {
                List<Guid> tmp;
                string lowerCaseExt;
                foreach (var item in _userLanguageKnownExtensions)
                {
                    lowerCaseExt = item.Value.ToLower();
                    try
                    {
                        using (RegistryKey userLangKey = mainKey.OpenSubKey(item.Key))
                        {
                            if (userLangKey != null)
                            {
                                if (!_langServicesByExt.TryGetValue(lowerCaseExt, out tmp))
                                {
                                    tmp = new List<Guid>();
                                    _langServicesByExt.Add(lowerCaseExt, tmp);
                                }
                                // A value that is missing or not a GUID throws, and the catch
                                // below skips that name.
                                tmp.Add(new Guid(userLangKey.GetValue(string.Empty) as string));
                            }
                        }
                    }
                    catch { }

                }
            }

            // Second pass: every AllLanguages subkey name is used as an extension key with its
            // default-value GUID. Names already filled by the first pass are kept.
            using (RegistryKey mainKey = Registry.LocalMachine.OpenSubKey(rootKey + AllLanguagesKeyName, false))
            {
                foreach (var itemTmp in mainKey.GetSubKeyNames())
                {
                    try
                    {
                        using (RegistryKey userLangKey = mainKey.OpenSubKey(itemTmp))
                        {
                            if (!_langServicesByExt.ContainsKey(itemTmp.ToLower()))
                            {
                                List<Guid> tmp = new List<Guid>();
                                tmp.Add(new Guid(userLangKey.GetValue(string.Empty) as string));
                                _langServicesByExt.Add(itemTmp.ToLower(), tmp);
                            }
                        }
                    }
                    catch { }
                }
            }

            List<Guid> guidsTmp;
            // Third pass, run only when ".xml" has GUIDs. Each item-template directory's
            // DefaultExtensions list gives extensions that are mapped to a copy of the ".xml" GUID
            // list.
            if (_langServicesByExt.TryGetValue(_otherLanguageExtensions[0], out guidsTmp))
            {
                string otherLangProjPath = rootKey + NewProjectTemplatesKeyName;
                using (RegistryKey subKeys = Registry.LocalMachine.OpenSubKey(otherLangProjPath, false))
                {
                    foreach (var keyName in subKeys.GetSubKeyNames())
                    {
                        using (RegistryKey keySubKey = Registry.LocalMachine.OpenSubKey(otherLangProjPath + keyName + VSTemplates, false))
                        {
                            string fileExtensions = keySubKey.GetValue("DefaultExtensions") as string;
                            if (fileExtensions != null)
                            {
                                string[] exts = fileExtensions.Split(new char[] { ';' });
                                foreach (var item in exts)
                                {
                                    // Example: "xsd; Config" splits into ".xsd" and ".config". The
                                    // "*" wildcard item is skipped, and keys already present are
                                    // kept.
                                    string lowerCaseExt = "." + item.Trim().ToLower();
                                    if (item != "*" && !_langServicesByExt.ContainsKey(lowerCaseExt))
                                        _langServicesByExt.Add(lowerCaseExt, new List<Guid>(guidsTmp));
                                }
                            }
                        }
                    }
                }
            }
        }

        // Initialize dictionary contains editor types registered for extensions
        private static void InitEditorTypesByExt()
        {
            // Each subkey of Editors is named by an editor GUID. Its Extensions values use the
            // extension as value name and the priority as value data.
            const string EditorsKey = @"\Editors";
            const string LogicalViewsKey = @"\LogicalViews";
            const string ExtensionsKey = @"\Extensions";

            ILocalRegistry2 localRegistry = _serviceProvider.GetService(typeof(SLocalRegistry)) as ILocalRegistry2;
            string rootKey;
            localRegistry.GetLocalRegistryRoot(out rootKey);

            using (RegistryKey mainKey = Registry.LocalMachine.OpenSubKey(rootKey + EditorsKey, false))
            {
                _editorTypesByExt = new Dictionary<string, List<EditorEntry>>();
                // Any exception while reading one editor is caught, so the rest of that editor is
                // skipped and the loop continues with the next editor.
                foreach (var item in mainKey.GetSubKeyNames())
                {
                    try
                    {
                        using (RegistryKey editorKey = mainKey.OpenSubKey(item + ExtensionsKey))
                        {
                            // Editors without an Extensions subkey register no extensions.
                            if (editorKey == null)
                                continue;

                            // A subkey name that is not a GUID throws here, and the catch skips
                            // that editor.
                            Guid editorGuid = new Guid(item);

                            foreach (var ext in editorKey.GetValueNames())
                            {
                                // The empty value name is the key's default value, not an
                                // extension, so it is ignored.
                                if (!String.IsNullOrEmpty(ext))
                                {
                                    var editorInfo = new EditorEntry();
                                    editorInfo.SetEditorType(editorGuid);
                                    editorInfo.SetExtension("." + ext.ToLower());
                                    // The cast needs a DWORD value. Any other type throws and
                                    // drops this editor's remaining extensions.
                                    editorInfo.SetPriority((int)editorKey.GetValue(ext));
                                    // The primary view is kept unless the LogicalViews list offers
                                    // a better match below.
                                    editorInfo.SetLogicalView(VSConstants.LOGVIEWID_Primary);

                                    // View preference runs TextView first, then Code, then
                                    // Designer, and falls back to primary when none is listed.
                                    using (RegistryKey viewsKey = mainKey.OpenSubKey(item + LogicalViewsKey))
                                    {
                                        if (viewsKey != null)
                                        {
                                            string[] logicalViews = viewsKey.GetValueNames();
                                            // StrToGuid turns empty value names into Guid.Empty,
                                            // so they match no view.
                                            Guid[] views = Array.ConvertAll<string, Guid>(logicalViews, StrToGuid);
                                            if (Array.IndexOf<Guid>(views, VSConstants.LOGVIEWID_TextView) >= 0)
                                                editorInfo.SetLogicalView(VSConstants.LOGVIEWID_TextView);
                                            else if (Array.IndexOf<Guid>(views, VSConstants.LOGVIEWID_Code) >= 0)
                                                editorInfo.SetLogicalView(VSConstants.LOGVIEWID_Code);
                                            else if (Array.IndexOf<Guid>(views, VSConstants.LOGVIEWID_Designer) >= 0)
                                                editorInfo.SetLogicalView(VSConstants.LOGVIEWID_Designer);
                                        }
                                    }

                                    // Several editors can register one extension. Each one appends
                                    // to that extension's list in the order the registry
                                    // enumerates it.
                                    if (_editorTypesByExt.ContainsKey(editorInfo.GetExtension()))
                                        _editorTypesByExt[editorInfo.GetExtension()].Add(editorInfo);
                                    else
                                        _editorTypesByExt.Add(editorInfo.GetExtension(), new List<EditorEntry>() { editorInfo });

                                }
                            }

                        }
                    }
                    catch { }
                }
            }
        }

        // Initialize list contains languages guid
        private static void InitAllAvailableLangServices()
        {
            // Guards against a second build when this is called directly.
            if (_allAvailableLangServices != null)
                return;

            _allAvailableLangServices = new List<Guid>();

            // Unions the GUIDs of every supported extension, dropping duplicates and keeping
            // first-seen order. Any unregistered extension adds the text service GUID.
            foreach (string ext in _supportedExtensions)
            {
                List<Guid> tmpList = GetLanguageServiceGuidsByExtension(ext);
                foreach (Guid tmpGuid in tmpList)
                {
                    if (!_allAvailableLangServices.Contains(tmpGuid))
                        _allAvailableLangServices.Add(tmpGuid);
                }
            }
        }

        /// <summary>
        /// A registered extension gets its cached list by reference. Otherwise a single text-editor
        /// entry is returned. Null, empty and uppercase extensions take the fallback because cache
        /// keys are lowercase.
        /// </summary>
        private static List<EditorEntry> GetAllAvailableEditors(string extLang)
        {
            List<EditorEntry> allAvailableEditors;

            if (!String.IsNullOrEmpty(extLang)
                && GetEditorTypesByExt().ContainsKey(extLang))
            {
                allAvailableEditors = GetEditorTypesByExt()[extLang];

                return allAvailableEditors;
            }
            else
            {
                allAvailableEditors = new List<EditorEntry>();

                //Default Text Editor
                EditorEntry defaultEditor = new EditorEntry();
                defaultEditor.SetEditorType(TextEditorType);
                defaultEditor.SetLogicalView(VSConstants.LOGVIEWID_TextView);
                // Priority 1 beats the priority-0 start in GetEditorInfo, and the TextView setting
                // passes its view check, so the fallback is chosen whenever nothing else
                // qualifies.
                defaultEditor.SetPriority(1);
                allAvailableEditors.Add(defaultEditor);

                return allAvailableEditors;
            }
        }

        /// <summary>
        /// The frame's editor type comes first. When that is empty, the document data's persist
        /// interface is asked instead.
        /// </summary>
        private static Guid GetDocumentEditorTypeGuid(IVsWindowFrame docFrame)
        {
            if (docFrame == null)
                return Guid.Empty;
            Guid editorType = VsDocumentUtils.GetDocumentEditorTypeGuid(docFrame);
            if (editorType == Guid.Empty)
            {
                IVsPersistDocData persistDoc = VsDocumentUtils.GetDocumentData<IVsPersistDocData>(docFrame);
                if (persistDoc != null)
                    persistDoc.GetGuidEditorType(out editorType);
            }
            return editorType;
        }

        // Fill supported langs
        private static List<Guid> GetSupportedLanguages()
        {
            // Supported languages for the default editor are the union built from
            // _supportedExtensions.
            return GetAllAvailableLangServices();
        }

        // Check supported extensions
        private static bool IsSupportedNewWindowByLanguage(Guid languageServiceGuid)
        {
            // Tests langServiceGuid against the GUIDs of each _otherLanguageExtensions entry. An
            // unregistered entry reports the text service, which then counts as supported. res
            // never changes, so a miss returns false.
            bool res = false;

            foreach (string strExt in _otherLanguageExtensions)
            {
                List<Guid> lst = GetLanguageServiceGuidsByExtension(strExt);
                foreach (var guidTmp in lst)
                {
                    if (guidTmp == languageServiceGuid)
                        return true;
                }
            }

            return res;
        }

        private static bool IsSupportedEditorByLanguage(Guid languageServiceGuid)
        {
            return GetSupportedLanguages().Contains(languageServiceGuid);
        }

        /// <summary>
        /// Either a code window or a plain text view counts as a text-based editor.
        /// </summary>
        private static bool IsSupportedEditorByType(IVsWindowFrame docFrame)
        {
            return (VsDocumentUtils.GetCodeWindow(docFrame) != null) || (VsDocumentUtils.GetTextView(docFrame) != null);
        }

        // Convert string to Guid
        private static Guid StrToGuid(string str)
        {
            // Only empty strings become Guid.Empty. Any other string that is not a GUID throws
            // FormatException, which the editor scan catches.
            if (!String.IsNullOrEmpty(str))
                return new Guid(str);
            return Guid.Empty;
        }
    }
}
