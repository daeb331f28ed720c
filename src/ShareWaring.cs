/*
 * Shows the cooldown message that ShareResult passes in when it spawns the warning.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareWaring : MonoBehaviour
{
	[SerializeField]
	private Text _text;

	public void SetText(string text){
		_text.text = text;
	}
}
