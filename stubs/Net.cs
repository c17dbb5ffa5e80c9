// Stand-in for the XNA Framework 3.1 networking (Microsoft.Xna.Framework.Net): network sessions between the
// "machines" of this one process. Each NetworkSession object is one machine's view of a shared session;
// sessions are created, found, joined and left at once, packets go through in-memory queues, and a host
// that leaves ends the session for the others on their next Update. As on the console, online sessions
// need a signed-in gamer and a paid game: otherwise GamerPrivilegeException is thrown.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    #region Enums and exceptions

    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch
    }

    public enum NetworkSessionState
    {
        Lobby,
        Playing,
        Ended
    }

    public enum NetworkSessionJoinError
    {
        SessionNotFound,
        SessionNotJoinable,
        SessionFull
    }

    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        RemovedByHost,
        Disconnected
    }

    [Flags]
    public enum SendDataOptions
    {
        InOrder = 2
    }

    public class NetworkException : Exception
    {
        public NetworkException(string message)
            : base(message)
        {
        }
    }

    public class NetworkNotAvailableException : NetworkException
    {
        public NetworkNotAvailableException()
            : base("The network is not available.")
        {
        }
    }

    public class NetworkSessionJoinException : NetworkException
    {
        public NetworkSessionJoinException(NetworkSessionJoinError joinError)
            : base("Could not join the network session: " + joinError + ".")
        {
            JoinError = joinError;
        }

        public NetworkSessionJoinError JoinError { get; private set; }
    }

    #endregion

    #region Packets

    /// <summary>
    /// Writes a packet into memory; SendData takes its bytes and empties it.
    /// </summary>
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        internal byte[] TakeData()
        {
            Flush();
            MemoryStream stream = (MemoryStream)BaseStream;
            byte[] data = stream.ToArray();
            stream.SetLength(0);
            return data;
        }
    }

    /// <summary>
    /// Reads a packet that ReceiveData has put into it.
    /// </summary>
    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        internal void Fill(byte[] data)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(data, 0, data.Length);
            stream.Position = 0;
        }
    }

    #endregion

    #region Gamers

    /// <summary>
    /// A gamer in a session, as one machine sees it.
    /// </summary>
    public class NetworkGamer : Gamer
    {
        /// <summary>
        /// Another machine's view of a gamer.
        /// </summary>
        internal NetworkGamer(LocalNetworkGamer origin, NetworkSession session)
            : base(origin.Gamertag)
        {
            Origin = origin;
            Session = session;
        }

        /// <summary>
        /// A gamer at the machine of the view (only LocalNetworkGamer calls this).
        /// </summary>
        internal NetworkGamer(string gamertag, NetworkSession session)
            : base(gamertag)
        {
            Origin = (LocalNetworkGamer)this;
            Session = session;
        }

        /// <summary>
        /// The gamer on the machine he plays at.
        /// </summary>
        internal LocalNetworkGamer Origin { get; private set; }

        /// <summary>
        /// The machine's view this object belongs to.
        /// </summary>
        internal NetworkSession Session { get; private set; }

        /// <summary>
        /// True for a gamer who plays at this machine.
        /// </summary>
        public bool IsLocal
        {
            get { return Origin.Session == Session; }
        }
    }

    /// <summary>
    /// A gamer playing at this machine: he sends and receives the packets.
    /// </summary>
    public class LocalNetworkGamer : NetworkGamer
    {
        readonly Queue<KeyValuePair<byte[], NetworkGamer>> inbox = new Queue<KeyValuePair<byte[], NetworkGamer>>();

        internal LocalNetworkGamer(SignedInGamer signedInGamer, NetworkSession session)
            : base(signedInGamer.Gamertag, session)
        {
        }

        public bool IsDataAvailable
        {
            get
            {
                lock (NetworkSession.Sync)
                {
                    return inbox.Count > 0;
                }
            }
        }

        /// <summary>
        /// Sends the packet to the gamers of every other machine in the session.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            byte[] bytes = data.TakeData();
            lock (NetworkSession.Sync)
            {
                Session.CheckNotDisposed();
                foreach (NetworkSession machine in Session.Members)
                {
                    if (machine == Session)
                        continue;
                    foreach (LocalNetworkGamer gamer in machine.LocalGamers)
                        gamer.Deliver(bytes, machine.ViewOf(this));
                }
            }
        }

        /// <summary>
        /// Takes the oldest packet into the reader and tells who sent it.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<byte[], NetworkGamer> packet;
            lock (NetworkSession.Sync)
            {
                if (inbox.Count == 0)
                    throw new InvalidOperationException("There is no data available.");
                packet = inbox.Dequeue();
            }
            data.Fill(packet.Key);
            sender = packet.Value;
            return packet.Key.Length;
        }

        void Deliver(byte[] bytes, NetworkGamer sender)
        {
            inbox.Enqueue(new KeyValuePair<byte[], NetworkGamer>(bytes, sender));
        }
    }

    #endregion

    #region Session properties and search results

    /// <summary>
    /// Eight optional numbers that describe a session; a search matches the slots it sets.
    /// </summary>
    public class NetworkSessionProperties
    {
        const int SlotCount = 8;

        readonly int?[] slots = new int?[SlotCount];

        public int? this[int index]
        {
            get { return slots[index]; }
            set { slots[index] = value; }
        }

        internal NetworkSessionProperties Copy()
        {
            NetworkSessionProperties copy = new NetworkSessionProperties();
            slots.CopyTo(copy.slots, 0);
            return copy;
        }

        /// <summary>
        /// True when every slot set in the search holds the same value here.
        /// </summary>
        internal bool Matches(NetworkSessionProperties search)
        {
            if (search == null)
                return true;
            for (int i = 0; i < SlotCount; i++)
            {
                if (search.slots[i].HasValue && search.slots[i] != slots[i])
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// A session found by a search.
    /// </summary>
    public sealed class AvailableNetworkSession
    {
        internal AvailableNetworkSession(NetworkSession host, int maxLocalGamers)
        {
            Host = host;
            MaxLocalGamers = maxLocalGamers;
            HostGamertag = host.LocalGamers[0].Gamertag;
        }

        internal NetworkSession Host { get; private set; }

        /// <summary>
        /// How many of this machine's gamers the search asked to join with.
        /// </summary>
        internal int MaxLocalGamers { get; private set; }

        public string HostGamertag { get; private set; }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list)
            : base(list)
        {
        }
    }

    #endregion

    #region Event arguments

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public GamerLeftEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            EndReason = endReason;
        }

        public NetworkSessionEndReason EndReason { get; private set; }
    }

    public class InviteAcceptedEventArgs : EventArgs
    {
        public InviteAcceptedEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    #endregion

    /// <summary>
    /// One machine's view of a network session. The host's view holds what the machines share:
    /// the members, the properties and the state.
    /// </summary>
    public sealed class NetworkSession : IDisposable
    {
        #region Shared state of the process

        /// <summary>
        /// Guards every session, gamer queue and the list of hosted sessions.
        /// </summary>
        internal static readonly object Sync = new object();

        /// <summary>
        /// Host views of the sessions that are still going.
        /// </summary>
        static readonly List<NetworkSession> hostedSessions = new List<NetworkSession>();

        /// <summary>
        /// The session of the last simulated invite.
        /// </summary>
        static NetworkSession invitedSession;

        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        #endregion

        #region Fields

        readonly NetworkSession host;
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        readonly List<EventArgs> pendingEvents = new List<EventArgs>();

        // Shared, kept in the host's view only.
        NetworkSessionType sessionType;
        int maxGamers;
        NetworkSessionProperties properties;
        NetworkSessionState state;
        List<NetworkSession> members;

        #endregion

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        NetworkSession(NetworkSession host, int maxLocalGamers)
        {
            this.host = host == null ? this : host;
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (localGamers.Count == maxLocalGamers)
                    break;
                localGamers.Add(new LocalNetworkGamer(gamer, this));
            }
        }

        #region Properties

        public bool IsHost
        {
            get { return host == this; }
        }

        public bool IsDisposed { get; private set; }

        public NetworkSessionState SessionState
        {
            get
            {
                lock (Sync)
                {
                    if (IsDisposed || !host.members.Contains(this))
                        return NetworkSessionState.Ended;
                    return host.state;
                }
            }
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers
        {
            get { return new GamerCollection<LocalNetworkGamer>(localGamers); }
        }

        /// <summary>
        /// Every gamer of the session, in the order they joined (the host's first).
        /// </summary>
        public GamerCollection<NetworkGamer> AllGamers
        {
            get { return new GamerCollection<NetworkGamer>(allGamers); }
        }

        internal List<NetworkSession> Members
        {
            get { return host.members; }
        }

        #endregion

        #region Create, find, join

        /// <summary>
        /// Hosts a new session at once.
        /// </summary>
        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
            int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback, object asyncState)
        {
            CheckPrivileges();
            NetworkSession session = new NetworkSession(null, maxLocalGamers);
            session.sessionType = sessionType;
            session.maxGamers = maxGamers;
            session.properties = sessionProperties == null ? new NetworkSessionProperties() : sessionProperties.Copy();
            session.state = NetworkSessionState.Lobby;
            session.members = new List<NetworkSession>();
            lock (Sync)
            {
                session.AddMember();
                hostedSessions.Add(session);
            }
            return CompletedAsyncResult.Complete(session, null, callback, asyncState);
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return (NetworkSession)CompletedAsyncResult.End(result);
        }

        /// <summary>
        /// Lists the sessions of the type that have room and match the properties set in the search.
        /// </summary>
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, int maxLocalGamers,
            NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            CheckPrivileges();
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            lock (Sync)
            {
                foreach (NetworkSession session in hostedSessions)
                {
                    if (session.sessionType == sessionType && session.GamerCount() + maxLocalGamers <= session.maxGamers
                        && session.properties.Matches(searchProperties))
                    {
                        found.Add(new AvailableNetworkSession(session, maxLocalGamers));
                    }
                }
            }
            return CompletedAsyncResult.Complete(new AvailableNetworkSessionCollection(found), null, callback, asyncState);
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return (AvailableNetworkSessionCollection)CompletedAsyncResult.End(result);
        }

        /// <summary>
        /// Joins a session found by a search; a session gone or full meanwhile makes EndJoin throw.
        /// </summary>
        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            CheckPrivileges();
            NetworkSession session = null;
            Exception error = null;
            try
            {
                session = Join(availableSession.Host, availableSession.MaxLocalGamers);
            }
            catch (NetworkSessionJoinException e)
            {
                error = e;
            }
            return CompletedAsyncResult.Complete(session, error, callback, asyncState);
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            return (NetworkSession)CompletedAsyncResult.End(result);
        }

        /// <summary>
        /// Joins the session of the invite last accepted.
        /// </summary>
        public static NetworkSession JoinInvited(int maxLocalGamers)
        {
            CheckPrivileges();
            if (invitedSession == null)
                throw new NetworkSessionJoinException(NetworkSessionJoinError.SessionNotFound);
            return Join(invitedSession, maxLocalGamers);
        }

        /// <summary>
        /// TEST HOOK: a gamer accepts an invite to a session: remembers it for JoinInvited and raises
        /// InviteAccepted.
        /// </summary>
        public static void SimulateInviteAccepted(SignedInGamer gamer, NetworkSession invitedTo)
        {
            invitedSession = invitedTo.host;
            if (InviteAccepted != null)
                InviteAccepted(null, new InviteAcceptedEventArgs(gamer));
        }

        static void CheckPrivileges()
        {
            if (Guide.IsTrialMode || Gamer.SignedInGamers.Count == 0)
                throw new GamerPrivilegeException();
        }

        static NetworkSession Join(NetworkSession host, int maxLocalGamers)
        {
            lock (Sync)
            {
                if (!hostedSessions.Contains(host))
                    throw new NetworkSessionJoinException(NetworkSessionJoinError.SessionNotFound);
                NetworkSession session = new NetworkSession(host, maxLocalGamers);
                if (host.GamerCount() + session.localGamers.Count > host.maxGamers)
                    throw new NetworkSessionJoinException(NetworkSessionJoinError.SessionFull);
                session.AddMember();
                return session;
            }
        }

        int GamerCount()
        {
            int count = 0;
            foreach (NetworkSession member in members)
                count += member.localGamers.Count;
            return count;
        }

        /// <summary>
        /// Puts this machine into the session: each side learns of the other's gamers. Called under Sync.
        /// </summary>
        void AddMember()
        {
            foreach (NetworkSession member in Members)
            {
                foreach (NetworkGamer gamer in member.localGamers)
                {
                    NetworkGamer view = new NetworkGamer((LocalNetworkGamer)gamer, this);
                    allGamers.Add(view);
                    pendingEvents.Add(new GamerJoinedEventArgs(view));
                }
                foreach (LocalNetworkGamer gamer in localGamers)
                {
                    NetworkGamer view = new NetworkGamer(gamer, member);
                    member.allGamers.Add(view);
                    member.pendingEvents.Add(new GamerJoinedEventArgs(view));
                }
            }
            foreach (LocalNetworkGamer gamer in localGamers)
            {
                allGamers.Add(gamer);
                pendingEvents.Add(new GamerJoinedEventArgs(gamer));
            }
            Members.Add(this);
        }

        /// <summary>
        /// This machine's object for a gamer of the session.
        /// </summary>
        internal NetworkGamer ViewOf(LocalNetworkGamer gamer)
        {
            foreach (NetworkGamer view in allGamers)
            {
                if (view.Origin == gamer)
                    return view;
            }
            return null;
        }

        internal void CheckNotDisposed()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("NetworkSession");
        }

        #endregion

        #region Playing

        /// <summary>
        /// The host moves the session from play back to the lobby.
        /// </summary>
        public void EndGame()
        {
            lock (Sync)
            {
                CheckNotDisposed();
                if (!IsHost || state != NetworkSessionState.Playing)
                    throw new InvalidOperationException("Only the host can end the game, while playing.");
                state = NetworkSessionState.Lobby;
            }
        }

        /// <summary>
        /// Raises the events of what happened since the last Update: gamers joined or left, and the
        /// end of the session when its host has gone.
        /// </summary>
        public void Update()
        {
            List<EventArgs> events;
            lock (Sync)
            {
                CheckNotDisposed();
                events = new List<EventArgs>(pendingEvents);
                pendingEvents.Clear();
            }
            foreach (EventArgs e in events)
            {
                if (IsDisposed)
                    return;
                if (e is GamerJoinedEventArgs)
                {
                    if (GamerJoined != null)
                        GamerJoined(this, (GamerJoinedEventArgs)e);
                }
                else if (e is GamerLeftEventArgs)
                {
                    if (GamerLeft != null)
                        GamerLeft(this, (GamerLeftEventArgs)e);
                }
                else if (SessionEnded != null)
                {
                    SessionEnded(this, (NetworkSessionEndedEventArgs)e);
                }
            }
        }

        /// <summary>
        /// Leaves the session. A client's gamers leave the others' views; a host's leaving ends the
        /// session for every other machine.
        /// </summary>
        public void Dispose()
        {
            lock (Sync)
            {
                if (IsDisposed)
                    return;
                IsDisposed = true;
                Members.Remove(this);
                if (IsHost)
                {
                    hostedSessions.Remove(this);
                    state = NetworkSessionState.Ended;
                    foreach (NetworkSession member in members)
                        member.pendingEvents.Add(new NetworkSessionEndedEventArgs(NetworkSessionEndReason.HostEndedSession));
                    members.Clear();
                }
                else
                {
                    foreach (NetworkSession member in Members)
                    {
                        foreach (LocalNetworkGamer gamer in localGamers)
                        {
                            NetworkGamer view = member.ViewOf(gamer);
                            member.allGamers.Remove(view);
                            member.pendingEvents.Add(new GamerLeftEventArgs(view));
                        }
                    }
                }
            }
        }

        #endregion
    }
}
