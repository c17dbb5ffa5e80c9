/*
 * Saves and loads the question and answer pools as XML files through XmlSerializer. Each method
 * builds its path the same way, by appending ".xml" and turning backslashes into the platform's
 * directory separator, so a name saved by one method loads with its matching load method. Only the
 * public read/write list of each type is written, so private state such as the Random or the
 * used-question list is rebuilt by the constructor on load.
 */
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace AvatarQuiz
{
    public class FileControl
    {
        #region Defaults
        const string defaultGzExtension = "gz";
        const string defaultXmlExtension = "xml";
        #endregion  

        /// <summary>
        /// To save a file to the Device
        /// </summary>
        public void SaveQuestions(string filename, Questions myData)
        {
            FileStream myWriter;
            XmlSerializer myDataSerializer;

            // For example "Data\Questions" becomes "Data/Questions.xml" where the separator is
            // '/'.
            string newFile = (filename + ".xml").Replace('\\', Path.DirectorySeparatorChar);
            
            // FileMode.Create replaces an existing file of that name rather than appending to it.
            myWriter = new FileStream(newFile, FileMode.Create, FileAccess.Write);

            myDataSerializer = new XmlSerializer(typeof(Questions));
            myDataSerializer.Serialize(myWriter, myData);
            myWriter.Close();
        }

        public void SaveAnswers(string filename, Answers myData)
        {
            FileStream myWriter;
            XmlSerializer myDataSerializer;

            string newFile = (filename + ".xml").Replace('\\', Path.DirectorySeparatorChar);

            myWriter = new FileStream(newFile, FileMode.Create, FileAccess.Write);

            myDataSerializer = new XmlSerializer(typeof(Answers));
            myDataSerializer.Serialize(myWriter, myData);
            myWriter.Close();
        }

        /// <summary>
        /// To load a file from the Device
        /// </summary>
        public Questions LoadQuestions(string filename)
        {
            FileStream myReader;
            XmlSerializer myDataSerializer;
            XmlReader myXmlReader;

            string newFile = (filename + ".xml").Replace('\\', Path.DirectorySeparatorChar);

            // This instance is replaced by the deserialized object, which XmlSerializer builds
            // through the parameterless constructor.
            Questions myData = new Questions();

            myReader = new FileStream(newFile, FileMode.Open, FileAccess.Read);

            myDataSerializer = new XmlSerializer(typeof(Questions));
            // With XmlResolver set to null the reader does not fetch external DTDs or entities
            // that the file refers to.
            myXmlReader = new XmlTextReader(myReader) { XmlResolver = null };
            myData = (Questions)myDataSerializer.Deserialize(myXmlReader);
            myReader.Close();

            return myData;
        }

        public Answers LoadAnswers(string filename)
        {
            FileStream myReader;
            XmlSerializer myDataSerializer;
            XmlReader myXmlReader;

            string newFile = (filename + ".xml").Replace('\\', Path.DirectorySeparatorChar);

            Answers myData = new Answers();

            myReader = new FileStream(newFile, FileMode.Open, FileAccess.Read);

            myDataSerializer = new XmlSerializer(typeof(Answers));
            myXmlReader = new XmlTextReader(myReader) { XmlResolver = null };
            myData = (Answers)myDataSerializer.Deserialize(myXmlReader);
            myReader.Close();

            return myData;
        }
    }
}
