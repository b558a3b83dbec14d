/*
 * Scene references for the support form: translated labels, address and content text, and the send
 * and cancel buttons.
 */
using Common.Managers.States.UI;
using UnityEngine.UI;

namespace States
{
	public class FeedbackStateConnector : UIConnector
	{
		public MultipleText header;
		public MultipleText send;
		public Text mail;
		public Text content;
		
		public Button buttonSend;
		public Button buttonCancel;
	}
}
