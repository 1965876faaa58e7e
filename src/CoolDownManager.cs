using UnityEngine;

/// <summary>
/// HUD cooldown of a plane's special move: the icon of the plane's move and a fill sprite that
/// grows from 0 to 1 while the move recharges. Time is game time, so a pause holds it.
/// </summary>
public class CoolDownManager : MonoBehaviour
{
	public UISprite icon;
	public UISprite fill;
	/// <summary>
	/// Where the widget stands for slot 1; each further slot is slotOffset further on.
	/// </summary>
	public Vector3 firstSlotPos;
	public Vector3 slotOffset = new Vector3(0, 80, 0);

	private float duration;
	private float endTime;
	private bool shown;

	public bool isReady
	{
		get { return Time.time >= endTime; }
	}

	public void CoolDown(float seconds)
	{
		duration = seconds;
		endTime = Time.time + seconds;
		SetVisible(true);
		UpdateFill();
	}

	public void ShortCoolDown(float seconds)
	{
		endTime -= seconds;
		UpdateFill();
	}

	public void Cancle()
	{
		endTime = 0;
		UpdateFill();
		SetVisible(false);
	}

	public void Show()
	{
		SetVisible(true);
		UpdateFill();
	}

	public void SetIcon(string spriteName)
	{
		icon.spriteName = spriteName;
	}

	public void SetPos(int slot)
	{
		transform.localPosition = firstSlotPos + slotOffset * (slot - 1);
	}

	void Update()
	{
		// Keeps the sprites as last asked; in the first frame this hides a widget no plane has shown.
		SetVisible(shown);
		UpdateFill();
	}

	void UpdateFill()
	{
		if (isReady || duration <= 0)
		{
			fill.fillAmount = 1;
		}
		else
		{
			fill.fillAmount = 1 - (endTime - Time.time) / duration;
		}
	}

	void SetVisible(bool visible)
	{
		shown = visible;
		icon.gameObject.SetActive(visible);
		fill.gameObject.SetActive(visible);
	}
}
