/*
 * Chooses whether AddAccountForm starts blank or prefilled from an account.
 */
namespace ixnoZa.DVR
{
	public enum AddAccountActions
	{
		Add		= 0,
		Modify	= 1
	}
}
