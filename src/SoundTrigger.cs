using UnityEngine;

/// <summary>
/// A shooter's firing sound, played through MediaPlayer each time the shooter fires.
/// </summary>
public class SoundTrigger : MonoBehaviour
{
	public string soundName;

	public void Trig()
	{
		MediaPlayer.PlaySound(soundName);
	}
}
