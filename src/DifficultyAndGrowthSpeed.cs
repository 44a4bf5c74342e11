/*
 * Both enums center on zero: Moderate and Normal equal 0.
 */
namespace CalveVan
{
	public enum Difficulty { Beginner = -2, Easy, Moderate, Hard, VeryHard }
	public enum GrowthSpeed { High = -1, Normal = 0, Low = 1, OldSchool = 2, Casual = -2 }
}
