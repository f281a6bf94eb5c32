/*
 * PictureBox that steps through the Images list, showing the next image on each click and wrapping
 * back to the first after the last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace VelriFen.UCs
{
    /// <summary>
    /// 多个图片进行轮播
    /// 支持点击循环轮播图片
    /// </summary>
    public class picsScroller : PictureBox
    {
        protected List<Image> lsImgs = new List<Image>();
        public picsScroller()
        {
            InitializeComponent();
        }

        public List<Image> Images
        {
            get { return lsImgs; }
            set { lsImgs = value; }
        }
        /// <summary>
        /// -1 means nothing is shown yet, so the first click computes (-1 + 1) % Count = 0 and
        /// shows the first image.
        /// </summary>
        protected int curImgIdx = -1;
        public int CurImageIndex
        {
            get
            { return curImgIdx; }
            set
            {
                curImgIdx = value;
                // Any index is stored, but the picture changes only for a valid one; replacing
                // Images or assigning an out-of-range index keeps the current picture.
                if (curImgIdx >= 0 && curImgIdx < lsImgs.Count)
                {
                    this.Image = lsImgs[curImgIdx];
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (lsImgs.Count > 0)
                CurImageIndex = (curImgIdx + 1) % lsImgs.Count;
            base.OnClick(e);
        }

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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        private System.ComponentModel.IContainer components = null;
    }
}
