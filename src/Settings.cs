/*
 * Holds user settings and moves them between a text line, a network packet and a settings.dat
 * file. Encode joins the eight fields with semicolons, and Decode parses that same order back.
 * Write and Read do the same through a PacketWriter and PacketReader, so their field order must
 * match. Save writes the encoded line and then an empty line. Load decodes each line until it
 * reaches an empty line or the end of the file, and sets Loaded. All of these catch exceptions:
 * they trace the message and return false, or simply return.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using System.Diagnostics;
using Microsoft.Xna.Framework.Net;

namespace AvatarQuiz
{
	/// <summary>
	/// A class that encapsulates all the saved data.
	/// </summary>
	public class Settings
	{
		public float Width = 0;
		public float Height = 0;
        public float SFXVolume = 50F;
        public float MusicVolume = 20F;
        public bool RemoteVibrate = true;
        public string ButtonConfig = "X,Y,A,B";
        /// <summary>
        /// Four x,y pairs separated by '~'; with ButtonConfig this gives one position per button
        /// letter.
        /// </summary>
        public string ButtonPositions = "535,460~685,460~535,605~685,605";
        public bool AIActive = true;
        public bool Loaded = false;
		public string Encode()
		{
            // Produces eight fields, e.g.
            // "0;0;50;20;True;X,Y,A,B;535,460~685,460~535,605~685,605;True". A ';' inside
            // ButtonConfig or ButtonPositions would change the field count that Decode checks.
            return String.Format("{0};{1};{2};{3};{4};{5};{6};{7}", Width, Height, SFXVolume ,MusicVolume ,RemoteVibrate ,ButtonConfig ,ButtonPositions, AIActive);
		}

        public bool Decode(string str)
        {
            try
            {
                if (str == null) return false;
                string[] fields = str.Split(new char[] { ';' });
                // Any line that does not split into exactly eight fields is rejected before any
                // field is changed.
                if (fields.Length != 8) return false;
                // Fields are assigned one by one, so if a parse throws partway through, the fields
                // before it already hold new values when false is returned.
                Width = float.Parse(fields[0]);
                Height = float.Parse(fields[1]);
                SFXVolume = float.Parse(fields[2]);
                MusicVolume = float.Parse(fields[3]);
                RemoteVibrate = bool.Parse(fields[4]);
                ButtonConfig = fields[5];
                ButtonPositions = fields[6];
                AIActive = bool.Parse(fields[7]);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Error Decoding Settings: {0}", ex.Message));
                return false;
            }
        }

        public bool Write(PacketWriter wr)
        {
            try
            {
                // The order must match Read exactly, because the packet carries no field names.
                wr.Write(this.Width);
                wr.Write(this.Height);
                wr.Write(this.SFXVolume);
                wr.Write(this.MusicVolume);
                wr.Write(this.RemoteVibrate);
                wr.Write(this.ButtonConfig);
                wr.Write(this.ButtonPositions);
                wr.Write(this.AIActive);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Error Writing Settings: {0}", ex.Message));
                return false;
            }
        }

        public bool Read(PacketReader rd)
        {
            try
            {
                this.Width = rd.ReadSingle();
                this.Height = rd.ReadSingle();
                this.SFXVolume = rd.ReadSingle();
                this.MusicVolume = rd.ReadSingle();
                this.RemoteVibrate = rd.ReadBoolean();
                this.ButtonConfig = rd.ReadString();
                this.ButtonPositions = rd.ReadString();
                this.AIActive = rd.ReadBoolean();
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Error Reading Settings: {0}", ex.Message));
                return false;
            }
        }
        #region Load save and upgrade

        /// <summary>
        /// The code for loading the settings.
        /// </summary>
        /// <param name="storage_"></param>
        public void Load(StorageDevice storage_, string titleName_)
        {
            try
            {
                // The container is disposed when the using block ends, so the file must be read
                // entirely inside it.
                using (StorageContainer container = storage_.OpenContainer(titleName_))
                {
                    string filename = Path.Combine(container.Path, "settings.dat");
                    if (File.Exists(filename))
                    {
                        using (StreamReader sr = new StreamReader(filename))
                        {
                            while (!sr.EndOfStream)
                            {
                                string line = sr.ReadLine();
                                // Save ends the file with an empty line, so reading stops there;
                                // the last line that decodes successfully wins.
                                if (line == "") { break; }
                                this.Decode(line);
                            }
                        }
                        // Set as soon as the file exists and has been read, whatever Decode
                        // returned.
                        this.Loaded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                //Muffle exceptions as they may be thrown if duplicate controllers are connected.
                Trace.WriteLine(String.Format("{0}: {1}", ex.Message, DateTime.Now));
            }
        }

        /// <summary>
        /// The code for saving the settings.
        /// </summary>
        /// <param name="storage_"></param>
        public void Save(StorageDevice storage_, string titleName_)
        {
            try
            {
                using (StorageContainer container = storage_.OpenContainer(titleName_))
                {
                    string filename = Path.Combine(container.Path, "settings.dat");
                    // StreamWriter overwrites any existing settings.dat.
                    using (StreamWriter sw = new StreamWriter(filename))
                    {
                        String line = Encode();
                        if (line != null && line != "")
                        {
                            sw.WriteLine(line);

                        }
                        // This empty terminator line is the stop mark Load looks for.
                        sw.WriteLine();
                    }
                }
            }
            catch (Exception ex)
            {
                //Muffle exceptions as they may be thrown if duplicate controllers are connected.
                Trace.WriteLine(String.Format("{0}: {1}", ex.Message, DateTime.Now));
            }
        }
        #endregion
	}
}
