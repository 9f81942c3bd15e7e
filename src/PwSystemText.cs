/*
 * Keeps a main TextMesh and its outline copies showing the same string: setting Text writes all of
 * them, while reading it returns only the main one.
 */
using System.Collections.Generic;
using UnityEngine;

public class PwSystemText : MonoBehaviour
{
	[SerializeField]
	private TextMesh text;
	
	[SerializeField]
	private List<TextMesh> outline = new List<TextMesh>();

	public string Text
	{
		get { return text.text; }
		set
		{
			text.text = value;
			foreach (var t in outline)
			{
				t.text = value;
			}
		}
	}
}
