using System;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Xml.XPath;

namespace Velnelix.Util
{
    /// <summary>
    /// This class contains methods used for parsing and working with XML documents.
    /// </summary>
    public class XmlUtil
    {
        /// <summary>
        /// True if invalid XML has been detected in the {@link #validateBySchema validateBySchema}.
        /// </summary>
        private static bool errorFoundInValidation;

    /// <summary>
    /// Validates an XML file against an XML schema file (Schema version 1.0).
    /// </summary>
    /// <param name="xmlFilePath">Path to the XML file.</param>
    /// <param name="schemaFilePath">Path to the XML schema (Schema version 1.0) file.</param>
    /// <returns>True if the XML is valid, false otherwise.</returns>
        public static bool ValidateBySchema(string xmlFilePath,
            string schemaFilePath)
        {
            // Declared outside the try so the finally block can close the reader even when
            // validation throws part way through.
            XmlReader textReader = null;

            try
            {
                XmlSchemaSet schemas = new XmlSchemaSet();

                // A null target namespace means the namespace is taken from the schema file
                // itself.
                schemas.Add(null, schemaFilePath);
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;
                settings.Schemas = schemas;
                settings.ValidationEventHandler += 
                    new ValidationEventHandler(ValidationEventCallBack);

                // Create the XmlReader object.
                textReader = XmlReader.Create(xmlFilePath, settings);

                // Parse the file. 
                errorFoundInValidation = false;
                while (textReader.Read());
            }
            catch (Exception e)
            {
                // Any exception counts as invalid input; only the three expected exception types
                // are swallowed and turned into a false result.
                errorFoundInValidation = true;

                // Only exceptions that are expected should be catched here;
                // otherwise, it would be easy to miss errors in the code.
                if (!(e is XmlSchemaException ||
                    e is FileNotFoundException ||
                    e is XmlException))
                {
                    // Rethrow keeps the original stack trace; the flag stays true but the caller
                    // never sees the return value.
                    throw;
                }
            }
            finally
            {
                if (textReader != null)
                {
                    textReader.Close();
                }
            }

            // The flag is static, so calls on different threads would share and overwrite each
            // other's result.
            return !errorFoundInValidation;
        }

        /// <summary>
        /// This callback is used in the {@link #validateBySchema validateBySchema}.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Arguments.</param>
        private static void ValidationEventCallBack(object sender, ValidationEventArgs e)
        {
            // Called for each validation error or warning instead of throwing, because a handler
            // is attached to the settings.
            errorFoundInValidation = true;
        }
    }
}
