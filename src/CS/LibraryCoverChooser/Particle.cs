/*
 * Each instance is one album tile in a cover-chooser view, drawn as cover artwork, a coloured
 * rectangle, a text label or a labelled circle. The constructor places a particle along a diagonal
 * according to its colour's hue and sizes it from how many particles the shared parent reports as
 * visible. Three static fields are shared by every particle: the parent chooser, the random
 * generator and the largest radius seen so far. The parent must be assigned before Bounds, cover
 * loading or genre text are used, because those paths dereference it without a check. Cover art is
 * loaded on a background thread started by LookForCoverart; that thread fills the image field and
 * raises NeedToRedraw. The public draw overload that takes a frame flag does the highlight, frame
 * and caption work, then hands an inner rectangle to the second overload, which paints the
 * particle itself.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;

namespace Moose
{
    class LibraryCoverChooserParticle : IDisposable
    {
        /// <summary>
        /// Shared by all particles; supplies the background offset, the visible particle count, the
        /// album image loader and the library used for genre names.
        /// </summary>
        public static LibraryCoverChooser m_Parent;
        /// <summary>
        /// Top-left corner in the chooser's own coordinate space; draw adds the visible rectangle's
        /// origin and Bounds adds the background top.
        /// </summary>
        public double x;
        public double y;
        /// <summary>
        /// Velocity components; CreateParticle resets both to zero.
        /// </summary>
        public double vx;
        public double vy;
        /// <summary>
        /// Despite the name, radiusX and radiusY are used as the full width and height of the
        /// drawing rectangle, and the code keeps them equal.
        /// </summary>
        public double radiusX;
        public double radiusY;
        public Color m_Colour;
        /// <summary>
        /// Rotation in degrees; CreateParticle replaces the initial 20 with a value from -10 to 9.
        /// </summary>
        public double angle = 20;

        // Creation stuff
        public static Random m_rnd;
        /// <summary>
        /// High-water mark of radiusX across all particles; CreateParticle and ResetRadius only
        /// ever raise it.
        /// </summary>
        public static double nLargestRadius;

        // Layout stuff
        public double m_LayoutX;
        public double m_LayoutY;
        /// <summary>
        /// Target size set by ResetRadius; in layout mode only these fields change there, not
        /// radiusX and radiusY.
        /// </summary>
        public double m_DesiredRadiusX;
        public double m_DesiredRadiusY;
        public Point m_DesiredNonLayoutPos;

        private bool m_bVisible;
        public bool m_bSelected;
        public bool m_bVanishing;
        public bool m_bLookedForCover;
        public bool m_bNeedToRedraw;
        /// <summary>
        /// m_image is written by CacheImage on the worker thread and read by draw on the painting
        /// thread.
        /// </summary>
        private Library.Album m_album;
        private Image m_image;
        public Rectangle Bounds
        {
            // Screen rectangle shifted down by the parent's background top, e.g. x=10, y=5, radius
            // 30 and a background top of 40 give (10, 45, 30, 30).
            get { return new Rectangle((int)x, (int)y + m_Parent.GetBackgroundRect().Top, (int)radiusX, (int)radiusY); }
        }

        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }
        /// <summary>
        /// Non-null while a cover load is in flight; LookForCoverart checks it so that only one
        /// loading thread runs per particle.
        /// </summary>
        private Thread m_threadCachingCover = null;

        public bool Vanishing
        {
            get { return m_bVanishing; }
            set
            {
                m_bVanishing = value;
                // Turning vanishing on aborts any cover load in progress and drops the thread
                // reference; turning it off does nothing else.
                if (m_bVanishing)
                {
                    if (m_threadCachingCover != null)
                    {
                        m_threadCachingCover.Abort();
                    }
                    m_threadCachingCover = null;
                }
            }
        }

        public bool LookedForCover
        {
            get { return m_bLookedForCover; }
            set { m_bLookedForCover = value; }
        }

        public bool NeedToRedraw
        {
            get { return m_bNeedToRedraw; }
            set { m_bNeedToRedraw = value; }
        }

        public Library.Album Album
        {
            get { return m_album; }
            set { m_album = value;  }
        }

        /// <summary>
        /// Picks a random opaque colour; Next(255) yields 0 to 254 for each channel.
        /// </summary>
        public LibraryCoverChooserParticle()
        {
            // The generator is created lazily by the first particle and then shared, so particles
            // built in quick succession do not each get a tick-seeded generator of their own.
            if (m_rnd == null)
            {
                m_rnd = new System.Random((int)DateTime.Now.Ticks);
            }

            Color c = Color.FromArgb(255, m_rnd.Next(255), m_rnd.Next(255), m_rnd.Next(255));
            CreateParticle(c);
            m_bVisible = true;
        }

        public LibraryCoverChooserParticle(Color c)
        {
            if (m_rnd == null)
            {
                m_rnd = new System.Random((int)DateTime.Now.Ticks);
            }

            CreateParticle(c);

            m_bVisible = true;
        }

        /// <summary>
        /// Releases the cached cover image and drops the thread reference without stopping the
        /// thread.
        /// </summary>
        public void Dispose()
        {
            m_threadCachingCover = null;

            if (m_image != null)
            {
                m_image.Dispose();
            }
            m_image = null;
        }

        /// <summary>
        /// Returns a size that shrinks with the square root of the visible count, so the total area
        /// stays roughly constant.
        /// </summary>
        private double CalculateDefaultParticleSize()
        {
            // With no parent, or fewer than two visible particles, the default is a fixed 20.
            if ((m_Parent == null) || (m_Parent.VisibleParticleCount() < 2))
            {
                return 20;
            }
            // For example, if width times kRadiusFactor came to 200 and 16 particles were visible,
            // the result would be 200 / 4 = 50.
            double newrad = (((LibraryCoverChooser.width * LibraryCoverChooser.kRadiusFactor) / Math.Sqrt(m_Parent.VisibleParticleCount())));

            // Clamped to at least 2, which keeps the later m_rnd.Next(radius / 2) argument
            // non-negative.
            if (newrad < 2)
            {
                newrad = 2;
            }
            return newrad;
        }

        static LibraryCoverChooserParticle()
        { 
            
        }

        /// <summary>
        /// Resets velocity, derives position and size from the colour, and picks a random tilt;
        /// both constructors call it.
        /// </summary>
        public void CreateParticle(Color c)
        {
            vx = 0;
            vy = 0;

            // Colour -> Position
            m_Colour = c;
            // Hue runs from 0 to 360 degrees, so particles are spread along the diagonal from the
            // top-left toward the bottom-right by hue.
            float h = c.GetHue();

            // For example, a hue of 180 puts the particle at half the width and half the height.
            x = (float)(h * LibraryCoverChooser.width) / 360.0f;
            y = (float)(h * LibraryCoverChooser.height) / 360.0f;

            radiusX = CalculateDefaultParticleSize();
            // Adds a random 0 to radius/2 - 1, so a default size of 20 becomes 20 to 29.
            radiusX = radiusX + (double)m_rnd.Next((int)(radiusX / 2));
    
            if (radiusX < 1)
            {
                radiusX = 1;
            }
            // Clamps the position to at least 1; a hue of 0 would otherwise place the particle at
            // the origin.
            if (x < 1)
            {
                x = 1;
            }
            if (y < 1)
            {
                y = 1;
            }

            if (radiusX > nLargestRadius)
            {
                nLargestRadius = radiusX;
            }

            // Needs to be circular
            radiusY = radiusX;

            // Next(20) gives 0 to 19, so the tilt ranges from -10 to 9 degrees.
            angle = m_rnd.Next(20) - 10;
        }

        /// <summary>
        /// Grows both dimensions equally without updating nLargestRadius or the desired radii.
        /// </summary>
        public void IncreaseRadius(double dVal)
        {
            radiusX += dVal;
            radiusY += dVal;
        }

        /// <summary>
        /// Places the particle at random so that it fits inside the chooser area.
        /// </summary>
        public void RandomPosition()
        {
            try
            {
                // Next throws ArgumentOutOfRangeException when the particle is wider or taller
                // than the area; the empty catch then leaves the old position in place.
                x = m_rnd.Next((int)(LibraryCoverChooser.width - radiusX));
                y = m_rnd.Next((int)(LibraryCoverChooser.height - radiusY));
            }
            catch
            {
            
            }
        }

        /// <summary>
        /// A positive nValue sets the actual and desired sizes at once. Otherwise, layout mode
        /// updates only the desired size, and normal mode resets the actual size to the layout
        /// radius plus jitter.
        /// </summary>
        public void ResetRadius(int nValue, bool bLayoutMode)
        {
            if (nValue > 0)
            {
                radiusX = nValue;
                radiusY = nValue;

                m_DesiredRadiusX = nValue;
                m_DesiredRadiusY = nValue;
            }
            else
            {
                // Reset to the default!
                if (bLayoutMode)
                {
                    // Leaves the desired size alone only when radiusX already equals both
                    // m_LayoutX and the shared layout radius.
                    if ((radiusX != m_LayoutX) || (radiusX != LibraryCoverChooser.m_nLayoutRadius))
                    {
                        m_DesiredRadiusX = LibraryCoverChooser.m_nLayoutRadius;
                        m_DesiredRadiusY = LibraryCoverChooser.m_nLayoutRadius;
                    }
                }
                else
                {
                    radiusX = LibraryCoverChooser.m_nLayoutRadius;
                    // Adds the same random jitter as CreateParticle, e.g. a layout radius of 40
                    // becomes 40 to 59.
                    radiusX = radiusX + (double)m_rnd.Next((int)(radiusX / 2));

                    m_DesiredRadiusX = radiusX;
                    m_DesiredRadiusY = radiusX;
                }
            }

            if (radiusX > nLargestRadius)
            {
                nLargestRadius = radiusX;
            }

            // Forces the particle square after every path; in the layout branch this copies the
            // current width, not the desired one.
            radiusY = radiusX;

        }

        /// <summary>
        /// Converts RGB components to [hue in degrees, saturation from 0 to 1, value = largest
        /// component]; for example r=1, g=0.5, b=0 gives M=1, m=0, sat=1 and hue 0.5 × 60 = 30.
        /// </summary>
        float[] RGBtoHSV(float r, float g, float b)
        {
            float M, m;
            float delta, hue = 0, sat = 0, val;

            /* Get the maximum and minimum RGB components to establish the 
               Value */
            M = (r > g ? r : g);
            M = (M > b ? M : b);

            m = (r < g ? r : g);
            m = (m < b ? m : b);

            val = M;

            /* To calculate the Saturation we first find the difference between 
               M and m. If M and m are both zero (i.e. R=G=B=0), we set 
               saturation to zero to avoid division-by-zero. Otherwise, the 
               saturation is the difference divided by the maximum color component 
               value. */
            sat = (M != 0 ? (M - m) / M : 0);

            /* Calculation of hue. If saturation is zero, the color is a 
               shade of gray and we leave the hue set to zero. Otherwise, 
               we calculate the hue in a way that depends on whether the 
               red, green or blue component is the maximum of the three. We 
               note in passing that H can never exactly equal 360 as this is
               equivalent to a zero hue: H is always in the range 0 <= H < 360 */
            hue = 0;
            if (sat == 0)
            {
                /* If Saturtation is 0, then all colors are the same.   
                   (This is some flavor of gray.)  Hue it totally meaningless */
                hue = 0;
            }
            else /* sat != 0 */
            {
                /* delta is the amount each color component contributed 
                   to the satuation.  Since we already know that M was 
                   also our Value, it is easy to calculate Hue from 
                   delta.*/
                delta = M - m;  /* Chroma */
                // When two components tie for the maximum, the earlier branch wins, so red is
                // checked before green and green before blue.
                if (r == M) /* between yellow and magenta */
                {
                    hue = (g - b) / delta;
                }
                else if (g == M) /* between cyan and yellow */
                {
                    hue = 2 + (b - r) / delta;
                }
                else if (b == M) /* between magenta and cyan */
                {
                    hue = 4 + (r - g) / delta;
                }

                /* Scale hue to be degrees on the color wheel (i.e. 0 to 360) */
                hue = hue * 60;
                /* make sure hue is a positive number (i.e. -10 should be 350) */
                if (hue < 0)
                {
                    hue = hue + 360;
                }

            }

            float[] retval = new float[3];

            retval[0] = hue;
            retval[1] = sat;
            retval[2] = val;


            return retval;

        }

        /// <summary>
        /// Saves the graphics state, moves the origin to (x, y) and rotates about that corner,
        /// draws the image with a black border at the new origin, then restores the state so later
        /// drawing is not rotated.
        /// </summary>
        public static void DrawImageRotated(Graphics g, Image img, float x, float y, float width, float height, float angle)
        {
            GraphicsState state = g.Save();
            g.TranslateTransform(x, y);
            g.RotateTransform(angle);

            GraphicsUtils.ApplyRenderQuality(g, GraphicsUtils.RenderQualityCA);
            RectangleF rectF = new RectangleF(0,0, width, height);
            g.DrawImage(img, rectF);
            Rectangle rect = new Rectangle(0, 0, (int)width, (int)height);
            g.DrawRectangle(Pens.Black, rect);

            g.Restore(state);
        }

        // Given img with rectangle of oldWidth, oldHeight rotate by angle
        //returns response (width,height)
        public PointF CalculateBounds(float oldWidth, float oldHeight, float angle)
        {
            // PointF fields default to zero, so pts[0] stays at the origin and only the other
            // three corners need setting.
            PointF[] pts = new PointF[4];//set up input PointF array with each corner of the rect
            pts[1].X = oldWidth;
            pts[2].X = oldWidth;
            pts[2].Y = oldHeight;
            pts[3].Y = oldHeight;

            //create a matrix with the rotation info in it
            Matrix m = new Matrix();
            m.Rotate(angle);
            // transform the points in the array using the matrix
            m.TransformPoints(pts);

            // do some funky math with min and max values to 
            // find the actual width and height based on the 
            // transformed points
            double maxx = double.MinValue;
            double maxy = double.MinValue;

            double minx = double.MaxValue;
            double miny = double.MaxValue;

            foreach (PointF p in pts)
            {
                maxx = Math.Max(maxx, p.X);
                minx = Math.Min(minx, p.X);

                maxy = Math.Max(maxy, p.Y);
                miny = Math.Min(miny, p.Y);
            }


            // Math.Ceiling rounds any fractional extent up to whole pixels.
            double rWidth = Math.Ceiling(maxx - minx);
            double rHeight = Math.Ceiling(maxy - miny);

            return new PointF((float)rWidth, (float)rHeight);
        }

        /// <summary>
        /// With bFrame, this overload decides highlight and caption dressing and then draws the
        /// particle inside a shrunken rectangle; without it, it draws directly at the particle's
        /// screen rectangle.
        /// </summary>
        public void draw(Graphics graphics, Rectangle rectVisible, bool bHilighted, EnumCoverDisplayMode DisplayMode, bool bFrame, MooseOptions.SORT_MODE sortMode, bool bLayoutMode)
        {
            if (bFrame)
            {
                Rectangle bounds = new Rectangle((int)x + rectVisible.Left, (int)y + rectVisible.Top, (int)radiusX, (int)radiusY);

                // Skips all work for particles outside the current clip region, which keeps
                // partial repaints cheap.
                if (bounds.IntersectsWith(GraphicsUtils.GetClipRect(graphics)) == false)
                {
                    return;
                }

                // The 2-pixel inset leaves a gap between neighbouring tiles.
                bounds.Inflate(-2, -2);

                if (bHilighted)
                {
                    if (bLayoutMode)
                    {
                        // The rounded outline is drawn one pixel outside the inset bounds, and the
                        // inset is then put back.
                        bounds.Inflate(1, 1);
                        MooseBaseForm.m_GraphicsUtils.DrawBigRoundedRect(graphics, bounds);
                        bounds.Inflate(-1, -1);
                    }
                    if ((DisplayMode != EnumCoverDisplayMode.Circles) || (bHilighted == true))
                    {
                        // Draws layered translucent blue, a white outline and a whitish fill,
                        // stepping inward 2 and then 1 pixels; the final Inflate(3, 3) restores
                        // the bounds to their state before these steps.
                        SolidBrush brush = new SolidBrush(Color.FromArgb(80, 0x00, 0x9e, 0xff));
                        graphics.FillRectangle(brush, bounds);
                        bounds.Inflate(-2, -2);

                        graphics.DrawRectangle(Pens.White, bounds);
                        bounds.Inflate(-1, -1);

                        brush.Color = Color.FromArgb(150, Color.White);
                        graphics.FillRectangle(brush, bounds);

                        brush.Dispose();
                        bounds.Inflate(3, 3);

                    }
                }
                else if (m_image != null)
                {
                    // An unhighlighted particle with a loaded image gets a quick shadow outside
                    // layout mode, or a light fill behind it in layout mode.
                    if ((bLayoutMode == false) && (DisplayMode != EnumCoverDisplayMode.Circles))
                    {
                        GraphicsUtils.DrawQuickShadow(graphics, bounds);

                    }

                    if (bLayoutMode == true)
                    {
                        graphics.FillRectangle(Brushes.AliceBlue, bounds);
                    }
                }

                //Have to use inflation if showing a border
                if (bHilighted == false)
                {
                    if ((bLayoutMode == true) || (DisplayMode == EnumCoverDisplayMode.Circles))
                    {
                        // Insets in proportion to size, e.g. a radius of 90 gives 3 pixels on each
                        // side.
                        int nInflation = (int)(radiusX / 30);
                        bounds.Inflate(-nInflation, -nInflation);
                    }
                }
                else
                {
                    FontStyle fs = FontStyle.Bold;

                    graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    RectangleF rectf = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);

                    // The caption size is a tenth of the width rounded up, e.g. 120 gives 12; a
                    // caption of size 2 or less is not drawn.
                    int nFontSize = (int)Math.Ceiling(radiusX / 10);
                    if (nFontSize > 2)
                    {
                        StringFormat stringFormat = new StringFormat();
                        stringFormat.Alignment = StringAlignment.Center;
                        stringFormat.Trimming = StringTrimming.None;
                        stringFormat.LineAlignment = StringAlignment.Center;
                        StringFormat stringFormat2 = StringFormat.GenericTypographic;

                        String sFontName = "Arial";

                        Font font = LibraryCoverChooser.GetFont(sFontName, nFontSize, fs);

                        string sText = GetTextToDisplay(sortMode);
                        // The caption is drawn in a 31-pixel strip along the bottom of the bounds.
                        RectangleF textRectangle = new RectangleF(bounds.X, bounds.Y + bounds.Height - 32, bounds.Width, 31);

                        // Next, we need to see if the data fits into the rectangle ok...
                        string sBlank = sText.Replace(' ', '-');
                        SizeF sz = graphics.MeasureString(sBlank, font, new SizeF(bounds.Width, bounds.Height), stringFormat);

                        // Shrinks the font one point at a time until the measured height fits 32
                        // pixels or the size reaches 4, whichever comes first.
                        while (((sz.Height > 32) && (nFontSize > 4)))
                        {
                            nFontSize--;
                            font = LibraryCoverChooser.GetFont(sFontName, nFontSize, fs);
                            sz = graphics.MeasureString(sBlank, font, new SizeF(bounds.Width, bounds.Height), stringFormat);
                        }
                        graphics.DrawString(sText, font, Brushes.Black, textRectangle, stringFormat);

                        // Dispose of the StringFormat object.
                        stringFormat.Dispose();
                    }

                    // Shrinks the image area by 20 pixels on each side and moves it up by (20 / 4)
                    // × 3 = 15, leaving room for the caption below.
                    int nInflation = 20;
                    bounds.Inflate(-nInflation, -nInflation);
                    bounds.Y -= (nInflation / 4) * 3;
                }

                // A highlighted tile whose inner area has shrunk to 10 pixels or less gets only
                // its frame and caption.
                if (bHilighted && (bounds.Width <= 10))
                {
                    // Don't bother drawing - too small!
                }
                else
                {
                    draw(graphics, bounds, bHilighted, DisplayMode, sortMode, bLayoutMode);
                }

            }
            else
            {
                Rectangle r = new Rectangle((int)x + rectVisible.Left, (int)y + rectVisible.Top, (int)radiusX, (int)radiusY);

                draw(graphics, r, bHilighted, DisplayMode, sortMode, bLayoutMode);
            }
        }

        /// <summary>
        /// Paints the particle into rectVisible according to the mode. Any exception is swallowed,
        /// so one failing particle does not stop the others from drawing.
        /// </summary>
        public void draw(Graphics graphics, Rectangle rectVisible, bool bHilighted, EnumCoverDisplayMode DisplayMode, MooseOptions.SORT_MODE sortMode, bool bLayoutMode)
        {
            try
            {
                Rectangle rectParticle = new Rectangle(rectVisible.Location, rectVisible.Size);

                GraphicsUtils.ApplyRenderQuality(graphics, GraphicsUtils.RenderQualityCA);

                // In layout mode a loaded cover is always drawn as an image; a highlighted one
                // gets a shadow and an unhighlighted one a black border.
                if ((bLayoutMode == true) && (m_image != null))
                {
                    if (bHilighted)
                    {
                        GraphicsUtils.DrawShadow(graphics, rectParticle);
                        graphics.DrawImage(m_image, rectParticle);
                    }
                    else
                    {
                        graphics.DrawImage(m_image, rectParticle);
                        graphics.DrawRectangle(Pens.Black, rectParticle);
                    }
                }
                else
                {
                    // The fill is slightly more opaque when highlighted, 240 against 200 out of
                    // 255.
                    int alpha = 200;
                    if (bHilighted == true) { alpha = 240; }

                    SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, m_Colour));

                    if ((DisplayMode == EnumCoverDisplayMode.Artwork) && (m_image != null))
                    {
                        bool bGrey = false;

                        if (bGrey)
                        {

                            System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
                            System.Drawing.Imaging.ColorMatrix matrix = new System.Drawing.Imaging.ColorMatrix();

                            matrix.Matrix33 = .50f;
                            if (bHilighted)
                            {
                                GraphicsUtils.DrawShadow(graphics, rectParticle);

                                matrix.Matrix33 = 1f;
                            }
                            ia.SetColorMatrix(matrix);

                            graphics.DrawImage(m_image,
                                rectParticle,
                                0, 0, m_image.Width, m_image.Height, //srcRect
                                GraphicsUnit.Pixel,
                                ia);

                            graphics.DrawRectangle(Pens.Black, rectParticle);
                        }
                        else
                        {
                            if (bHilighted)
                            {
                                // Rotation applies only when the particle has a non-zero tilt and
                                // the chooser's rotate option is on.
                                if ((angle != 0) && (LibraryCoverChooser.DisplayModeRotate == true))
                                {
                                    DrawImageRotated(graphics, m_image, (float)this.x, (float)this.y, (float)this.radiusX, (float)this.radiusY, (float)angle);
                                }
                                else
                                {
                                    GraphicsUtils.DrawShadow(graphics, rectParticle);

                                    graphics.DrawImage(m_image, rectParticle);
                                }
                            }
                            else
                            {
                                if ((angle != 0) && (LibraryCoverChooser.DisplayModeRotate == true))
                                {
                                    // The unhighlighted rotated image is offset by a quarter of
                                    // its width to the right and 20 pixels down from the
                                    // particle's position.
                                    DrawImageRotated(graphics, m_image, (float)(this.x + this.radiusX / 4), (float)(this.y + 20), (float)this.radiusX, (float)this.radiusY, (float)angle);
                                }
                                else
                                {
                                    bool bGlassEffect = (false);
                                    if (bGlassEffect)
                                    {
                                        Rectangle rectagnle = new Rectangle(rectParticle.X + 2, rectParticle.Y + 2, rectParticle.Width - 4, rectParticle.Height - 4);

                                        GraphicsUtils.DrawShadow(graphics, rectagnle);
                                        graphics.FillRectangle(Brushes.AliceBlue, rectagnle);
                                        graphics.DrawRectangle(Pens.LightGray, rectagnle);
                                        rectagnle = new Rectangle(rectParticle.X + 8, rectParticle.Y + 8, rectParticle.Width - 16, rectParticle.Height - 16);
                                        graphics.DrawImage(m_image, rectagnle);
                                    }
                                    else
                                    {

                                        graphics.DrawImage(m_image, rectParticle);
                                        graphics.DrawRectangle(Pens.Black, rectParticle);
                                    }
                                }
                            }
                        }
                    }
                    else if (DisplayMode == EnumCoverDisplayMode.Rectangles)
                    {
                        // Rectangle mode fills the particle's colour and outlines it in black when
                        // highlighted or gray otherwise.
                        graphics.FillRectangle(brush, rectParticle);
                        if (bHilighted)
                        {
                            graphics.DrawRectangle(Pens.Black, rectParticle);

                        }
                        else
                        {
                            graphics.DrawRectangle(Pens.Gray, rectParticle);
                        }
                    }
                    else if (DisplayMode == EnumCoverDisplayMode.Text)
                    {
                        // Want size to be small font...
                        FontStyle fs = FontStyle.Regular;

                        if (bHilighted)
                        {
                            fs = FontStyle.Bold;
                        }

                        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        RectangleF rectf = new RectangleF(rectParticle.X, rectParticle.Y, rectParticle.Width, rectParticle.Height);
                        StringFormat stringFormat = new StringFormat();
                        stringFormat.Alignment = StringAlignment.Center;
                        stringFormat.Trimming = StringTrimming.None;
                        stringFormat.LineAlignment = StringAlignment.Near;
                        StringFormat stringFormat2 = StringFormat.GenericTypographic;

                        // Text mode always starts from a 16-point font, bold when highlighted, and
                        // sizes the box to the text rather than the text to the box.
                        int nFontSize = 16;
                        String sFontName = "Arial";
                        Font font = LibraryCoverChooser.GetFont(sFontName, nFontSize, fs);

                        String sText = Album.Name + " - " + Album.Artist.Name;

                        // Next, we need to see if the data fits into the rectangle ok...
                        string sBlank = sText.Replace(' ', '-');
                        SizeF sz = graphics.MeasureString(sBlank, font);

                        // Reset the radius...
                        radiusX = ((double)sz.Width / 2);
                        radiusY = ((double)sz.Height / 2);

                        // The box is drawn at the full measured size, so it covers twice the
                        // stored radius in each direction.
                        Rectangle rectToDraw = new Rectangle(rectParticle.X, rectParticle.Y, (int)sz.Width, (int)sz.Height);
                        graphics.FillRectangle(brush, rectToDraw);

                        if (bHilighted)
                        {
                            graphics.DrawRectangle(Pens.Black, rectToDraw);

                        }
                        else
                        {
                            graphics.DrawRectangle(Pens.Gray, rectToDraw);
                        }

                        RectangleF rectfToDraw = new RectangleF(rectToDraw.X, rectToDraw.Y, rectToDraw.Width, rectToDraw.Height);

                        graphics.DrawString(sText, font, Brushes.Black, rectfToDraw, stringFormat);

                        // Dispose of the StringFormat object.
                        stringFormat.Dispose();

                    }
                    else
                    {
                        FontStyle fs = FontStyle.Bold;

                        // The remaining mode draws a coloured ellipse, outlines it, and centres
                        // the display text inside it.
                        graphics.FillEllipse(brush, rectParticle);
                        if (bHilighted)
                        {
                            graphics.DrawEllipse(Pens.Black, rectParticle);

                        }
                        else
                        {
                            graphics.DrawEllipse(Pens.Gray, rectParticle);
                        }

                        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        RectangleF rectf = new RectangleF(rectParticle.X, rectParticle.Y, rectParticle.Width, rectParticle.Height);

                        string sText = GetTextToDisplay(sortMode);

                        // The font starts at one eighth of the width and is adjusted by text
                        // length; for example, a width of 160 gives 20, and a 65-character text
                        // loses 1 + 2 to become 17.
                        int nFontSize = rectParticle.Width / 8;

                        if (sText.Length > 40)
                        {
                            nFontSize--;
                        }
                        if (sText.Length > 60)
                        {
                            nFontSize = nFontSize - 2;
                        }
                        if (sText.Length > 70)
                        {
                            nFontSize = nFontSize - 1;
                        }
                        if (sText.Length > 150)
                        {
                            nFontSize = nFontSize - 2;
                        }
                        // Texts under 10 characters get one point larger.
                        if (sText.Length < 10)
                        {
                            nFontSize = nFontSize + 1;
                        }


                        if (nFontSize > 2)
                        {
                            StringFormat stringFormat = new StringFormat();
                            stringFormat.Alignment = StringAlignment.Center;
                            stringFormat.Trimming = StringTrimming.None;
                            stringFormat.LineAlignment = StringAlignment.Center;
                            StringFormat stringFormat2 = StringFormat.GenericTypographic;

                            String sFontName = "MS Sans Serif";

                            Font font = LibraryCoverChooser.GetFont(sFontName, nFontSize, fs);

                            RectangleF textRectangle = new RectangleF(rectParticle.X, rectParticle.Y, rectParticle.Width, rectParticle.Height);

                            //Inflate the rectangle a little...
                            textRectangle.Inflate((float)-4, (float)-4);

                            graphics.DrawString(sText, font, Brushes.MidnightBlue, textRectangle, stringFormat);

                            // Dispose of the StringFormat object.
                            stringFormat.Dispose();

                        }
                    }

                    brush.Dispose();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Returns true only when it has just started a background cover load. Calls that find a
        /// load already running, or that skip at random, return false.
        /// </summary>
        public bool LookForCoverart(bool bLayoutMode, EnumCoverDisplayMode DisplayMode)
        {
            // Want to get the cover art now!
            if ((m_image == null) && (m_threadCachingCover == null) && (m_album != null) && (m_Parent != null) && (m_Parent.CanGetAlbumImage()) && (MooseForm.Library != null))
            {
                // Covers are wanted only in layout mode or artwork mode, and only when the album
                // reports artwork, the library scans folders, or the album has an artwork colour.
                if ((bLayoutMode == true || DisplayMode == EnumCoverDisplayMode.Artwork))
                {
                    if ((m_album.HasArtwork || MooseForm.Library.ScanningMethod == Library.ScanMethod.Folders || !m_album.AlbumArtworkColour.IsEmpty))
                    {
                        // Always get the artWork if in layout mode
                        int nSelect = m_rnd.Next(3);
                        if (((bLayoutMode == false) || (nSelect > 2)) && (nSelect != 2))
                        {
                            // This early return leaves LookedForCover unset, so the particle stays
                            // eligible on later calls.
                            return false;
                        }

                        m_threadCachingCover = new Thread(new ThreadStart(this.CacheImage));

                        m_threadCachingCover.Start();
                        return true;
                    }
                }
            }

            // With no load running, the particle is marked as looked-for even when none of the
            // conditions held.
            if (m_threadCachingCover == null)
            {
                LookedForCover = true;
            }
            return false;
        }

        /// <summary>
        /// Runs on the worker thread started by LookForCoverart. It fetches the image through the
        /// parent, flags a redraw so the UI can repaint, and then clears the thread reference
        /// whatever happened.
        /// </summary>
        public void CacheImage()
        {
            if (m_image == null && m_album != null && MooseForm.Library != null)
            {
                if ((m_album.HasArtwork || MooseForm.Library.ScanningMethod == Library.ScanMethod.Folders || !m_album.AlbumArtworkColour.IsEmpty))
                {
                    // The last argument tells the loader whether the library was scanned by
                    // folders.
                    m_image = m_Parent.DoGetAlbumImage(m_album, false, MooseForm.Library.ScanningMethod == Library.ScanMethod.Folders);
                    NeedToRedraw = true;
                }
            }
            // Set last, so a later LookForCoverart sees m_image filled and does not start another
            // thread.
            LookedForCover = true;
            m_threadCachingCover = null;
        }

        /// <summary>
        /// Builds "artist, newline, album" plus a suffix that depends on the sort mode; other sort
        /// modes get no suffix.
        /// </summary>
        private string GetTextToDisplay(MooseOptions.SORT_MODE sortMode)
        {
            string sDisplayText = "";
            sDisplayText = Album.Artist.Name + "\n" + Album.Name;


            if (sortMode == MooseOptions.SORT_MODE.TRACKS)
            {
                // A single song gives " (1 track)", and any other count, including 0, gives " (n
                // tracks)".
                if (Album.ListSongs.Count == 1)
                {
                    sDisplayText = sDisplayText + " (1 track)";
                }
                else
                {
                    sDisplayText = sDisplayText + " (" + Album.ListSongs.Count + " tracks)";
                }
            }
            else if (sortMode == MooseOptions.SORT_MODE.YEAR)
            {
                // A year of 0 is shown as " (?)".
                if (Album.Year != 0)
                {
                    sDisplayText = sDisplayText + " (" + Album.Year + ")";
                }
                else
                {
                    sDisplayText = sDisplayText + " (?)";
                }
            }
            else if (sortMode == MooseOptions.SORT_MODE.FORMAT)
            {
                sDisplayText = sDisplayText + " (" + Album.ContentType + ")";
            }
            else if (sortMode == MooseOptions.SORT_MODE.GENRE)
            {
                int nGenreIndex = Album.GetMainGenreID();
                // Looks up the album's main genre through the parent's library, using the
                // simplify-genres option; this needs m_Parent to be set.
                string sGenreName = m_Parent.Library.GetGenre(nGenreIndex, MooseForm.Options.SimplifyGenres);

                sDisplayText = sDisplayText + " (" + sGenreName + ")";
            }

            return sDisplayText;
        }
    }
}
