/*
 * Extends PictureBox with a grayscale look while disabled, a colour keyed out as transparent, and
 * two background images that Toggle swaps between. Disabling stores the current Image and shows a
 * grayscale copy, and enabling shows the stored one again. While ImageTransColor is set, the
 * BackgroundImage setter keys that colour out and shows the result through Image. It also records
 * whether the assigned image was ImgNormal, and Toggle reads that record.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using VelriFen.Globals;

namespace VelriFen.UCs
{
    /// <summary>
    /// 增加了透明色的图片框，可以用来做按钮使用。可以增加不同的背景图片
    /// </summary>
    public class UCPictureBox : PictureBox
    {
        protected Image imgRealColor = null;

        //设置的透明色
        protected Color imageTransColor = Color.Transparent;
        protected Image imgNormal = null;
        protected Image imgSpecial = null;
        protected bool bImgNormal = true;

        public UCPictureBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 引发事件EnabledChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            // imgRealColor is only written on disable, so enabling shows whatever was saved at the
            // last disable.
            if (this.Enabled)
            {
                this.Image = imgRealColor;
            }
            else
            {
                // 暂时保存的是原始图像
                imgRealColor = this.Image;

                // 用系统所提供的转换办法转换成灰度图，灰度图也是一种不存在的图，提供的系统办法只是近似逼近
                this.Image = CCommon.ConvertToGrayscale(imgRealColor);
            }

            base.OnEnabledChanged(e);
        }

        public Color ImageTransColor
        {
            get { return imageTransColor; }
            set { imageTransColor = value; }
        }

        /// <summary>
        /// 普通图片
        /// </summary>
        public Image ImgNormal
        {
            get { return imgNormal; }
            set
            {
                imgNormal = value;
                // This assignment goes through the overridden BackgroundImage setter below, so the
                // transparency and bImgNormal rules apply to it.
                this.BackgroundImage = this.imgNormal;
            }
        }

        /// <summary>
        /// 特殊图片
        /// </summary>
        public Image ImgSpecial
        {
            get { return imgSpecial; }
            set { imgSpecial = value; }
        }


        /// <summary>
        /// 转换图像
        /// </summary>
        /// 增加了该函数，用来更新待命图片为警戒图片
        public void Toggle()
        {
            // Shows the picture opposite to the one last recorded by the BackgroundImage setter.
            // The flag starts true, so the first call shows ImgSpecial.
            if (bImgNormal)
                this.BackgroundImage = this.ImgSpecial;
            else
                this.BackgroundImage = this.ImgNormal;
        }

        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;

            }
            set
            {

                // Color.Transparent means no key colour. In that case, or when value is null, the
                // image is stored as a plain background and bImgNormal is left unchanged.
                if (imageTransColor != Color.Transparent && value != null)    
                {
                    if (value.Equals(this.ImgNormal))
                        bImgNormal = true;
                    else
                        bImgNormal = false;

                    // The cast requires value to be a Bitmap. MakeTransparent alters that bitmap
                    // in place, so the caller's object, such as imgNormal, is changed too.
                    Bitmap mImageTrans = (Bitmap)value;

                    mImageTrans.MakeTransparent(imageTransColor);
                    // The keyed image goes to Image rather than BackgroundImage, so
                    // base.BackgroundImage keeps its earlier value.
                    base.Image = (Image)mImageTrans;
                }
                else
                {
                    base.BackgroundImage = value;
                }


            }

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
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
