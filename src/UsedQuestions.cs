using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Microsoft.Xna.Framework.Storage;

namespace AvatarQuiz
{
    /// <summary>
    /// Holds the IDs of questions already asked, persisted one per line in usedquestions.dat.
    /// </summary>
    public class UsedQuestions
    {
        /// <summary>
        /// True only after a file was found and read to its end without an exception.
        /// </summary>
        public bool Loaded;
        public List<int> QIDS = new List<int>();

        #region Load and Save

        public void Load(StorageDevice storage_, string titleName_)
        {
            // Cleared before opening storage, so a missing or unreadable file leaves an empty
            // list and Loaded false.
            QIDS = new List<int>();
            Loaded = false;

            try
            {
                using (StorageContainer container = storage_.OpenContainer(titleName_))
                {
                    // Get the path of the save game.
                    string filename = Path.Combine(container.Path, "usedquestions.dat");

                    // Check to see whether the save exists.
                    if (File.Exists(filename))
                    {
                        using (StreamReader reader = new StreamReader(filename))
                        {
                            while (!reader.EndOfStream)
                            {
                                string s = reader.ReadLine();
                                // Save ends the file with a blank line, which marks the end of the
                                // IDs.
                                if (s == "")
                                    break;

                                // A non-numeric line throws. The catch below then keeps only the
                                // IDs read before it.
                                QIDS.Add(int.Parse(s));
                            }
                        }

                        Loaded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                //something went wrong, log it and continue playing
                Trace.WriteLine(ex.Message + ": " + DateTime.Now);
            }
        }

        /// <summary>
        /// Save the used question ids, one per line.
        /// </summary>
        /// <param name="storage_"></param>
        /// <param name="titleName_"></param>
        public void Save(StorageDevice storage_, string titleName_)
        {
            try
            {
                // Open a storage container.
                using (StorageContainer container = storage_.OpenContainer(titleName_))
                {
                    // Get the path of the save game.
                    string filename = Path.Combine(container.Path, "usedquestions.dat");

                    // StreamWriter replaces any previous file contents.
                    using (StreamWriter writer = new StreamWriter(filename))
                    {
                        foreach (int q in QIDS)
                        {
                            writer.WriteLine(q);
                        }

                        // This terminating blank line is what Load stops on.
                        writer.WriteLine();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ": " + DateTime.Now);
            }
        }


        #endregion

    }

} // AvatarQuiz
