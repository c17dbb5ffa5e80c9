/*
 * Keeps three lists of Highscore records: scores made on this machine, scores received over the
 * network, and a merged set of both. AddScore and AggregateScores merge by gamer name and keep one
 * entry per gamer, the one with the highest score. They then drop entries with no name, sort
 * highest first and cut each list to MAXSCORES. The lists become newline-separated text through
 * Highscore.Encode for sending, and are written to and read from two text files in a storage
 * container. Callers must fill ReceivedScores before calling AggregateScores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.Diagnostics;
using System.IO;

namespace AvatarQuiz
{
    /// <summary>
    /// This class holds the scores (HighScores objects) send between local and remote computers.
    /// </summary>
    public class HighscoreLists
    {
        /// <summary>
        /// Cap applied at the end of both sort methods; entries past index 249 are removed.
        /// </summary>
        private static int MAXSCORES = 250;

        public enum SortOrder { Descending, Ascending };

        #region Constructors

	    public HighscoreLists()
	    {

	    }
        #endregion

        #region Properties
        /// <summary>
        /// Filled by the caller with decoded network entries before AggregateScores runs; only
        /// ResetScores replaces it in this class.
        /// </summary>
        public List<Highscore> ReceivedScores = new List<Highscore>();
        /// <summary>
        /// Merged local and received scores, one per gamer, kept highest first by
        /// SortAggregatedScores and saved to "remote scores.dat".
        /// </summary>
        public List<Highscore> AggregatedScores = new List<Highscore>();
        /// <summary>
        /// Scores added on this machine, saved to "local scores.dat"; AddScore puts the same
        /// Highscore instance here and in AggregatedScores.
        /// </summary>
        public List<Highscore> LocalScores = new List<Highscore>();
        #endregion
        #region methods
        public void ResetScores()
        {
            // New lists replace the old ones, so a reference taken earlier still sees the old
            // contents.
            this.ReceivedScores = new List<Highscore>();
            this.AggregatedScores = new List<Highscore>();
            this.LocalScores = new List<Highscore>();
        }

        /// <summary>
        /// Takes "a,b" and returns a's share of a+b as a truncated percent, for example "3,1" gives
        /// 75. "0,0" gives 0. Bad numbers make float.Parse throw.
        /// </summary>
        public int CalculatePercent(string stats)
        {
            if (stats != null)
            {
                string[] numbers = stats.Split(',');
                if (numbers.Length != 2)
                    return 0;
                float num1 = float.Parse(numbers[0]);
                float num2 = float.Parse(numbers[1]);
                // The floor of 1 prevents division by zero but also affects small totals:
                // "0.5,0.25" uses a total of 1 and gives 50 rather than 66.
                float total = Math.Max(1f, num1 + num2);
                return (int)((num1 / total) * 100);
            }
            else
                return 0;

        }
        /// <summary>
        /// Checks to see if the score is already in the HighScore list.  If it isn't
        /// then it is added to the list, if it is in the list then the highest score
        /// is stored and the list is resorted
        /// </summary>
        /// <param name="newHighscore">A highscore object</param>
        public void AddScore(Highscore newHighscore)
        {
            // Gamers match by exact, case-sensitive string. An existing entry is replaced only by
            // a strictly higher score; on a tie or a lower score the old record, with its own
            // When, stays.
            bool foundScore = false;
            for (int i = 0; i < this.LocalScores.Count; i++)
            {
                if (this.LocalScores[i].Gamer == newHighscore.Gamer)
                {
                    foundScore = true;
                    if (newHighscore.Score > this.LocalScores[i].Score)
                    {
                        this.LocalScores[i] = newHighscore;
                    }
                    break;
                }
            }
            if (!foundScore)
            {
                this.LocalScores.Add(newHighscore);
            }
            //Now do the same for remote scores
            foundScore = false;
            for (int i = 0; i < this.AggregatedScores.Count; i++)
            {
                if (this.AggregatedScores[i].Gamer == newHighscore.Gamer)
                {
                    foundScore = true;
                    if (newHighscore.Score > this.AggregatedScores[i].Score)
                    {
                        this.AggregatedScores[i] = newHighscore;
                    }
                    break;
                }
            }
            if (!foundScore)
            {
                this.AggregatedScores.Add(newHighscore);
            }

            // Both sorts also remove entries whose Gamer is empty and trim to MAXSCORES, so a new
            // score with an empty name is added above and removed here.
            this.SortLocalScores();
            this.SortAggregatedScores();
        }

        public Highscore BuildHighScore(string gamer, int score, string message, string scoretype)
        {
            // The int score widens to long and When takes local time. IsLocal is true here, while
            // Highscore.Decode leaves it at the default false.
            return new Highscore { Gamer = gamer, IsLocal = true, Score = score, Message = message, ScoreType = scoretype, When = DateTime.Now };
        }

        public string GetLocalScoreAsString()
        {
            // Each entry is followed by "\n", so a non-empty result ends with a newline and an
            // empty list gives "". Splitting it on '\n' yields a trailing empty piece.
            string strList = "";
            for (int i = 0; i < this.LocalScores.Count; i++)
            {
                strList += this.LocalScores[i].Encode();
                strList += "\n";
            }
            return strList;
        }
        public string GetAggregateScoreAsString()
        {
            string strList = "";
            for (int i = 0; i < this.AggregatedScores.Count; i++)
            {
                strList += this.AggregatedScores[i].Encode();
                strList += "\n";
            }
            return strList;
        }

        /// <summary>
        /// Example: a received block split on '\n' ends with an empty piece, Decode rejects it and
        /// its Gamer stays null, so it is appended here and then removed by SortAggregatedScores.
        /// Received entries with Gamer "" never match and are likewise appended, then removed.
        /// </summary>
        public void AggregateScores()
        {
            // Duplicate gamers within ReceivedScores are handled as well: after the first is
            // appended, later ones match it and replace it only with a higher score.
            for (int i = 0; i < this.ReceivedScores.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < this.AggregatedScores.Count; j++)
                {
                    if (this.ReceivedScores[i].Gamer != "")
                    {
                        //if we found the gamer in the current list (AggregatedScores)
                        if (this.ReceivedScores[i].Gamer == this.AggregatedScores[j].Gamer)
                        {
                            //tag it
                            found = true;
                            //If the newest one is the highest, save it.  Otherwise, the one in the list is highest
                            if (this.ReceivedScores[i].Score > this.AggregatedScores[j].Score)
                            {
                                this.AggregatedScores[j] = this.ReceivedScores[i];
                            }
                        }

                    }
                }

                //If we didn't find the preexising, we need to add the new highscore
                if (!found)
                    this.AggregatedScores.Add(this.ReceivedScores[i]);
            }

            this.SortAggregatedScores();
        }

        /// <summary>
        /// Compares every pair (i, j) across the whole list and swaps when the order is wrong for
        /// the requested direction. When all passes are done, a descending list is highest first.
        /// Equal scores are never swapped and there is no tie-break by name. It makes n squared
        /// comparisons, 62,500 for 250 entries.
        /// </summary>
        private void ScoreSort(ref List<Highscore> hsList, SortOrder sortOrder)
        {
            Highscore tmpHsSmall = new Highscore();
            Highscore tmpHs = new Highscore();
            //sort the highest to the top
            for (int i = 0; i < hsList.Count; i++)
            {
                for (int j = 0; j < hsList.Count; j++)
                {
                    if (sortOrder == SortOrder.Descending)
                    {
                        if (hsList[j].Score < hsList[i].Score)
                        {
                            tmpHsSmall = hsList[i];
                            tmpHs = hsList[j];

                            hsList[i] = tmpHs;
                            hsList[j] = tmpHsSmall;
                        }
                    }
                    if (sortOrder == SortOrder.Ascending)
                    {
                        if (hsList[j].Score > hsList[i].Score)
                        {
                            tmpHsSmall = hsList[i];
                            tmpHs = hsList[j];

                            hsList[i] = tmpHs;
                            hsList[j] = tmpHsSmall;
                        }
                    }
                }
            }
        }

        public void SortAggregatedScores()
        {
            //clean junk
            for (int i = 0; i < this.AggregatedScores.Count; i++)
            {
                // After RemoveAt(i), stepping i back re-checks the element that moved into slot i.
                if (this.AggregatedScores[i].Gamer == "")
                {
                    this.AggregatedScores.RemoveAt(i);
                    i--;
                }
                else if (this.AggregatedScores[i].Gamer == null)
                {
                    this.AggregatedScores.RemoveAt(i);
                    i--;
                }
                else if (this.AggregatedScores[i] == null)
                {
                    this.AggregatedScores.RemoveAt(i);
                    i--;
                }
            }

            ScoreSort(ref AggregatedScores, SortOrder.Descending);

            //Now lets Only take note of the top MAXSCORES scores, although we aren't dumping the others
            if (this.AggregatedScores.Count > MAXSCORES)
            {
                // Removes from the end down to index MAXSCORES and leaves exactly 250; with 253
                // entries, indices 252, 251 and 250 are removed.
                for (int i = this.AggregatedScores.Count - 1; i > MAXSCORES - 1; i--)
                {
                    this.AggregatedScores.RemoveAt(i);
                }
            }
        }
        public void SortLocalScores()
        {
            for (int i = 0; i < this.LocalScores.Count; i++)
            {
                // Same removal and index step-back as for aggregated scores, but checking only for
                // the empty name.
                if (this.LocalScores[i].Gamer == "")
                {
                    this.LocalScores.RemoveAt(i);
                    i--;
                }
            }
            ScoreSort(ref LocalScores, SortOrder.Descending);

            //Now lets Only take note of the top MAXSCORES scores, although we aren't dumping the others
            if (this.LocalScores.Count > MAXSCORES)
            {
                for (int i = this.LocalScores.Count - 1; i > MAXSCORES - 1; i--)
                {
                    this.LocalScores.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Return up to space.Length highscores from aggregated list
        /// </summary>
        /// <param name="space">space where to insert highscores</param>
        /// <returns>amount of highscores inserted</returns>
        public int GetHighscores(Highscore[] space)
        {
            // Copies entries highest first, since the list is kept sorted, and sets slots past the
            // count to null. With a space of 5 and 3 scores, slots 3 and 4 become null and 3 is
            // returned; an empty array returns 0.
            int inserted = Math.Min(space.Length, this.AggregatedScores.Count);

            for (int i = 0; i != space.Length; ++i)
            {
                space[i] = (i < inserted) ? this.AggregatedScores[i] : null;
            }

            return inserted;
        }

        /// <summary>
        /// Return up to space.Length highscores from local list
        /// </summary>
        /// <param name="space">space where to insert highscores</param>
        /// <returns>amount of highscores inserted</returns>
        public int GetLocalHighscores(Highscore[] space)
        {
            // Same filling rule as GetHighscores, applied to LocalScores.
            int inserted = Math.Min(space.Length, this.LocalScores.Count);

            for (int i = 0; i != space.Length; ++i)
            {
                space[i] = (i < inserted) ? this.LocalScores[i] : null;
            }

            return inserted;
        }

        /// <summary>
        /// Appends to the current lists without clearing or sorting them; HighScoreComponent's
        /// DoLoad path calls ResetScores first. Missing files are skipped and still return true;
        /// any exception is traced and returns false.
        /// </summary>
        public bool Load(StorageDevice storage_, string titleName_)
        {
            try
            {
                using (StorageContainer container = storage_.OpenContainer(titleName_))
                {
                    string filename = Path.Combine(container.Path, "remote scores.dat");
                    if (File.Exists(filename))
                    {
                        using (StreamReader reader = new StreamReader(filename))
                        {
                            while (!reader.EndOfStream)
                            {
                                string line = reader.ReadLine();
                                // Save ends each file with a blank line, so reading stops at the
                                // first empty line.
                                if (line == "")
                                    break;

                                Highscore tmpHs = new Highscore();
                                tmpHs.Decode(line);
                                // A line that Decode rejects before it sets Gamer leaves Gamer
                                // null and is skipped.
                                if (tmpHs.Gamer != null)
                                    AggregatedScores.Add(tmpHs);
                            }
                        }
                    }
                    filename = Path.Combine(container.Path, "local scores.dat");
                    if (File.Exists(filename))
                    {
                        using (StreamReader reader = new StreamReader(filename))
                        {
                            while (!reader.EndOfStream)
                            {
                                string line = reader.ReadLine();
                                if (line == "")
                                    break;

                                Highscore tmpHs = new Highscore();
                                tmpHs.Decode(line);
                                if (tmpHs.Gamer != null)
                                    LocalScores.Add(tmpHs);
                            }
                        }
                    }
                }
                return true;
            }
            catch(Exception e)
            {
                Trace.WriteLine(string.Format("{0}: {1}", e.Message, DateTime.Now));
                return false;
            }
        }

        /// <summary>
        /// Each StreamWriter overwrites its file, so each file holds the current list. Any
        /// exception is traced and returns false; if the first file was written before the failure,
        /// it stays written.
        /// </summary>
        public bool Save(StorageDevice storage_, string titleName_)
        {
            try
            {
                using (StorageContainer container = storage_.OpenContainer(titleName_))
                {
                    string filename = Path.Combine(container.Path, "remote scores.dat");
                    using (StreamWriter writer = new StreamWriter(filename))
                    {
                        foreach (Highscore tmpHs in AggregatedScores)
                        {
                            string scoreInfo = tmpHs.Encode();
                            if (scoreInfo != null && scoreInfo != "")
                                writer.WriteLine(scoreInfo);
                        }
                        // This blank line is the end marker at which Load stops.
                        writer.WriteLine();
                    }
                    filename = Path.Combine(container.Path, "local scores.dat");
                    using (StreamWriter writer = new StreamWriter(filename))
                    {
                        foreach (Highscore tmpHs in LocalScores)
                        {
                            string scoreInfo = tmpHs.Encode();
                            if (scoreInfo != null && scoreInfo != "")
                                writer.WriteLine(scoreInfo);
                        }
                        writer.WriteLine();
                    }
                }
                return true;
            }
            catch(Exception e)
            {
                Trace.WriteLine(string.Format("{0}: {1}", e.Message, DateTime.Now));
                return false;
            }
        }
        #endregion
    }
}
