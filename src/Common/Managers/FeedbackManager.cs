/*
 * Posts the player's feedback, with or without a mail address, to the server's feedback path; each
 * public sender builds its form and Send adds the game name from ConnectionInfoManager.
 */
using System.Collections.Generic;

namespace Common.Managers
{
    /// <summary>
    /// Sends the player's feedback to the game's server.
    /// </summary>
    public class FeedbackManager : Manager
    {
        public const string FEEDBACK_PATH = "feedback/send";

        public void SendFeedback(string content)
        {
            Send(new Dictionary<string, object> { { "content", content } });
        }

        public void SendFeedbackWithMail(string mail, string content)
        {
            Send(new Dictionary<string, object> { { "mail", mail }, { "content", content } });
        }

        void Send(Dictionary<string, object> parameters)
        {
            ConnectionInfoManager connection = Get<ConnectionInfoManager>();
            // The three-argument overload used here ignores the answer and only logs an error, so
            // the caller never learns whether sending worked.
            parameters["gamename"] = connection.gameName;
            SimpleRequestMaker.MakeRequest(connection.homeURL, FEEDBACK_PATH, parameters);
        }
    }
}
