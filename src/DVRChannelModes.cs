namespace ixnoZa.DVR
{
	/// <summary>
	/// The value is sent to the recorder as the ch parameter: 0 to 15 are single channels, 16 to
	/// 19 the four-channel views.
	/// </summary>
	public enum DVRChannelModes
	{
		Channel1		= 0,
		Channel2		= 1,
		Channel3		= 2,
		Channel4		= 3,
		Channel5		= 4,
		Channel6		= 5,
		Channel7		= 6,
		Channel8		= 7,
		Channel9		= 8,
		Channel10		= 9,
		Channel11		= 10,
		Channel12		= 11,
		Channel13		= 12,
		Channel14		= 13,
		Channel15		= 14,
		Channel16		= 15,
		Channel1To4		= 16,
		Channel5To8		= 17,
		Channel9To12	= 18,
		Channel13To16	= 19
	}
}
