/*
 * Converts model objects to and from JSON with the data-contract serializer, and reads XML into
 * objects with XmlSerializer. Both JSON methods use the same setup: dictionaries are written as
 * plain JSON objects, and the dictionary types are registered as known types. The JSON methods log
 * failures to the console and return null instead of throwing. The XML reader lets exceptions
 * escape to the caller.
 */
using System.Text;
using System.Xml.Serialization;
using UpdateConfigWeb.Model;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Xml;

namespace UpdateConfigWeb.Helpers
{
	public class JsonHelper
	{
		/// <summary>
		/// Serializes the object to serialized JSON string
		/// </summary>
		/// <typeparam name="T">the object should have empty constructor; also need to decorate with 
		//[DataContract] and [DataMember]
		public static string Serialize<T>(T tobject, Encoding encoding) where T:new() 
		{
		    try 
			{
                DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings();
                settings.KnownTypes = new List<Type>() { typeof(Dictionary<string, string>) };
                // Simple dictionary format writes a Dictionary<string,string> as {"key":"value"}
                // rather than as an array of Key/Value objects, which is the shape Deserialize
                // reads back.
                settings.UseSimpleDictionaryFormat = true;
                DataContractJsonSerializer instance = new DataContractJsonSerializer(typeof(T), settings);
				using (MemoryStream ms = new MemoryStream()) 
				{
					// The writer owns the stream and indents with two spaces. It always writes
					// UTF-8, and the bytes are then decoded with the caller's encoding.
					using (XmlDictionaryWriter jw = JsonReaderWriterFactory.CreateJsonWriter(ms, Encoding.UTF8, true, true, "  ")) 
					{
						instance.WriteObject(jw, tobject);
						// Flush pushes any buffered output into the stream before its bytes are
						// taken.
						jw.Flush();
					}

					// MemoryStream.ToArray still works after the owning writer has closed the
					// stream.
					return encoding.GetString(ms.ToArray());
				}
		    }
		    catch (Exception ex) 
			{
                Console.WriteLine(ex.Message);
		    }
		    return null;
		}
		/// <summary>
		/// Deserializes the serialized JSON string to a generic object
		/// </summary>
		public static T Deserialize<T>(string jsonValue, Encoding encoding) where T: class 
		{  	
            DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings();
            // The language dictionary type is also registered so that languagesDictionary can be
            // read back.
            settings.KnownTypes = new List<Type>() { typeof(Dictionary<string, string>), typeof(Dictionary<string, BaseLanguage>)};
            settings.UseSimpleDictionaryFormat = true;
		    // Null or empty input skips parsing and returns null.
		    if (!string.IsNullOrEmpty(jsonValue)) 
			{
                try {
				    using (MemoryStream ms = new MemoryStream(encoding.GetBytes(jsonValue))) 
					{
						DataContractJsonSerializer instance = new DataContractJsonSerializer(typeof(T), settings);
						return (T)instance.ReadObject(ms);
					}
				}
		        catch (Exception ex) 
				{
                    Console.WriteLine(ex.Message);
		        }
            }
            return null;
		}
	}

    public class XmlHelper
    {
        /// <summary>
        /// TargetType sets the serializer's root type, while T is used only to cast the result.
        /// TargetType must therefore be T or a type assignable to it. Malformed XML throws out of
        /// this method.
        /// </summary>
        public T Deserialize<T>(Type TargetType, string serialized, string sName, string sNameSpace, XmlElementEventHandler xmlUnknownElement)
        {
            if (!string.IsNullOrEmpty(serialized))
            {
                XmlSerializer Ser = new XmlSerializer(TargetType);
                if (xmlUnknownElement != null)
                {
                    // The handler is attached before Deserialize runs, so it receives every
                    // element the model doesn't map, as LanguagesParser.xmlUnknownElement expects.
                    Ser.UnknownElement += xmlUnknownElement;
                }
                using (StringReader sr = new StringReader(serialized))
                {
                    return (T)Ser.Deserialize(sr);
                }
            }
            // Null or empty input returns default(T) without creating a serializer.
            return default(T);
        }
    }
}
