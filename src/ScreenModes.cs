/*
 * Three picture display modes named Original, Stretch and Fit, numbered 0 to 2.
 */
namespace ixnoZa.DVR
{
	public enum ScreenModes
	{
		Original	= 0,
		Stretch		= 1,
		Fit			= 2
	}
}
