using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using pictureView;

namespace LControllerCommonCls.UCs
{
    /// <summary>
    /// 说明：串口通讯数据指示－当串口有数据发送出去或接收到数据时，则颜色闪烁
    /// </summary>
    public class UCComDataTransHinter : CPicViewerBackGround
    {
        private Color flashColor = Color.Green;

        public Color FlashColor
        {
            get { return flashColor; }
            set { flashColor = value; }
        }

        /// <summary>
        /// 闪烁
        /// </summary>
        public void Flash()
        {

        }//Flash

        public UCComDataTransHinter()
        {
            InitializeComponent();
        }

        #region 重载基类的属性和方法
        /// <summary>
        /// 绘制背景
        /// </summary>
        /// <param name="graphicsObject"></param>
        protected override void DrawBackGroundContent(Graphics graphicsObject)
        {
            base.DrawBackGroundContent(graphicsObject);
            try
            {

            }
            catch (Exception)
            {
            }
        }//DrawBackGroundContent

        /// <summary>
        /// 绘制内容
        /// </summary>
        /// <param name="graphicsObject"></param>
        protected override void DrawContent(Graphics graphicsObject)
        {
            try
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                base.DrawContent(graphicsObject);
            }
        }//DrawContent
        #endregion


        #region 组件设计器产生的代码
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UCComDataTransHinter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UCComDataTransHinter";
            this.Size = new System.Drawing.Size(30, 27);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
