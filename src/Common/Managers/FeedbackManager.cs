using UnityEngine;

namespace Common.Managers
{
    public class FeedbackManager : Manager
    {
        public void SendFeedback(string content)
        {
            Debug.Log("Feedback: " + content);
        }

        public void SendFeedbackWithMail(string mail, string content)
        {
            Debug.Log("Feedback from " + mail + ": " + content);
        }
    }
}
