/*
 * Support form state. StartState fills the header, the field labels and the send button from
 * translations, then wires send and cancel. Send passes the text to the feedback manager, with or
 * without the address, and pops the state in either case.
 */
using Common.Managers;
using Common.Managers.States;

namespace States
{
	public class FeedbackState : HomeDesignState<FeedbackStateConnector>
	{
		/// <summary>
		/// Translation keys for the form texts; each lookup also passes an English fallback.
		/// </summary>
		private string keyHeader = "settings.support.header";
		private string keyMail = "settings.support.text1";
		private string keyContent = "settings.support.text2";
		private string keySend = "settings.support.send.button";

		public override void StartState(StartParameter parameter)
		{
			base.StartState(parameter);
			
			TranslationsManager tr = Manager.Get<TranslationsManager>();
			
			connector.header.text = tr.GetText(keyHeader, "SUPPORT");
			// The translated address label is kept so the send handler can tell an untouched field
			// from a typed address.
			string mailLabel = tr.GetText(keyMail, "Email Address");
			connector.mail.text = mailLabel;
			connector.content.text = tr.GetText(keyContent, "Describe your problem");
			connector.send.text = tr.GetText(keySend, "SEND");
			
			connector.buttonSend.AddClickListener(() =>
			{
				// An address field left empty or showing its label routes to SendFeedback, which
				// sends only the content.
				if (connector.mail.text.IsNOTNullOrEmpty() && connector.mail.text != mailLabel)
				{
					Manager.Get<FeedbackManager>().SendFeedbackWithMail(connector.mail.text, connector.content.text);
				}
				else
				{
					Manager.Get<FeedbackManager>().SendFeedback(connector.content.text);
				}
				
				Manager.Get<StateMachineManager>().PopState();
			});
			
			connector.buttonCancel.AddClickListener(Manager.Get<StateMachineManager>().PopState);
		}
	}
}
