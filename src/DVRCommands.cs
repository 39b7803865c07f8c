/*
 * Identifies which command finished in DVRCommandCompleted events raised by DVRClient.
 */
namespace ixnoZa.DVR
{
	public enum DVRCommands
	{
		Login			=(258),
        GetStatus		=(270),
        GetQuality		=(251),
		SetQuality		=(260),
		SetChannelMode	=(249),
        GetImage        =(998),
		Disconnect		=(999)
	}
}
