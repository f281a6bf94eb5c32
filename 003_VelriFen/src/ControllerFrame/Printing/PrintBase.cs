/*
 * Prints pages that subclasses build, using Windows Forms printing. printCfg shows a print dialog
 * and, if the user confirms, starts a PrintDocument job. The job's PrintPage handler builds the
 * page list once, on its first callback. It then prints the page at curPrintPage and steps along
 * the printPages linked list, telling the printer whether more pages follow. Subclasses fill
 * printPages and set curPrintPage in ConstructPrintPages. A page stored as a List<ItemPrintBase>
 * is drawn by calling Print on each item in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Spring.Context;
using VelriFen.Globals;
using VelriFen.WorkFlow;


namespace VelriFen.ControllerFrame.Printing
{
    public class ItemPrintBase
    {
        /// <summary>
        /// Drawing origin in page coordinates; the base Print ignores it, and subclasses decide how
        /// it is used.
        /// </summary>
        public PointF pos;

        public virtual void Print(Graphics g)
        {
        }
    }

    public class StringPrint: ItemPrintBase
    {
        public string str = "";
        public Font font = null;
        public Brush br = null;

        /// <summary>
        /// The default item draws in black with a fixed 16-point font. Its text stays empty until
        /// str is set.
        /// </summary>
        public StringPrint()
        {
            font = new Font("宋体", 16);
            br = new SolidBrush(Color.Black);
        }

        public StringPrint(Font ft, Brush br, PointF pos, String str)
        {
            font = ft;
            this.br = br;
            this.pos = pos;
            this.str = str;
        }

        public override void Print(Graphics g)
        {
            base.Print(g);
            GDIDrawStringComplement.DrawString(g, pos, str, font, br);
        }
    }


    public class PrintBase : ControllerBase
    {
        protected bool bHaveConsPages = false;

        protected float baseX = 20;
        protected float baseY = 20;
        protected float curX = 20;
        protected float curY = 20;
        protected LinkedListNode<object> curPrintPage = null;
        protected LinkedList<object> printPages = new LinkedList<object>(); 

        public virtual void printCfg()
        {
            PrintDocument printdoc = new PrintDocument();
            printdoc.PrintPage += new PrintPageEventHandler(printdoc_PrintPage);

            PrintDialog print = new PrintDialog();
            //设置打印对话框的属性，按自己的情况随便设置一下了
            print.PrinterSettings = printdoc.PrinterSettings;
            print.ShowNetwork = true;
            print.Document = printdoc;
            if (print.ShowDialog() == DialogResult.OK)
            {
                // Clearing the flag makes every confirmed print job rebuild its pages on its first
                // PrintPage callback. Without this, a second job would reuse the pages left from
                // the first.
                bHaveConsPages = false;
                printdoc.Print();
            }

        }

        /// <summary>
        /// PrintDocument calls this once per page until HasMorePages is false. For three pages, the
        /// first call builds the list, prints page 1 and moves to page 2. The third call prints
        /// page 3, finds no Next and stops the job.
        /// </summary>
        protected virtual void printdoc_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            if (!bHaveConsPages)
            {
                bHaveConsPages = true;
                ConstructPrintPages(e);
            }

            // If ConstructPrintPages leaves curPrintPage null, the job ends after one callback
            // with nothing drawn.
            if (curPrintPage != null)
            {
                //打印  
                PrintPage(curPrintPage.Value, e);

                //存在下一页  
                if (curPrintPage.Next != null)
                {
                    e.HasMorePages = true;
                    curPrintPage = curPrintPage.Next;
                }
                else
                {
                    e.HasMorePages = false;
                }
            }
            else
            {
                e.HasMorePages = false;
            }
        }

        /// <summary>
        /// Overrides should call this to clear old pages, then add their own pages and point
        /// curPrintPage at the first node.
        /// </summary>
        protected virtual void ConstructPrintPages(PrintPageEventArgs e)
        {
            printPages.Clear();
        }

        protected virtual void PrintPage(object page, PrintPageEventArgs e)
        {
            // Any other page type is skipped silently unless a subclass overrides this method.
            if (page is List<ItemPrintBase>)
            {
                List<ItemPrintBase> p = page as List<ItemPrintBase>;
                foreach (ItemPrintBase ip in p)
                    ip.Print(e.Graphics);
            }
        }
    }
}
