/*
 * Models a configuration file read by XmlSerializer and exposes it again as dictionaries for JSON.
 * XML fills the appSettings, languages and customErrors members. Language and error child elements
 * that the serializer doesn't map are collected by LanguagesParser when it is hooked to the
 * UnknownElement event. The dictionary properties are the only data members, so they define the
 * JSON shape; they are built from those lists on first read and then cached. Merge copies a fixed
 * set of user settings from another configuration into this one's settings dictionary.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using UpdateConfigWeb.Helpers;
using System.Runtime.Serialization;

namespace UpdateConfigWeb.Model
{
    class LanguagesParser
    {
        private configuration root;

        /// <summary>
        /// Relies on the root configuration reaching this handler before any language or error
        /// element; otherwise root is still null and the Add calls throw.
        /// </summary>
        public void xmlUnknownElement(object sender, XmlElementEventArgs e)
        {
            configuration theparent = e.ObjectBeingDeserialized as configuration;
            if (theparent != null)
            {
                root = theparent;
            }
            else 
            {
                // A BaseLanguage is created for each <languages> element, so an unknown element
                // here is one of its children. That child's tag name becomes the language name,
                // and the new language is added to the root's list, not to the wrapper. Every
                // listed attribute must be present, because a missing one makes Attributes[...]
                // null.
                if (e.ObjectBeingDeserialized is BaseLanguage)
                {
                    this.root.languages.Add(new BaseLanguage
                    {
                        name = e.Element.Name,
                        code = e.Element.Attributes["code"].Value,
                        culture = e.Element.Attributes["culture"].Value,
                        rtl = e.Element.Attributes["rtl"].Value,
                        date_fmt = e.Element.Attributes["date_fmt"].Value,
                        decimal_point = e.Element.Attributes["decimal_point"].Value,
                        thousand_sep = e.Element.Attributes["thousand_sep"].Value,
                        time_fmt = e.Element.Attributes["time_fmt"].Value
                    });
                }
                else
                {
                    // Each <customErrors> element follows the same pattern: its unknown children
                    // become error entries on the root. Both the redirect and statusCode
                    // attributes are required.
                    if (e.ObjectBeingDeserialized is error)
                    {
                        error err = new error
                        {
                            redirect = e.Element.Attributes["redirect"].Value,
                            statusCode = e.Element.Attributes["statusCode"].Value
                        };
                        root.customErrors.Add(err);
                    }
                }
            }
        }
    }

    [DataContract]
    public class configuration
    {
        [XmlIgnore]
        Dictionary<string, string> _appsettingsvalues;

        [XmlElement()]
        public appSettings appSettings { get; set; }

        [XmlElement()]
        public List<BaseLanguage> languages { get; set; }
        
        [XmlElement()]
        public List<error> customErrors{ get; set; }
        
        /// <summary>
        /// Built once from appSettings.Entries on first read and cached, so later changes to
        /// Entries are not seen; the setter replaces the cache. A repeated or null key makes
        /// Dictionary.Add throw. The JSON name is appSettings.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "appSettings")]
        public Dictionary<string, string> appSettingsDictionary
        {
            get
            {
                if (_appsettingsvalues == null)
                {
                    _appsettingsvalues = new Dictionary<string, string>();
                    if (this.appSettings != null && this.appSettings.Entries != null)
                    {
                        foreach (AppSetting keyvalue in this.appSettings.Entries)
                        {
                            _appsettingsvalues.Add(keyvalue.Key, keyvalue.value);
                        }
                    }
                }
                return _appsettingsvalues;
            }
            set
            {
                _appsettingsvalues = value;
            }
        }

        [XmlIgnore]
        Dictionary<string, string> _customErrors = null;
        /// <summary>
        /// Returns null when there are no error entries, and EmitDefaultValue=false then leaves the
        /// member out of JSON. A null result isn't cached, so the list is checked again on every
        /// read. Entries without a statusCode are dropped, and a repeated statusCode throws.
        /// </summary>
        [DataMember(Name = "customErrors", EmitDefaultValue = false)]
        [XmlIgnore]
        public Dictionary<string, string> customErrorsDictionary
        {
            get
            {
                if((_customErrors == null) && (this.customErrors != null && this.customErrors.Count > 0))
                {
                    _customErrors = new Dictionary<string, string>();
                    foreach (error err in customErrors)
                    {
                        if (err.statusCode != null)
                        {
                            _customErrors.Add(err.statusCode, err.redirect);
                        }
                    }
                }
                return _customErrors;
            }
            set
            {
                _customErrors = value;
            }
        }

        [XmlIgnore]
        Dictionary<string, BaseLanguage> _languages = null;
        /// <summary>
        /// Keyed by language name, so names must be unique, and entries with no name are skipped.
        /// The languages list must be non-null on first read, because the loop doesn't check it.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "languages")]
        public Dictionary<string, BaseLanguage> languagesDictionary
        {
            get
            {
                if (_languages == null)
                {
                    _languages = new Dictionary<string, BaseLanguage>();
                    foreach (BaseLanguage language in languages)
                    {
                        if (language.name != null)
                        {
                            _languages.Add(language.name, language);
                        }
                    }
                }
                return _languages;
            }
            set
            {
                _languages = value;
            }
        }

        /// <summary>
        /// Merge carries across only these settings.
        /// </summary>
        static string[] USER_PROPERTIES = new string[] { "SessionTimeout", "MaxFileUploadSize" };
        /// <summary>
        /// Adds each listed setting that instanceB has and this configuration lacks; values already
        /// present are kept. Example: this has SessionTimeout=20 and instanceB has
        /// SessionTimeout=30 and MaxFileUploadSize=10, so the result keeps 20 and gains
        /// MaxFileUploadSize=10. Changes go only to the cached dictionary, not to
        /// appSettings.Entries.
        /// </summary>
        public void Merge(configuration instanceB)
        {
            if (instanceB != null && instanceB.appSettingsDictionary != null) {
                foreach(string setting in USER_PROPERTIES)
                {
                    if (instanceB.appSettingsDictionary.ContainsKey(setting) && !appSettingsDictionary.ContainsKey(setting))
                    {
                        appSettingsDictionary.Add(setting, instanceB.appSettingsDictionary[setting]);
                    }
                }
            }
        }

    }

    [DataContract]
    public class error
    {
        [DataMember]
        [XmlAttribute]
        public string statusCode { get; set; }
        
        [DataMember]
        [XmlAttribute]
        public string redirect { get; set; }
    }
    
    [DataContract]
    public class BaseLanguage
    {
        /// <summary>
        /// name has no DataMember, so in JSON a language is identified only by its dictionary key.
        /// When read from XML, the parser fills it from the element's tag name.
        /// </summary>
        public string name { get; set; }
        [DataMember]
        [XmlAttribute]
        public string code { get; set; }
        [DataMember]
        [XmlAttribute]
        public string time_fmt { get; set; }
        [DataMember]
        [XmlAttribute]
        public string decimal_point { get; set; }
        [DataMember]
        [XmlAttribute]
        public string thousand_sep { get; set; }
        [DataMember]
        [XmlAttribute]
        public string date_fmt { get; set; }
        [DataMember]
        [XmlAttribute]
        public string culture { get; set; }
        [DataMember]
        [XmlAttribute]
        public string rtl { get; set; }
    }
    
    [DataContract]
    public class appSettings
    {
        /// <summary>
        /// Each &lt;add&gt; element becomes one entry. JSON reaches these only through
        /// appSettingsDictionary.
        /// </summary>
        [XmlElement("add")]
        public AppSetting[] Entries { get; set; }
        
    }
    
    [DataContract]
    public class AppSetting
    {
        [XmlAttribute("key")]
        public string Key { get; set; }
        [XmlAttribute]
        public string value { get; set; }
    }
}
