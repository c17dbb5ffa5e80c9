/*
 * Keeps a list of per-gamer records (gamertag, lifetime score, correct and incorrect counts) and
 * moves it to and from a storage container. Save and Load serialize the whole list as XML.
 * ReadFile and WriteFile use one comma-separated line per record in the order tag, score, correct,
 * incorrect, and WriteFile sorts by score first. Update merges one game's results into the list by
 * gamertag, and UpdateHighScores pushes every record into a high-score component. Each storage
 * method does nothing when the device is null or disconnected, and each swallows any exception.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace AvatarQuiz
{
    public class PlayerStats
    {
        /// <summary>
        /// Load and ReadFile replace this list with a new one, so references to the old list stop
        /// seeing later data.
        /// </summary>
        public List<Record> Records = new List<Record>();

        public void Save(string filename, StorageDevice device, string containerName)
        {
            try
            {
                if (device != null && device.IsConnected)
                {
                    StorageContainer container = device.OpenContainer(containerName);
                    string filepath = Path.Combine(container.Path, filename);
                    // Create truncates, so a shorter XML document replaces the whole file.
                    using (var stream = File.Open(filepath, FileMode.Create))
                    {
                        var serializer = new XmlSerializer(this.Records.GetType());
                        serializer.Serialize(stream, this.Records);
                        stream.Close();
                    }
                    container.Dispose();
                }
            }
            catch (Exception ex)
            {
            }
        }
        public void Load(string filename, StorageDevice device, string containerName)
        {
            try
            {

                if (device != null && device.IsConnected)
                {
                    StorageContainer container = device.OpenContainer(containerName);
                    string filepath = Path.Combine(container.Path, filename);
                    // A missing file leaves Records as it was.
                    if (!File.Exists(filepath))
                    {
                        container.Dispose();
                        return;
                    }
                    using (var stream = File.Open(filepath, FileMode.OpenOrCreate, FileAccess.Read))
                    {
                        this.Records = new List<Record>();
                        var serializer = new XmlSerializer(this.Records.GetType());
                        // Records takes the deserialized list; if deserializing throws, Records
                        // stays as the empty list created just above.
                        this.Records = (List<Record>)serializer.Deserialize(stream);
                        stream.Close();
                    }
                    container.Dispose();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Adds the given counts and score onto each existing record with the same gamertag. If
        /// none matches, the passed record object itself is appended, so later merges change that
        /// object.
        /// </summary>
        public void Update(Record record)
        {
            bool hasEntry = false;
            foreach (Record rec in this.Records)
            {
                if (rec.GamerTag == record.GamerTag)
                {
                    rec.Correct += record.Correct;
                    rec.Incorrect += record.Incorrect;
                    rec.LifeTimeScore += record.LifeTimeScore;
                    hasEntry = true;
                }
            }
            if (!hasEntry)
            {
                this.Records.Add(record);
            }
        }
        /// <summary>
        /// Builds one high-score entry per record, with the counts joined as "correct,incorrect"
        /// and the fixed mode "Normal".
        /// </summary>
        public void UpdateHighScores(ref HighScoreComponent hsc)
        {
            foreach (Record rec in this.Records)
            {
                hsc.AddScore(hsc.HighscoreLists.BuildHighScore(rec.GamerTag, rec.LifeTimeScore, rec.Correct + "," + rec.Incorrect, "Normal"));
            }
        }
        public void ReadFile(string filename, StorageDevice device, string containerName)
        {
            try
            {
                if (device != null && device.IsConnected)
                {
                    StorageContainer container = device.OpenContainer(containerName);
                    string filepath = Path.Combine(container.Path, filename);
                    if (!File.Exists(filepath))
                    {
                        container.Dispose();
                        return;
                    }
                    FileStream stream = File.Open(filepath, FileMode.Open, FileAccess.Read);
                    StreamReader stream_reader = new StreamReader(stream);
                    // Records is cleared before reading, so an error part way through leaves only
                    // the lines read before it.
                    Records = new List<Record>();
                    while (stream_reader.EndOfStream == false)
                    {
                        string rawData = stream_reader.ReadLine();
                        Record data = new Record();
                        string[] splitData = rawData.Split(Convert.ToChar(","));
                        // Reading stops at the first line with fewer than four fields; fields
                        // after the fourth are ignored.
                        if (splitData.Length < 4)
                            break;
                        data.GamerTag = splitData[0];
                        // A field that is not an integer throws here, which ends the read through
                        // the catch below.
                        data.LifeTimeScore = int.Parse(splitData[1]);
                        data.Correct = int.Parse(splitData[2]);
                        data.Incorrect = int.Parse(splitData[3]);
                        Records.Add(data);
                    }
                    stream.Close();
                    stream_reader.Close();
                    container.Dispose();
                }
            }
            catch (Exception ex)
            {
            }
        }
        public void WriteFile(string filename, StorageDevice device, string containerName)
        {
            try
            {
                if (device != null && device.IsConnected)
                {
                    StorageContainer container = device.OpenContainer(containerName);
                    string filepath = Path.Combine(container.Path, filename);
                    // FileMode.Create truncates any existing file, so the file holds exactly the
                    // current records.
                    FileStream stream = File.Open(filepath, FileMode.Create, FileAccess.Write);
                    StreamWriter stream_writer = new StreamWriter(stream);

                    // SortData empties the list it is given, so its sorted result has to be stored
                    // back into Records.
                    Records = SortData(Records);
                    foreach (var record in Records)
                    {
                        string readData = record.GamerTag + "," + record.LifeTimeScore + "," + record.Correct + "," + record.Incorrect;
                        stream_writer.WriteLine(readData);
                    }
                    stream_writer.Close();
                    stream.Close();
                    container.Dispose();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Selection sort by descending LifeTimeScore that empties recs as it goes. Each pass takes
        /// the first record with the highest positive score. When no score is above 0, loc stays 0
        /// and the remaining records come out in their current order. For example, scores 5, 0, 9
        /// come out as 9, 5, 0.
        /// </summary>
        private List<Record> SortData(List<Record> recs)
        {
            // An empty list skips the loop and returns an empty result.
            bool isDone = recs.Count <= 0;
            List<Record> sortedRecs = new List<Record>();
            while (isDone == false)
            {
                int highScore = 0;
                int loc = 0;
                for (int i = 0; i < recs.Count; i++)
                    if (recs[i].LifeTimeScore > highScore)
                    {
                        highScore = recs[i].LifeTimeScore;
                        loc = i;
                    }
                Record sortRec = new Record();
                sortRec = recs[loc];
                sortedRecs.Add(sortRec);
                recs.RemoveAt(loc);
                if (recs.Count <= 0)
                    isDone = true;
            }
            return sortedRecs;
        }
    }
    public class Record
    {
        public string GamerTag = "";
        public int LifeTimeScore = 0;
        public int Correct = 0;
        public int Incorrect = 0;
    }
}
