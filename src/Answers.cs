/*
 * Holds the answer pool for every question and returns four answers for a given question in random
 * order. The list is a public read/write property so XmlSerializer can load and save it, while the
 * private Random is created fresh by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AvatarQuiz
{
    public class Answers
    {
        private List<Answer> theAnswers;

        public List<Answer> TheAnswers
        {
            get
            {
                return theAnswers;
            }
            set
            {
                theAnswers = value;
            }
        }

        private Random random;

        public Answers()
        {
            theAnswers = new List<Answer>();
            random = new Random();
        }

        public List<Answer> GetAnswers(string questionID)
        {
            List<Answer> ans = new List<Answer>();
            List<Answer> answers = new List<Answer>();
            
            // Pull out 4 Answers of the Question
            foreach (Answer s in theAnswers)
            {
                if (s.QuestionID == questionID)
                {
                    ans.Add(s);
                }

                if (ans.Count == 4)
                    break;
            }

            int counter;

            while (answers.Count < 4)
            {
                // Picks a random index among the remaining matches and moves that answer across,
                // which shuffles the first four matches; e.g. with A,B,C,D, picking 2 and then 0
                // gives C then A.
                counter = random.Next(0, ans.Count);
                answers.Add(ans[counter]);
                ans.RemoveAt(counter);                
            } 

            return answers;
        }
    }
}
