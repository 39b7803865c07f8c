/*
 * Entry point that runs ViewerForm as the application's main window.
 */
using System.Windows.Forms;

namespace ixnoZa.DVR
{
	class DVRViewerApp
	{
		static void Main() 
		{			
			Application.Run(new ViewerForm());
		}
	}
}
