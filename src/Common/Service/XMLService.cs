/*
 * Persists data models as XML files on disk through XmlSerializer, and reads a string from the
 * application settings, through one instance created on first use. Readers create and seed a
 * missing file by calling the writer, then deserialize it. Writers serialize over the file's
 * contents. All three file methods take the same lock and log failures through App.LogError
 * instead of throwing, so callers get a default value or an empty list when reading fails.
 */
namespace WelnoVo.Common.Service
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    public class XMLService
    {
        private static readonly Lazy<XMLService> myLazy = new Lazy<XMLService>(() => { return new XMLService(); });

        public static XMLService Instance
        {
            get
            {
                return myLazy.Value;
            }
        }

        /// <summary>
        /// Serializes every file read and write on this instance. The lock is reentrant, so a
        /// reader can call WriteDataModelToXmlFile while already holding it.
        /// </summary>
        private object myLock = new object();
        private AppSettingsReader myAppSettingsReader = new AppSettingsReader();

        private XMLService()
        {
        }

        public T ReadDataModelFromXmlFile<T>(string theFilePath) where T : new()
        {
            lock (myLock)
            {
                T dataModel = default(T);

                try
                {
                    // A missing file is seeded with a freshly constructed T, which is why T needs
                    // a parameterless constructor. The read below then returns that default model.
                    if (!File.Exists(theFilePath))
                    {
                        File.Create(theFilePath).Close();
                        WriteDataModelToXmlFile(theFilePath, new T());
                    }

                    using (StreamReader sw = new StreamReader(theFilePath))
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                        dataModel = (T)xmlSerializer.Deserialize(sw);
                    }
                }
                catch (Exception ex)
                {
                    App.LogError(ex, "Error reading xml: " + theFilePath);
                }

                // Stays default(T), which is null for reference types, when the file cannot be
                // read or parsed.
                return dataModel;
            }
        }

        public List<T> ReadDataModelListFromXmlFile<T>(string theFilePath, string theXmlRootName) where T : new()
        {
            lock (myLock)
            {
                List<T> dataModelList = new List<T>();

                try
                {
                    if (!File.Exists(theFilePath))
                    {
                        File.Create(theFilePath).Close();
                        WriteDataModelToXmlFile(theFilePath, new List<T>());
                    }

                    using (StreamReader sw = new StreamReader(theFilePath))
                    using (XmlReader reader = XmlReader.Create(sw))
                    {
                        // First tries the caller's root element name, which is marked nullable.
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<T>), GetXMLRootAttribute(theXmlRootName));
                        // A list written by WriteDataModelToXmlFile keeps the serializer's own root
                        if (!xmlSerializer.CanDeserialize(reader)) xmlSerializer = new XmlSerializer(typeof(List<T>));
                        dataModelList = (List<T>)xmlSerializer.Deserialize(reader);
                    }
                }
                catch (Exception ex)
                {
                    App.LogError(ex, "Error reading xml: " + theFilePath);
                }

                // Empty rather than null when reading or parsing fails, since the list is created
                // before the try.
                return dataModelList;
            }
        }

        public void WriteDataModelToXmlFile<T>(string theFilePath, T theDataModel) where T : new()
        {
            lock (myLock)
            {
                try
                {
                    if (!File.Exists(theFilePath))
                    {
                        File.Create(theFilePath).Close();
                    }

                    // StreamWriter truncates any existing content, so the file holds only the
                    // newly serialized model.
                    using (StreamWriter sw = new StreamWriter(theFilePath))
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                        xmlSerializer.Serialize(sw, theDataModel);
                    }
                }
                catch (Exception ex)
                {
                    App.LogError(ex, "Error writing xml: " + theFilePath);
                }
            }
        }

        private XmlRootAttribute GetXMLRootAttribute(string theRootName)
        {
            return new XmlRootAttribute() { ElementName = theRootName, IsNullable = true };
        }

        public string GetAppSettings(string theKey)
        {
            // Reads the key from the configuration's appSettings as a string; AppSettingsReader
            // throws for a missing key, and that exception is not caught here.
            return myAppSettingsReader.GetValue(theKey, typeof(string)).ToString();
        }
    }
}
