namespace ixnoZa.DVR
{
	public enum DVRCommands
	{
		Login			=(258),
        GetStatus		=(270),
        GetQuality		=(251),
		/// <summary>
		/// This evaluates to 260.
		/// </summary>
		SetQuality		=(130 * 2),
		SetChannelMode	=(249),
        GetImage        =(998),
		Disconnect		=(999)
	}
}
