/*
 * Holds the question pool and picks a random question whose ID is not in the used list.
 * TheQuestions is the public list that XmlSerializer reads and writes. The Random and the used-ID
 * list are private and set up by the constructor. ResetUsedQuestions empties the used list so
 * every question can be picked again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AvatarQuiz
{
    public class Questions
    {
        private List<Question> theQuestions;
        public List<Question> TheQuestions
        {
            get
            {
                return theQuestions;
            }
            set
            {
                theQuestions = value;
            }
        }

        private Random random;
        private List<string> usedQuestions;

        public Questions()
        {
            theQuestions = new List<Question>();
            random = new Random();
            usedQuestions = new List<string>();
        }

        public Question GetRandomQuestion()
        {
            int counter;
            bool done = false;
            bool matched = false;

            counter = random.Next(0, theQuestions.Count);

            // Each pass checks the candidate against the used IDs. On the first match it draws a
            // new index and starts the scan over, and the loop ends only after a full scan finds
            // no match. With no used IDs the first draw is returned.
            while (!done)
            {
                done = true;
                foreach(string s in usedQuestions)
                {
                    if (theQuestions[counter].QuestionID == s)
                    {
                        // Matched used Question
                        done = false;
                        matched = true;
                    }

                    if (matched)
                    {
                        // Calculate new question to test, and check it against the whole list again
                        counter = random.Next(0, theQuestions.Count);

                        matched = false;
                        break;
                    }
                    else
                    {
                        done = true;
                    }
                }
            }

            return theQuestions[counter];
        }

        public void ResetUsedQuestions()
        {
            usedQuestions = new List<string>();
        }
    }

    
}
