namespace CalveVan.Scripting
{
	/// <summary>
	/// The party's facings, as AreaMap numbers them.
	/// </summary>
	public enum Direction
	{
		South = 2,
		West = 4,
		East = 6,
		North = 8
	}
}
