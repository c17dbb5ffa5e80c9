using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace AvatarQuiz
{
    /// <summary>
    /// This class holds the data to be shared between Host & client
    /// </summary>
    public class Highscore : IComparable<Highscore>
    {
        private string HostType = "";

        #region Properties

        #region When
        /// <summary>
        /// When was the time played 12-09-09
        /// </summary>
        public DateTime When;
        #endregion
        #region Gamer
        /// <summary>
        /// xboxLiveName - used for when you are syncing highscores between players
        /// Currently set to be name of XBLIVE account, or if it is singleplayer
        /// it is "Player 1, 2 or 3 or 4"
        /// </summary>
        public string Gamer;
        #endregion
        #region Score
        /// <summary>
        /// Score in default 0, you must update this after every game
        /// </summary>
        public long Score;
        #endregion
        #region Message
        /// <summary>
        /// For some sort of "Final Message" printed at end of your game
        /// </summary>
        public string Message;
        #endregion
        #region IsLocal
        /// <summary>
        /// For net-aware games, this is used to sync X-BOX's.  The Highscore
        /// will know if the score was on this machine, or from another
        /// machine.  
        /// 
        /// A machine can update the other machine's highscore table if the .IsLocal is true.  
        /// 
        /// This will mean that the highscores will be read, and then checked for others
        /// </summary>
        public bool IsLocal;
        #endregion
        #region ScoreType
        /// <summary>
        /// A Break or int, or some such StringEnum
        /// </summary>
        public string ScoreType;
        #endregion

        #endregion

        /// <summary>
        /// Take all the data and encode it into a string
        /// </summary>
        /// <returns></returns>
        public string Encode()
        {
            // Fields are split by ';' and records by '\n', so a Gamer or Message that holds either
            // character breaks Decode.
            string str = String.Format("{0};{1};{2};{3};{4}", this.When.Ticks, this.Gamer, 
                this.Score.ToString(), this.Message, this.ScoreType);
            // Removes characters above 0x7F. Example: a name with an accented letter is stored and
            // sent without that letter.
            return Regex.Replace(str, @"[^\u0000-\u007F]", string.Empty);
        }

        /// <summary>
        /// Take a string and update data from it, returns a bool if it failed
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool Decode(string str)
        {
            // Returns false on null, on a field count other than 5 or on a parse error. Fields set
            // before the failure stay set.
            try 
            {
                if (str == null)
                    return false;

                str = Regex.Replace(str, @"[^\u0000-\u007F]", string.Empty);
                // There must be exactly five fields: ticks, gamer, score, message, score type.
                string[] components = str.Split(';');
                if (components.Length != 5)
                    return false;

                this.When = new DateTime(long.Parse(components[0]));
                this.Gamer = components[1].ToString();
                this.Score = long.Parse(components[2]);
                this.Message = components[3];
                this.ScoreType = components[4];
                return true;
            }
            catch(Exception e)
            {
                Trace.WriteLine(string.Format("{2} - {0}:{1}", HostType, e.Message, DateTime.Now));
                return false;
            }
            
        }

        /// <summary>
        /// Write the whole class in, so we get proper types
        /// </summary>
        /// <param name="wr"></param>
        public bool Write(PacketWriter wr)
        {

            try
            {
                // Gamer and Message are cut to 32 characters in place, so the object itself
                // changes, not only what is written.
                if (this.Gamer.Length > 32)
                    this.Gamer = this.Gamer.Substring(0, 32);
                if (this.Message.Length > 32)
                    this.Message = this.Message.Substring(0, 32);

                // Read must take the fields back in this same order and with the same types.
                wr.Write(this.When.Ticks);
                wr.Write(this.Gamer);
                wr.Write(this.Score);
                wr.Write(this.Message);
                wr.Write(this.ScoreType);

            }
            catch(Exception e)
            {
                Trace.WriteLine(string.Format(HostType + ": {0}", e.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Read the full class in, so i don't have to mess with decoding the string
        /// later
        /// </summary>
        /// <param name="rd"></param>
        public bool Read(PacketReader rd)
        {
            try
            {
                this.When = new DateTime(rd.ReadInt64());
                this.Gamer = rd.ReadString();
                this.Score = rd.ReadInt64();
                this.Message = rd.ReadString();
                this.ScoreType = rd.ReadString();
            }catch(Exception e)
            {
                Trace.WriteLine(string.Format(HostType + ": {0}", e.Message));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Used to sort the highest scores to the top
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(Highscore other)
        {
            if (other == null)
                return -1;
            if (other.Score > this.Score)
                return 1;
            if (other.Score < this.Score)
                return -1;
            else
                return other.Gamer.CompareTo(this.Gamer);
        }
    }
}
