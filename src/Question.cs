/*
 * Holds one quiz question: its text, its category and the ID that links it to its answers in the
 * answer pool and to the used-ID list in Questions. Plain read/write properties let XmlSerializer
 * fill it.
 */
using System.Xml.Serialization;

namespace AvatarQuiz
{
    public class Question
    {
        #region Fields

        private string questionID;
        private string theQuestion;
        private string theCategory;

        #endregion

        #region Properties

        public string QuestionID
        {
            get { return questionID; }
            set { questionID = value; }
        }

        public string TheQuestion
        {
            get { return theQuestion; }
            set { theQuestion = value; }
        }

        public string TheCategory
        {
            get { return theCategory; }
            set { theCategory = value; }
        }

        #endregion
    }
}
