/*
 * Six colour names, numbered 0 to 5 and stored as bytes.
 */
using System.Windows.Forms;

namespace GalraNo.Faxing.FaxRoutingSvcManager
{
	public enum RtfColor : byte
	{
		black, green, blue, red, yellow, white
	} 
} // end of namespace
