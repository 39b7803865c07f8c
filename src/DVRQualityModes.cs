/*
 * Quality levels that DVRCommandSetQuality maps to request codes, Highest to "04".
 */
namespace ixnoZa.DVR
{
	public enum DVRQualityModes
	{
		Highest	= 0,
		High	= 1,
		Middle	= 2,
		Normal	= 3,
		Low		= 4
	}
}
