/*
 * Pages through native ads exposed as JSON, with an index-based current item and click and
 * impression reporting by index.
 */
namespace Advertising.Interfaces
{
	public interface INativeProvider
	{
		void LoadMore();
		int Total();

		string GetCurrentJSON();
		int GetCurrentIndex();

		void SendClick(int index);
		void SendImpression(int index);

		void Clean();

		bool IsPackageExists(string package);
	}
}
