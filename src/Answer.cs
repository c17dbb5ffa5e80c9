/*
 * Holds one answer option: its text, the ID of the question it belongs to, and whether it is the
 * correct one, kept as plain read/write properties that XmlSerializer can fill.
 */
namespace AvatarQuiz
{
    public class Answer
    {
        #region Fields

        private string questionID;
        private string theAnswer;
        /// <summary>
        /// The correct choice is marked on each answer itself; Question has no field for it.
        /// </summary>
        private bool correctAnswer;

        #endregion

        #region Properties

        public string QuestionID
        {
            get { return questionID; }
            set { questionID = value; }
        }

        public string TheAnswer
        {
            get { return theAnswer; }
            set { theAnswer = value; }
        }

        public bool CorrectAnswer
        {
            get { return correctAnswer; }
            set { correctAnswer = value; }
        }
        
        #endregion
    }
}
