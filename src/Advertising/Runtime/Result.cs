/*
 * Outcome codes for ad calls; Finished and Ok are aliases equal to Success.
 */
namespace Advertising.Enums
{
	public enum Result
	{
		Success,
		NoInternet,
		NoAdvertise,

		Fail,

		GlobalError,

		Finished = Success,
		Ok = Success
	}
}
