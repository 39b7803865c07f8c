/*
 * Per-channel states; status bytes from an image reply are cast straight to this type.
 */
namespace ixnoZa.DVR
{
	public enum DVRStatus
	{
		Default	= 0,
		StatusM	= 1,
		StatusA	= 2,
		StatusV	= 4
	}
}
