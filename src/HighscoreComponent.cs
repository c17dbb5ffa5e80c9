using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.Diagnostics;

namespace AvatarQuiz
{
    /// <summary>
    /// A component that will allow your application to sent information between Xbox 360's that
    /// are in the same session.  It will share highscores that are stored in information created
    /// by a HighscoreComponent
    /// </summary>
    public class HighScoreComponent : GameComponent
    {
        #region session constants
        /// <summary>
        /// Host and client periods differ, and each restart subtracts a random 2 to 7 seconds, so
        /// two consoles drift out of step instead of both hosting or both searching at once.
        /// </summary>
        private const float TIMEASHOST = 75.0f; //Reset after 1 minute and a bit
        private const float TIMEASCLIENT = 60.0f; //Reset after 1 minute
        /// <summary>
        /// Every 30 seconds the list of already-joined hosts is cleared so those hosts can be
        /// joined again.
        /// </summary>
        private const float TIMETILLSHOSTLISTREFESH = 30.0f; //Need to refresh the client session list
        /// <summary>
        /// Minimum seconds between two session searches; JoinSession starts a new find only once
        /// this much time has built up.
        /// </summary>
        private readonly float WAITBETWEENJOIN = 5;  //make sure we don't connect to join before stopping a create
        /// <summary>
        /// Bounds for Random.Next, whose upper bound is exclusive, so the random offset is 2 to 7
        /// seconds.
        /// </summary>
        private readonly int MINRANDOM = 2;
        private readonly int MAXRANDOM = 8;
        /// <summary>
        /// A session holds only this console and one other, so each exchange is strictly one host
        /// and one client.
        /// </summary>
        const int maxGamers = 2;
        const int maxLocalGamers = 1;

        NetworkSession networkSession;
        string errorMessage;
        private float elapsedAsHost;
        private float elapsedAsClient;
        private float elapsedSinceLastRefresh;
        private float elapsedWaitBetweenJoin;
        private XboxState currentXboxState;
        private Random random = new Random();
        //for asynchronous state
        private IAsyncResult deviceAsync;
        /// <summary>
        /// Holds whichever create, find or join is still running; isCreate and isJoin tell
        /// StopImmediately which End call belongs to it, and neither flag set means a find.
        /// </summary>
        private IAsyncResult networkAsync;
        #endregion

        private enum XboxState { Host, Client };

        private StorageDevice storageDevice;
        private string titleName;
        
        /// <summary>
        /// Set to true if we don't need to save data
        /// Will save lag time
        /// </summary>
        private bool iDontWantToSave;

        /// <summary>
        /// Set this to TRUE if you need to save the new data, FO SHIZZLE MY NIZZLE
        /// </summary>
        public bool DoSave;  
       
        /// <summary>
        /// Transmits Highscores data in binary format. The network layer will chop it into 
        /// individual bytes, add sequence numbers, and so forth; you don't need to worry about any
        /// of that, but the inverse operation occurs on the receiving machine: individual packets
        /// show up all of a sudden, then they get sorted into the right order by sequence number, 
        /// finally the network layer presents you with a stream of bytes as if they were transmitted
        /// as smoothly and continuously as sent over your serial cable.
        /// </summary>
        private PacketWriter packetWriter = new PacketWriter();
        private PacketReader packetReader = new PacketReader();

        private bool isLoaded;

        private bool isCreate;
        private bool isJoin;
        /// <summary>
        /// if we start the game by load the highscore before storage is attached we need to load them again.
        /// </summary>
        public bool DoLoad = true;

        /// <summary>
        /// Hold the comming in data, will be rest every update.
        /// </summary>
        public string IncomingData = "";

        /// <summary>
        /// Called when aggregated highscores updated due to a packet from network. Component subscribers can use this event
        /// to update their own stuff.
        /// </summary>
        public event HighscoresChanged HighscoresChanged;

        /// <summary>
        /// Store the scores in this object
        /// </summary>
        public HighscoreLists HighscoreLists = new HighscoreLists();

        /// <summary>
        /// Access the xbox session if you need it
        /// </summary>
        public NetworkSession NetworkSession
        {
            get { return networkSession; }
        }

        /// <summary>
        /// Access the holder of the storageDevice
        /// </summary>
        public StorageDevice Storage
        {
            get
            {
                if (storageDevice == null)
                    GetStorageDevice();
                return storageDevice;
            }
            set { storageDevice = value; }
        }

        /// <summary>
        /// Change this if you need to do your own save stuff
        /// </summary>
        public string TitleName
        {
            get { return titleName; }
            set { titleName = value; }
        }

        /// <summary>
        /// Time that we are in the current mode
        /// </summary>
        public float Timer;

        /// <summary>
        /// allow you to do a refresh before timer runs out
        /// </summary>
        public float RefreshTimer;

        private NetworkSessionProperties networkIdentifier;

        /// <summary>
        /// Host gamertags of the sessions already joined, so we don't connect to them again
        /// </summary>
        public List<string> UsedSessions = new List<string>();

        /// <summary>
        /// Constructor for the HighscoreComponent, called by the Game class on startup
        /// </summary>
        /// <param name="g">Your game</param>
        /// <param name="titleName">The name of the storage space to use for saving and loading data.</param>
        public HighScoreComponent(Microsoft.Xna.Framework.Game g, NetworkSessionProperties identifier, string titleName)
            : base(g)
        {
            // Replaces the list made by the field initializer, so a newly built component always
            // starts with empty lists.
            HighscoreLists = new HighscoreLists();
            this.titleName = titleName;
            networkIdentifier = identifier;
        }

        /// <summary>
        /// Builds 250 entries with scores of 0, 100*i or 200*i; nothing shown calls it.
        /// </summary>
        private static HighscoreLists SetupData()
        {
            HighscoreLists highscores = new HighscoreLists();

            Random randNum = new Random();
            for (int i = 0; i < 250; i++)
            {
                highscores.AddScore(highscores.BuildHighScore("XboxDude " + i + "X", 100 * i * randNum.Next(0, 3), "Message " + i, "Normal"));
            }

            return highscores;
        }

        /// <summary>
        /// Adds a new Highscore object, if the score is the highest for that gamer, the record is updated,
        /// otherwise, it will just update the last played date
        /// </summary>
        /// <param name="newHighscore">The newly created highscore object to update with</param>
        public void AddScore(Highscore newHighscore)
        {
            // Saving waits for Update, which writes only once a storage device is present.
            this.HighscoreLists.AddScore(newHighscore);
            DoSave = true;
        }
        /// <summary>
        /// Called when the game should update itself.
        /// </summary>
        /// <param name="gameTime">Time passed.</param>
        public override void Update(GameTime gameTime)
        {
            // Keeps retrying the first load until a device exists and Load succeeds.
            if (!this.isLoaded)
            {
                this.GetStorageDevice();
                if (this.storageDevice != null)
                    this.isLoaded = this.HighscoreLists.Load(this.storageDevice, titleName);

            }

            // DoLoad starts true, so the first frame with a device clears all lists and reloads
            // them; that covers scores loaded before storage was attached.
            if (DoLoad)
            {
                this.GetStorageDevice();
                if (this.storageDevice != null)
                {
                    this.HighscoreLists.ResetScores();
                    this.isLoaded = this.HighscoreLists.Load(this.storageDevice, titleName);
                    DoLoad = false;
                    if (this.HighscoreLists.AggregatedScores.Count > 0 && HighscoresChanged != null)
                        HighscoresChanged(this, HighscoreLists.AggregatedScores[0]);

                }
            }
            if (DoSave)
            {
                this.GetStorageDevice();
                if (this.storageDevice != null)
                {
                    this.HighscoreLists.Save(this.storageDevice, titleName);
                    DoSave = false;
                    if (this.HighscoreLists.AggregatedScores.Count > 0 && HighscoresChanged != null)
                        HighscoresChanged(this, HighscoreLists.AggregatedScores[0]);

                }            
            }
            //We have a session going.  Update it, regardless of host or not
            if (networkSession != null)
            {
                // Update can raise SessionEnded, whose handler sets networkSession to null, so the
                // field is checked again right after.
                networkSession.Update();
                if (networkSession == null)
                    return;

                if (networkSession.IsHost)
                {
                    //If we are a host, increment our timer
                    elapsedAsHost += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // Seconds left before the host gives up its session; the value is negative
                    // while the random start offset is still counting down.
                    Timer = TIMEASHOST - elapsedAsHost;
                    //reset session every minute to update the session list.
                    if (elapsedAsHost >= TIMEASHOST)
                    {
                        // A host that ran its full period drops the session and turns into a
                        // client so it can find other hosts.
                        StopImmediately();
                        currentXboxState = XboxState.Client;
                        // The negative start lengthens the next host period by 2 to 7 seconds.
                        elapsedAsHost = -random.Next(MINRANDOM, MAXRANDOM); 
                    }
                    else
                    {
                        //First get the incoming packets
                        foreach(LocalNetworkGamer gamer in networkSession.LocalGamers)
                            ReadIncomingPackets(gamer);   
                    }
                }
                else
                {
                    //Clients have options which will become cached when they join the host's network
                    foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                        SendOutgoingPackets(gamer);
                }
            }
            else
            {
                //Not in a session, see what we should do state wise (host or client)
                /******************************************************************************
                 * if you are a client and have not looked for sessions yet, try to
                 * connect to them.
                 ******************************************************************************/
                if (currentXboxState == XboxState.Host)
                    this.CreateSession();                
                else
                {
                    elapsedSinceLastRefresh += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    RefreshTimer  = TIMETILLSHOSTLISTREFESH - elapsedSinceLastRefresh;
                    if (elapsedSinceLastRefresh >= TIMETILLSHOSTLISTREFESH)
                    {
                        // Clearing this lets hosts joined earlier be joined again.
                        UsedSessions = new List<string>();
                        elapsedSinceLastRefresh = 0;
                    }
                    elapsedAsClient += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Timer = TIMEASCLIENT - elapsedAsClient;
                    if (elapsedAsClient >= TIMEASCLIENT)
                    {
                        // The state switches to Host before the stop, so the next frame with no
                        // session calls CreateSession.
                        currentXboxState = XboxState.Host;
                        StopImmediately();//exit out                       
                        elapsedAsClient = -random.Next(MINRANDOM, MAXRANDOM);
                    }                    
                    // Keeps counting even after the switch to Host; JoinSession is only called while
                    // still a client, so the next frame's CreateSession finds nothing pending.
                    elapsedWaitBetweenJoin += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (currentXboxState == XboxState.Client)
                        JoinSession();
                }
            }
        }

        /// <summary>
        /// Ends any pending create, find or join, then disposes the session. Errors are only
        /// traced, so after this networkAsync and networkSession are always null and the flags are
        /// cleared.
        /// </summary>
        private void StopImmediately()
        {
            if (networkAsync != null)
            {
                try
                {
                    // An End call is needed to finish the pending async call even when its result
                    // is thrown away.
                    if (isCreate)
                        NetworkSession.EndCreate(networkAsync);
                    else if (isJoin)
                        NetworkSession.EndJoin(networkAsync);
                    else
                        NetworkSession.EndFind(networkAsync);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("{1}: {0}", e.Message, DateTime.Now));

                }
                networkAsync = null;
                isCreate = false;
                isJoin = false;
            }

            if (networkSession != null)
            {
                try
                {
                    //Clean up the session
                    networkSession.Dispose();
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("{1}: {0}", e.Message, DateTime.Now));
                }
                networkSession = null;

            }

        }

        private void CreateSession()
        {
            try
            {
                //if session is not connected yet, so we create one
                if ((base.Enabled) && (networkSession == null) && (networkAsync == null))
                {
                    networkAsync = NetworkSession.BeginCreate(NetworkSessionType.PlayerMatch, maxLocalGamers, maxGamers, 0, networkIdentifier, null, null);
                    isCreate = true;
                }
                //if we are trying to start a session
                if ((networkAsync != null) && networkAsync.IsCompleted && isCreate)
                {
                    isCreate = false;
                    networkSession = NetworkSession.EndCreate(networkAsync);
                    networkAsync = null;
                    // Restarts the host timer with a negative offset, giving a host period of 75
                    // plus 2 to 7 seconds.
                    elapsedAsHost = -random.Next(MINRANDOM, MAXRANDOM);
                    //Make sure the events get wired correctly
                    HookSessionEvents();
                }
            }
            catch (Exception e)
            {
                // Any failure drops everything, and the next frame tries again.
                StopImmediately();
                errorMessage = e.Message;
            }
        }


        /// <summary>
        /// Runs each frame while searching: it starts a find at most once per WAITBETWEENJOIN, and
        /// when that finishes it starts a join on the first host not yet used; when the join
        /// finishes it keeps the session.
        /// </summary>
        private void JoinSession()
        {
            try
            {
                if ((base.Enabled) && (this.networkSession == null) && (this.networkAsync == null) && (elapsedWaitBetweenJoin >= WAITBETWEENJOIN))
                {
                    // The stop makes sure nothing else is pending before the find starts.
                    elapsedWaitBetweenJoin = 0.0f;
                    StopImmediately();
                    // Asks for one local gamer and filters by the same properties the host passed
                    // to BeginCreate.
                    networkAsync = NetworkSession.BeginFind(NetworkSessionType.PlayerMatch, 1, networkIdentifier, null, null);
                }
                if ((this.networkAsync != null) && (this.networkAsync.IsCompleted))
                {
                    // A join that finishes gives the session; anything else finishing here is a
                    // find.
                    if (this.isJoin)
                    {
                        this.isJoin = false;
                        networkSession = NetworkSession.EndJoin(networkAsync);
                        networkAsync = null;
                        HookSessionEvents();
                    }
                    else
                    {
                        AvailableNetworkSessionCollection availableNetworkSessions = NetworkSession.EndFind(networkAsync);
                        networkAsync = null;
                        //Couldn't connect to anything, so stop

                        if (availableNetworkSessions.Count == 0)
                        {
                            // No sessions: the next find waits until another WAITBETWEENJOIN has
                            // passed.
                            StopImmediately();
                            errorMessage = "No network sessions found.";
                            return;
                        }
                        // Pushes back the client-to-host switch by 2 to 7 seconds because hosts
                        // were found.
                        elapsedAsClient = -random.Next(MINRANDOM, MAXRANDOM);
                        // Join the first session we found.
                        bool foundSession = false;
                        for (int i = 0; i < availableNetworkSessions.Count; i++)
                        {
                            // If every listed host is already used, no join starts and the next
                            // find waits out the delay.
                            if (UsedSessions.Count > 0)
                            {
                                if (!UsedSessions.Contains(availableNetworkSessions[i].HostGamertag))
                                {
                                    isJoin = true;
                                    networkAsync = NetworkSession.BeginJoin(availableNetworkSessions[i], null, null);
                                    //Write down a record of the session so we can make sure 
                                    //we don't connect, again.
                                    this.UsedSessions.Add(availableNetworkSessions[i].HostGamertag);
                                    foundSession = true;
                                }
                            }
                            else
                            {
                                isJoin = true;
                                foundSession = true;
                                //Write down a record of the session so we can make sure 
                                //we don't connect, again.
                                this.UsedSessions.Add(availableNetworkSessions[i].HostGamertag);
                                networkAsync = NetworkSession.BeginJoin(availableNetworkSessions[i], null, null);
                            }
                            
                            if (foundSession)
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                StopImmediately();
                errorMessage = e.Message;
            }
        }


        private void HookSessionEvents()
        {
            // Only SessionEnded is hooked, which lets a session closed by the other side reset
            // this component.
            networkSession.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(SessionEndedEventHandler);
        }
        void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            // The state flips here, so after a session ends the console takes the other role next.
            errorMessage = e.EndReason.ToString();
            if (networkSession != null)
            {
                networkSession.Dispose();
            }
            networkSession = null;
            networkAsync = null;
            if (currentXboxState == XboxState.Client)
                currentXboxState = XboxState.Host;
            else
                currentXboxState = XboxState.Client;
        }
        private void SendOutgoingPackets(LocalNetworkGamer gamer)
        {
            try
            {
                //Get the aggregated version
                string dataToSend = this.HighscoreLists.GetAggregateScoreAsString();
                // The whole list goes as one string with one score per line; the same writer is
                // reused on every call.
                packetWriter.Write(dataToSend);
                // InOrder keeps this client's packets in order but does not make delivery
                // reliable.
                gamer.SendData(packetWriter, SendDataOptions.InOrder);
            }
            catch (Exception e)
            {
                StopImmediately();
                Trace.WriteLine(string.Format("{0}:{1}", e.Message, DateTime.Now));
            }
        }

        private void ReadIncomingPackets(LocalNetworkGamer gamer)
        {
            try
            {
                string tmpData = "";
                // Cleared each call, so it holds only the last remote string read this frame;
                // earlier strings from the same frame are overwritten.
                IncomingData = "";
                while (gamer.IsDataAvailable)
                {
                    NetworkGamer sender;
                    gamer.ReceiveData(packetReader, out sender);
                    // Skips this console's own packets.
                    if (!sender.IsLocal)
                    {
                        tmpData = packetReader.ReadString();
                        IncomingData = tmpData;
                        string gamertag = networkSession.AllGamers[1].Gamertag;                    
                    }
                }

                //it sends off when it doesn't have any data
                if (IncomingData != "")             
                {
                    // ReceivedScores holds only this batch, which keeps AggregateScores from
                    // merging the same scores twice.
                    this.HighscoreLists.ReceivedScores = new List<Highscore>();

                    //Take the incoming data and turn it into scores
                    string[] highscores = IncomingData.Split('\n');
                    // The host ends the session as soon as it has scores; the client sees
                    // SessionEnded and both consoles switch roles.
                    StopImmediately();

                    foreach (string scoreInfo in highscores)
                    {
                        Highscore tmpHS = new Highscore();
                        tmpHS.Decode((scoreInfo));
                        this.HighscoreLists.ReceivedScores.Add(tmpHS);
                    }

                    this.HighscoreLists.AggregateScores();

                    if (HighscoresChanged != null && this.HighscoreLists.AggregatedScores.Count > 0)
                        HighscoresChanged(this, HighscoreLists.AggregatedScores[0]);

                    // With the session gone and the state set to Client, the next frame starts
                    // searching for another host.
                    currentXboxState = XboxState.Client;
                    DoSave = true;
                }
            }
            catch (Exception e)
            {
                StopImmediately();
                Trace.WriteLine(string.Format("{0}:{1}", e.Message, DateTime.Now));
            }
        }

        /// <summary>
        /// Asynchronously asks the user for a storage device. This will throw
        /// an exception if there’s already a trial outstanding. If we already
        /// have a device nothing happens. Otherwise the device will become
        /// available and GetStorageDevice will get called again. A device may
        /// not become available if the user doesn’t approve access (e.g. by
        /// removing the memory unit), so you might want to implement different
        /// checks and procedures. On the Xbox this requires that every title
        /// define a storage device options selection screen.
        /// </summary>
        private void GetStorageDevice()
        {
            // Runs the storage picker as a background call: the first call opens it and a later
            // call collects the result. Cancelling the picker sets iDontWantToSave, and after that
            // no device is asked for again.
            try
            {
                if (!iDontWantToSave)
                {
                    // A device that was removed is dropped so the picker can be shown again.
                    if (storageDevice != null && !storageDevice.IsConnected)
                        storageDevice = null;

                    if (storageDevice == null)
                    {
                        // if no async operation is performed, initialize one. This will
                        // return immediately, but the storage device won’t be immediately
                        // available.
                        if (deviceAsync == null)
                        {
                            // The picker cannot open while the Guide is already on screen, so this
                            // frame skips it and a later one retries.
                            if (!Guide.IsVisible)
                            {
                                try
                                {
                                    deviceAsync = Guide.BeginShowStorageDeviceSelector(null, null);
                                }
                                catch (GuideAlreadyVisibleException exp)
                                {
                                    Trace.WriteLine(string.Format("{0}: {1}", exp.Message, DateTime.Now));
                                }
                            }
                        }
                        // this will make sure that a device is available.
                        else if (deviceAsync.IsCompleted)
                        {
                            try
                            {
                                storageDevice = Guide.EndShowStorageDeviceSelector(deviceAsync);
                                if (storageDevice == null)
                                    iDontWantToSave = true;
                            }
                            catch (Exception e)
                            {
                                Trace.WriteLine(string.Format("{0}: {1}", e.Message, DateTime.Now));
                            }

                            // Cleared even when the End call threw, which lets the picker be shown
                            // again.
                            deviceAsync = null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("{0}:{1}", e.Message, DateTime.Now));
            }
        }
    }
}
