/*
 * Builds a message box with a single Ok button whose text describes a network failure: the
 * constructor hands the exception to the static GetErrorMessage, which logs it and tests it
 * against exception kinds from most specific to most general, returning the first matching
 * resource string.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;


namespace AvatarQuiz
{
    /// <summary>
    /// A MessageBoxScreen with text set to describe the
    /// particular type of network exception.
    /// </summary>
    class NetworkErrorScreen : MessageBoxScreen
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NetworkErrorScreen(Exception exception)
            : base(GetErrorMessage(exception),
                   false,
                   MsgBoxButtons.Ok)
        {
        }


        /// <summary>
        /// Selects the appropriate message from Resources.resx,
        /// depending on what exception was thrown.
        /// </summary>
        static string GetErrorMessage(Exception exception)
        {
            // String concatenation writes the exception's full text to the trace output, keeping
            // detail that the short user-facing message leaves out.
            Trace.WriteLine("Network operation threw " + exception);

            if (exception is GamerPrivilegeException)
            {
                if (Guide.IsTrialMode)
                    return Resources.ErrorTrialMode;
                else
                    return Resources.ErrorGamerPrivilege;
            }
            
            NetworkSessionJoinException joinException = exception as NetworkSessionJoinException;
            
            if (joinException != null)
            {
                // A join error not listed below leaves the switch without returning and falls
                // through to the later type checks.
                switch (joinException.JoinError)
                {
                    case NetworkSessionJoinError.SessionFull:
                        return Resources.ErrorSessionFull; 
                        
                    case NetworkSessionJoinError.SessionNotFound:
                        return Resources.ErrorSessionNotFound;
                        
                    case NetworkSessionJoinError.SessionNotJoinable:
                        return Resources.ErrorSessionNotJoinable;
                }
            }
            
            // Checked before the broader NetworkException case, so if an exception matched both,
            // this more specific message would be chosen.
            if (exception is NetworkNotAvailableException)
            {
                return Resources.ErrorNetworkNotAvailable;
            }
            
            if (exception is NetworkException)
            {
                return Resources.ErrorNetwork;
            }
            
            // Any exception matching none of the checks above gets the generic message.
            return Resources.ErrorUnknown;
        }
    }
}
