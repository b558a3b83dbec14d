/*
 * Writes one string to every text in texts; reading returns the first one's text, or empty when
 * there are none.
 */
using TMPro;
using UnityEngine;

public class MultipleText : MonoBehaviour
{
	public TextMeshProUGUI[] texts;

	public void SetText(string value)
	{
		text = value;
	}

	public string text
	{
		get
		{
			if (texts != null && texts.Length > 0)
				return texts[0].text;
			return string.Empty;
		}

		set
		{
			for (int i = 0; i < texts.Length; i++)
			{
				texts[i].SetText(value);
			}
		}
	}
}
