/*
 * Reads and writes a configuration object of type T as XML with XmlSerializer, and treats any
 * element or attribute that T does not map as an error. When Configuration.xml is read
 * successfully, Deserialize saves it as ConfigurationRestoreCopy.xml. When reading a file ending
 * in Configuration.xml fails, it copies that backup back and then rethrows. Serialize overwrites
 * the target file, and every failure surfaces as a plain Exception naming the type.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout;
using System.Reflection;

namespace Caldaria.WorkOrganizer.DataLayout.Configuration
{
    internal class Configuration<T> : BaseClass, IConfiguration<T>
    {

    #region Constructors
                    
        public Configuration()
            : base()
        {

        }

    #endregion

    #region Public methods
        public T Deserialize(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                
                throw new Exception("Deserialization of the type " + typeof(T).FullName + "  failed. The name of the configuration file name is empty.");
                
            }

            var xmlSerializer = new XmlSerializer(typeof(T));
            // Both handlers throw, and Deserialize runs inside the try below, so an unknown node
            // or attribute leads to the restore-and-rethrow path instead of being ignored.
            xmlSerializer.UnknownNode += SerializerUnknownNode;
            xmlSerializer.UnknownAttribute += SerializerUnknownAttribute;
 
            // The stream opens outside the try, so a missing file throws straight from FileStream
            // without triggering the restore.
            using (var fileStream = new FileStream(fileName, FileMode.Open))
            {
                
    	        try
				{
                    var ret = (T)xmlSerializer.Deserialize(fileStream);
                    // Closes the file before the copy below reads it; the using block's later
                    // dispose is then a no-op.
                    fileStream.Dispose();

                    try
                    {
                        // The backup is taken only when the name is exactly Configuration.xml,
                        // relative to the current directory; a failed copy is ignored so the read
                        // result is still returned.
                        if (fileName == "Configuration.xml")
                        {
                            File.Copy("Configuration.xml", "ConfigurationRestoreCopy.xml", true);
                        }
                    }
                    catch
                    {

                    }

					return ret;
				}
				catch (Exception e)
				{
                    // The stream on fileName is closed before restoring; a failed copy is
                    // swallowed so the original error still surfaces.
                    fileStream.Dispose();
                    try
                    {
                        // This matches any path ending in Configuration.xml, while the restore
                        // always writes Configuration.xml in the current directory.
                        if (fileName.EndsWith("Configuration.xml"))
                        {
                            if (File.Exists("ConfigurationRestoreCopy.xml"))
                            {
                                File.Copy("ConfigurationRestoreCopy.xml", "Configuration.xml", true);
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }

		            // The reported path joins the executing assembly's directory with fileName,
		            // e.g. C:\App and Configuration.xml give "C:\App/Configuration.xml/".
		            throw new Exception("Deserialization of the type " + typeof(T).FullName + "  failed. Error mesage: /" + e.Message + "/. Check the file: / " + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/" + fileName + "/");
				}
	        }
        }

        protected void SerializerUnknownNode(object sender, XmlNodeEventArgs e)
        {
			// XmlSerializer raises this for an element T does not map, and the throw aborts the
			// whole Deserialize call.
			throw new Exception("Deserialization of the type " + typeof(T).FullName + "  failed. Unknown Node:  " + e.Name + " :   " + e.Text);
        }
            
        protected void SerializerUnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            var attr = e.Attr;

			throw new Exception("Deserialization of the type " + typeof(T).FullName + "  failed. Unknown attribute:  " + attr.Name + " :   " + attr.Value);
        }

        public void Serialize(T configuration, string fileName)
        {

            // check if arguments are ok
            if (configuration == null)
            {
                throw new Exception("Serialization of the type " + typeof(T).FullName + " failed. The application configuration is null.");
            }

            if (String.IsNullOrEmpty(fileName))
            {
                throw new Exception("Serialization of the type " + typeof(T).FullName + "  failed. The name of the configuration file name is empty.");
            }

            var xmlSerializer = new XmlSerializer(typeof(T));

            // StreamWriter creates the file or truncates an existing one before serialization
            // starts.
            using (TextWriter textWriter = new StreamWriter(fileName))
            {
                try
                {
                    xmlSerializer.Serialize(textWriter, configuration);
                }
                catch (Exception e)
                {
                    // Only the inner message is kept; the caught exception is not attached as
                    // InnerException.
                    throw new Exception("Serialization of the type " + typeof(T).FullName + "  failed. Error mesage: /" + e.Message + "/. Check the file name: /" + fileName + "/");
                }
            }
        }

    #endregion

    }
}
