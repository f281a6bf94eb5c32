using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;

namespace VelriFen.UCs.Inherit
{
    public class CusToolStrip : ToolStrip
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The default constructor assigns the borderless renderer.
        /// </summary>
        public CusToolStrip()
        {
            InitializeComponent();
            // Must come after InitializeComponent; assigning Renderer also switches RenderMode to
            // custom.
            base.Renderer = new CusBorderTSPro();
        }

        /// <summary>
        /// Designer constructor: it only registers with the container and keeps the stock renderer,
        /// unlike the default constructor.
        /// </summary>
        public CusToolStrip(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
