using UnityEngine;

/// <summary>
/// The tutorial dialog on panel_dialog: Play shows the lines of allDialogStrings[dialogNo] one by
/// one through the typewriter; a click ends the typing of a line or goes to the next line, and
/// after the last line the panel hides and onFinish is raised. dialogNo is left to the listeners.
/// The typewriter runs on RealTime and clicks need no time, so it works while the game is paused.
/// </summary>
public class DialogController : MonoBehaviour {

	public delegate void OnDialogEvent();
	public event OnDialogEvent onFinish;

	public TypeWriterCustom typeWriter;

	string[] lines;
	int lineIndex;

	public void Play(){
		// The lines are taken now, so a listener may change dialogNo while they are shown.
		lines = PlayerData.Instance.allDialogStrings[PlayerData.Instance.dialogNo];
		lineIndex = 0;
		gameObject.SetActive(true);
		typeWriter.Play(lines[lineIndex]);
	}

	void OnClick(){
		if(lines == null){
			return;
		}
		if(typeWriter.Playing()){
			typeWriter.Stop();
			return;
		}
		lineIndex++;
		if(lineIndex < lines.Length){
			typeWriter.Play(lines[lineIndex]);
			return;
		}
		// Cleared before the event, so a listener may start the next dialog at once.
		lines = null;
		gameObject.SetActive(false);
		if(onFinish != null){
			onFinish();
		}
	}
}
