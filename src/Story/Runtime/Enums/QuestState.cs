/*
 * Quest lifecycle states, listed as None, Awake, Start, Finished, Done.
 */
namespace Quests.Enums
{
	public enum QuestState
	{
		None,
		Awake,
		Start,
		Finished,
		Done
	}
}
