// Stand-in for the phone's IsolatedStorageSettings: the values live in a file in the app's isolated
// store, so Save survives a restart and removing the store removes them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private IsolatedStorageSettings()
        {
        }

        /// <summary>Read from the store on first use, once a run, as on the phone.</summary>
        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (store.FileExists(FileName))
                        {
                            using (Stream stream = store.OpenFile(FileName, FileMode.Open))
                            {
                                foreach (XElement setting in XElement.Load(stream).Elements())
                                {
                                    DataContractSerializer serializer = new DataContractSerializer(Type.GetType(setting.Attribute("Type").Value));
                                    applicationSettings.values[setting.Attribute("Key").Value] = serializer.ReadObject(setting.Elements().First().CreateReader());
                                }
                            }
                        }
                    }
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return this.values[key]; }
            set { this.values[key] = value; }
        }

        public bool Contains(string key)
        {
            return this.values.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return this.values.Remove(key);
        }

        /// <summary>
        /// Only Save writes the file here, whereas Silverlight also saves the settings when the
        /// application closes.
        /// </summary>
        public void Save()
        {
            XElement root = new XElement("Settings");
            foreach (KeyValuePair<string, object> pair in this.values)
            {
                XDocument value = new XDocument();
                using (XmlWriter writer = value.CreateWriter())
                {
                    new DataContractSerializer(pair.Value.GetType()).WriteObject(writer, pair.Value);
                }
                root.Add(new XElement("Setting", new XAttribute("Key", pair.Key), new XAttribute("Type", pair.Value.GetType().AssemblyQualifiedName), value.Root));
            }
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.CreateFile(FileName))
            {
                root.Save(stream);
            }
        }
    }
}
