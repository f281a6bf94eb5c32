/*
 * Shows a FrmProgress window behind IProgressor. Intial must run first: it builds a table that
 * maps each step index to a bar value and then shows the form. The hint and Step methods use the
 * form without a null check, so they expect it to be open. Cancel and Dispose both close the form
 * and clear the field; cancel then calls the stored callback.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using VelriFen.Interfaces;

namespace VelriFen.Frms
{
	public class FrmProgressor : IProgressor
	{
		protected WaitCallback  cancelBack = null;
		protected object cancelPara = null;
		
		protected FrmProgress  prgress;
		
		public void Intial(double totalEle, string hintTxt = "", WaitCallback cancelBack = null, object para = null)
		{
			this.cancelBack = cancelBack;
			this.cancelPara = para;
			
			prgress = new FrmProgress();
			
			// Each step gets an equal share of the bar range. The last step is set to Maximum so
			// rounding cannot leave the bar short; for example, a 0 to 100 bar over 3 steps gives
			// 33, 66 and 100.
			double j = (prgress.proBar.Maximum-prgress.proBar.Minimum)*1.0/totalEle;
			for (int i=0; i<totalEle; i++)
			{
				if (i!=totalEle-1)
					prgress.barField.Add( new KeyValuePair<int,int>(i, (int)(i*j+prgress.proBar.Minimum+j)));
				else
					prgress.barField.Add( new KeyValuePair<int,int>(i, prgress.proBar.Maximum));
			}
			prgress.btnCancel.Click+=btnCancel_Click;
			
			prgress.lblHeader.ForeColor = Color.Black;
			prgress.lblHeader.Text = hintTxt;
			prgress.StartPosition = FormStartPosition.CenterScreen;
			
			prgress.Show();
			prgress.BringToFront();
		}
		void btnCancel_Click(object sender, EventArgs e)
		{
			if (prgress!=null) {prgress.Close();  prgress=null;}
			if (this.cancelBack!=null)  this.cancelBack.Invoke(cancelPara);
		}
		public void ChangeHintTxt(string txt)
		{
			prgress.lblHeader.Text= txt;
			prgress.lblHeader.Refresh();
		}
		public void Close()
		{
			Dispose();
		}
		public void Dispose()
		{
			if (prgress!=null) {prgress.Close();  prgress=null;}
		}
		public void ChangeHintTxtColor(Color clr)
		{
			prgress.lblHeader.ForeColor=clr;
			prgress.lblHeader.Refresh();
		}
		public void Step(double iCount)
		{
			prgress.PerformField((int)iCount);
		}
		public void ChangeHint(string txt, Color clr)
		{
			prgress.lblHeader.Text = txt;
			prgress.lblHeader.ForeColor = clr;
			prgress.lblHeader.Refresh();
		}
	}
}
