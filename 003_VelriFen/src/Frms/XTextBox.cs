/*
 * LinesCount passes a raw message to DefWndProc and returns its result as an int.
 */
using System;
using System.Windows.Forms;

namespace VelriFen.Frms
{
	public class XTextBox : TextBox
	{
		public int LinesCount()
		{
			Message msg = Message.Create(this.Handle, 0xBA, (IntPtr)0, (IntPtr)0);
			this.DefWndProc(ref msg);
			return msg.Result.ToInt32();
		}
	}
}
