// Stand-in for the XNA Framework 3.1 gamer services (Microsoft.Xna.Framework.GamerServices): the Guide,
// signed-in gamers and their privileges, message boxes and the storage device selector. Everything happens
// at once in this process: profiles are local ("Player1".."Player4"), sign-in goes to the pad whose press
// opened it (else the lowest free pad), nothing is on Xbox LIVE, the game is unpaid (trial mode) and nothing
// can be bought.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    #region Enums and exceptions

    /// <summary>
    /// Icon shown beside the text of a Guide message box.
    /// </summary>
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning
    }

    /// <summary>
    /// Who a gamer may deal with for a privilege.
    /// </summary>
    public enum GamerPrivilegeSetting
    {
        Blocked,
        Everyone
    }

    /// <summary>
    /// Thrown when a gamer lacks the privilege an operation needs (e.g. online sessions in trial mode).
    /// </summary>
    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException()
            : base("The gamer does not have the privilege required for this operation.")
        {
        }
    }

    /// <summary>
    /// Thrown when a Guide call is made while the Guide is already on screen.
    /// </summary>
    public class GuideAlreadyVisibleException : Exception
    {
    }

    #endregion

    #region Gamers

    /// <summary>
    /// A read-only list of gamers.
    /// </summary>
    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> list)
            : base(list)
        {
        }
    }

    /// <summary>
    /// The gamers signed in on this machine, in pad order.
    /// </summary>
    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list)
            : base(list)
        {
        }

        /// <summary>
        /// The gamer signed in at a pad, or null when nobody is signed in there.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                        return gamer;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Base of every kind of gamer.
    /// </summary>
    public abstract class Gamer
    {
        internal static readonly List<SignedInGamer> signedIn = new List<SignedInGamer>();
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection(signedIn);

        string gamertag;

        internal Gamer(string gamertag)
        {
            this.gamertag = gamertag;
        }

        /// <summary>
        /// The gamers signed in on this machine.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag
        {
            get { return gamertag; }
        }

        /// <summary>
        /// Free for the game's own use.
        /// </summary>
        public object Tag { get; set; }
    }

    /// <summary>
    /// What a signed-in gamer is allowed to do.
    /// </summary>
    public class GamerPrivileges
    {
        internal GamerPrivileges(GamerPrivilegeSetting allowCommunication, bool allowPurchaseContent)
        {
            AllowCommunication = allowCommunication;
            AllowPurchaseContent = allowPurchaseContent;
        }

        public GamerPrivilegeSetting AllowCommunication { get; private set; }

        public bool AllowPurchaseContent { get; private set; }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// A local profile signed in at a pad. Not on Xbox LIVE, so it has no friends; it may talk to
    /// everyone but buy nothing.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
            : base(gamertag)
        {
            PlayerIndex = playerIndex;
            Avatar = AvatarDescription.CreateRandom();
            Privileges = new GamerPrivileges(GamerPrivilegeSetting.Everyone, false);
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public AvatarDescription Avatar { get; private set; }

        public GamerPrivileges Privileges { get; private set; }

        public bool IsSignedInToLive
        {
            get { return false; }
        }

        /// <summary>
        /// The gamer's friends: none, as the profile is not on Xbox LIVE.
        /// </summary>
        public IEnumerable<Gamer> GetFriends()
        {
            return new Gamer[0];
        }

        internal static void RaiseSignedIn(SignedInGamer gamer)
        {
            if (SignedIn != null)
                SignedIn(null, new SignedInEventArgs(gamer));
        }

        internal static void RaiseSignedOut(SignedInGamer gamer)
        {
            if (SignedOut != null)
                SignedOut(null, new SignedOutEventArgs(gamer));
        }
    }

    #endregion

    #region Guide

    /// <summary>
    /// An asynchronous call that is already over when it is handed out.
    /// </summary>
    internal class CompletedAsyncResult : IAsyncResult
    {
        ManualResetEvent waitHandle;

        public CompletedAsyncResult(object result, Exception error, object asyncState)
        {
            Result = result;
            Error = error;
            AsyncState = asyncState;
        }

        public object Result { get; private set; }

        /// <summary>
        /// The failure of the operation, thrown again by its End call.
        /// </summary>
        public Exception Error { get; private set; }

        public object AsyncState { get; private set; }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                if (waitHandle == null)
                    waitHandle = new ManualResetEvent(true);
                return waitHandle;
            }
        }

        /// <summary>
        /// Builds the result and calls the callback at once.
        /// </summary>
        public static IAsyncResult Complete(object result, Exception error, AsyncCallback callback, object asyncState)
        {
            CompletedAsyncResult asyncResult = new CompletedAsyncResult(result, error, asyncState);
            if (callback != null)
                callback(asyncResult);
            return asyncResult;
        }

        /// <summary>
        /// The result of an End call: rethrows the failure, else gives the value.
        /// </summary>
        public static object End(IAsyncResult result)
        {
            CompletedAsyncResult completed = result as CompletedAsyncResult;
            if (completed == null)
                throw new ArgumentException("The IAsyncResult was not returned by the matching Begin call.", "result");
            if (completed.Error != null)
                throw completed.Error;
            return completed.Result;
        }
    }

    /// <summary>
    /// The console's system interface. It never shows: boxes and selectors answer at once.
    /// </summary>
    public static class Guide
    {
        static bool simulateTrialMode = true;
        static readonly List<string> composedMessages = new List<string>();
        static readonly StorageDevice storageDevice = new StorageDevice();

        #region Test hooks

        /// <summary>
        /// TEST HOOK: whether the game runs as an unpaid trial (true by default). Only tests set it.
        /// </summary>
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        /// <summary>
        /// TEST HOOK: the texts given to ShowComposeMessage, oldest first.
        /// </summary>
        public static List<string> ComposedMessages
        {
            get { return composedMessages; }
        }

        /// <summary>
        /// TEST HOOK: signs in the local profile PlayerN at a pad (N = pad number) and raises
        /// SignedInGamer.SignedIn. Gives the gamer already there, if any.
        /// </summary>
        public static SignedInGamer SignIn(PlayerIndex index)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[index];
            if (gamer != null)
                return gamer;

            gamer = new SignedInGamer("Player" + ((int)index + 1), index);
            List<SignedInGamer> list = Gamer.signedIn;
            int position = 0;
            while (position < list.Count && list[position].PlayerIndex < index)
                position++;
            list.Insert(position, gamer);
            SignedInGamer.RaiseSignedIn(gamer);
            return gamer;
        }

        /// <summary>
        /// TEST HOOK: signs out the gamer at a pad, if any, and raises SignedInGamer.SignedOut.
        /// </summary>
        public static void SignOut(PlayerIndex index)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[index];
            if (gamer == null)
                return;
            Gamer.signedIn.Remove(gamer);
            SignedInGamer.RaiseSignedOut(gamer);
        }

        #endregion

        /// <summary>
        /// True while the game is an unpaid trial.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return simulateTrialMode; }
        }

        /// <summary>
        /// The Guide is never on screen.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Opens the marketplace offer; nothing is sold, so the game stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Signs in a local profile at the pad pressed in this frame when nobody is signed in
        /// there, else at the lowest pad where nobody is signed in.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            PlayerIndex? pressed = GamePad.PressedPad;
            if (pressed.HasValue && Gamer.SignedInGamers[pressed.Value] == null)
            {
                SignIn(pressed.Value);
                return;
            }
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (Gamer.SignedInGamers[index] == null)
                {
                    SignIn(index);
                    return;
                }
            }
        }

        /// <summary>
        /// "Sends" a message: prints it and keeps its text.
        /// </summary>
        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            composedMessages.Add(text);
            Console.WriteLine("compose message: " + text);
        }

        /// <summary>
        /// Shows a message box, answered at once with the focus button.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Complete((int?)focusButton, null, callback, state);
        }

        /// <summary>
        /// The index of the button chosen in the box.
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)CompletedAsyncResult.End(result);
        }

        /// <summary>
        /// Asks for a storage device: the only one is chosen at once.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Complete(storageDevice, null, callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)CompletedAsyncResult.End(result);
        }
    }

    /// <summary>
    /// The component that pumps gamer services; here there is nothing to pump.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    #endregion
}
