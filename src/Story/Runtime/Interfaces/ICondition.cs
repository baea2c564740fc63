/*
 * Quest condition with setup, teardown, and checks for whether it is actual and complete.
 */
namespace Quests
{
	public interface ICondition
	{
		void Initialize();
		void Destroy();

		bool IsActual();
		bool IsComplete();
	}
}
