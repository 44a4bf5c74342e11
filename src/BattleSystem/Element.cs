/*
 * Element kinds; None comes first, so it is the zero default.
 */
namespace CalveVan.BattleSystem
{
	public enum Element
	{
		None,
		Physical, Piercing,
		Fire, Water, Ice, Lightning, Earth, Wind,
		Light, Dark, Death,
		Sound, Ailment, Poison, Mute, Bait,
		AntiHuman, Division
	}
}
