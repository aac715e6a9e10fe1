using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace SensorTestFramework.Data
{
    /// <summary>
    /// Base of the XML files a station reads: validates a file against a schema, usually embedded
    /// in the caller's assembly, and keeps its root element.
    /// </summary>
    public abstract class XmlValidator
    {
        /// <summary>
        /// The document element of the last file loaded.
        /// </summary>
        protected XElement root;

        public abstract void ValidateAndLoad(string path);

        /// <summary>
        /// Loads the file through a validating reader. Warnings count as errors, so a file outside
        /// the schema's namespace is refused too; every problem is collected with its line and
        /// position and raised together, and root is then left as it was.
        /// </summary>
        protected void TestAgainstSchema(Stream schema, string path)
        {
            bool errors = false;
            XmlReaderSettings rs = new XmlReaderSettings();
            rs.Schemas.Add(null, XmlReader.Create(schema));
            rs.CloseInput = true;
            rs.ValidationType = ValidationType.Schema;
            rs.ValidationFlags |= XmlSchemaValidationFlags.ProcessIdentityConstraints;
            rs.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;

            StringBuilder errorMsg = new StringBuilder();
            rs.ValidationEventHandler += (object o, ValidationEventArgs exc) =>
            {
                errors = true;
                errorMsg.Append($"[Line {exc.Exception.LineNumber}, Position {exc.Exception.LinePosition}] - ");
                errorMsg.AppendLine(exc.Message);
            };

            using (XmlReader xReader = XmlReader.Create(path, rs))
            {
                XElement loaded = XElement.Load(xReader);
                if (errors)
                {
                    throw new InvalidDataException(errorMsg.ToString());
                }
                root = loaded;
            }
        }
    }
}
