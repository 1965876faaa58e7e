using UnityEngine;

/// <summary>
/// A bomb pickup (BombItem, Mode3Item1): it carries a bomb type 0..3 drawn on spawn, shows its
/// icon, and the player who takes it stores or fires that bomb.
/// </summary>
public class BombItem : PickupItem
{
	/// <summary>
	/// Icons of bomb types 0..3: shield, laser, big bomb, bullet rain.
	/// </summary>
	public static string[] spriteNames = {
		"bombIcon-shield",
		"bombIcon-laser",
		"bombIcon-big",
		"bombIcon-rain"
	};

	private int bombType;

	protected override void OnSpawned()
	{
		base.OnSpawned();
		bombType = Random.Range(0, spriteNames.Length);
		GetComponentInChildren<tk2dSprite>().SetSprite(spriteNames[bombType]);
	}

	protected override void Apply(Player player)
	{
		player.EatBomb(bombType);
		GameControl.instance.Mode4EatBomb();
	}
}
