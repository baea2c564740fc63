/*
 * The resource kinds that can be found on an island.
 */
namespace Survival.Islands.ResOnIsland.Model
{
	public enum ResType
	{
		Fern,
		Reed,
		Tree,
		Stone,
		Bauxite,
		Copper,
		Iron,
		Plumbum,
		Oil,
		Sulfur,
		Water
	}
}
