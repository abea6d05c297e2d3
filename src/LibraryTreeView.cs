/*
 * Draws a tree of library entries in which album nodes (image index 100) and radio-station nodes
 * (image index 0x65) get a picture left of their label. Painting runs in two stages. OnDrawNode
 * first lets the default renderer draw each visible node, then either paints a fallback image at
 * once or pushes the node onto a stack and starts a one-shot timer. Each timer tick pops one node
 * and runs DrawArtwork on the UI thread, which gets the picture from the GetAlbumImage event or a
 * station thumbnail. ClearTree empties the stack and stops the timer before removing nodes.
 */
namespace Moose
{
    using Moose.Properties;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Timers;
    using System.Windows.Forms;

    public class LibraryTreeView : TreeView
    {
        private System.Timers.Timer m_timer1;
        /// <summary>
        /// Nodes waiting for artwork. OnDrawNode pushes them and the timer pops them, so the most
        /// recently painted node is drawn first. A node repainted before its turn is pushed again.
        /// </summary>
        private Stack m_NodeRedrawStack = new Stack();

        public LibraryTreeView()
        {
            this.LineColor = SystemColors.GrayText;
            this.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            this.m_timer1 = new System.Timers.Timer();
            this.m_timer1.BeginInit();
            // SynchronizingObject raises Elapsed on this control's thread, so the handler can
            // touch nodes and the control.
            this.m_timer1.SynchronizingObject = this;
            this.m_timer1.Elapsed += new ElapsedEventHandler(this.m_timer1_Elapsed);
            // With AutoReset off the timer fires once per Start, and the handler restarts it while
            // nodes remain, giving roughly 10 ms between drawings.
            this.m_timer1.AutoReset = false;
            this.m_timer1.Interval = 10.0;
            this.m_timer1.EndInit();
        }

        /// <summary>
        /// Draws at most one queued node per tick, then re-arms the timer only if more are waiting.
        /// </summary>
        private void m_timer1_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.m_timer1.Stop();
            if (this.m_NodeRedrawStack.Count > 0)
            {
                TreeNode nodeNode = (TreeNode) this.m_NodeRedrawStack.Pop();
                base.Invoke(new DelegateDrawArtwork(this.DrawArtwork), new object[] { nodeNode });
            }
            if (this.m_NodeRedrawStack.Count > 0)
            {
                this.m_timer1.Start();
            }
        }

        public event DelegateGetAlbumImage GetAlbumImage;

        /// <summary>
        /// Paints the picture for one album or station node outside the normal paint cycle. It
        /// returns false only when the node is no longer visible, and true on every other path,
        /// including a caught exception.
        /// </summary>
        private bool DrawArtwork(TreeNode nodeNode)
        {
            if (!nodeNode.IsVisible)
            {
                return false;
            }
            int width = base.ItemHeight - 1;
            int height = base.ItemHeight - 1;
            try
            {
                if (base.ImageList == null)
                {
                    return true;
                }
                if ((nodeNode.ImageIndex != 100) && (nodeNode.ImageIndex != 0x65))
                {
                    return true;
                }
                Image image = null;
                bool bDisposeImage = true;
                if (nodeNode.ImageIndex == 0x65)
                {
                    LibraryTreeControl.LibraryTreeNode node2 = (LibraryTreeControl.LibraryTreeNode) nodeNode;
                    Radio.RadioStation libraryEntry = (Radio.RadioStation) node2.LibraryEntry;
                    if (((libraryEntry != null) && !string.IsNullOrEmpty(libraryEntry.ImageURL)) && libraryEntry.ImageURL.StartsWith("http"))
                    {
                        // The fetched thumbnail is cached on the station, so later repaints reuse
                        // it instead of fetching the URL again.
                        if (libraryEntry.ThumbnailImage != null)
                        {
                            image = libraryEntry.ThumbnailImage;
                        }
                        else
                        {
                            GetImage imageGetter = new GetImage();
                            libraryEntry.ThumbnailImage = imageGetter.Get(libraryEntry.ImageURL, "", "");
                            image = libraryEntry.ThumbnailImage;
                        }
                        bDisposeImage = false;
                    }
                    if (image == null)
                    {
                        image = base.ImageList.Images[4];
                        width = base.ImageList.ImageSize.Width;
                        height = base.ImageList.ImageSize.Height;
                    }
                }
                else
                {
                    LibraryTreeControl.LibraryTreeNode node3 = (LibraryTreeControl.LibraryTreeNode) nodeNode;
                    Library.Album libraryEntry = (Library.Album) node3.LibraryEntry;
                    if (this.GetAlbumImage != null)
                    {
                        if (libraryEntry.Artist == null)
                        {
                            libraryEntry.Artist = new Library.Artist();
                            image = this.GetAlbumImage(libraryEntry, true, false, false);
                        }
                        else
                        {
                            image = this.GetAlbumImage(libraryEntry, false, false, false);
                        }
                    }
                }
                if (image == null)
                {
                    image = base.ImageList.Images[1];
                    width = base.ImageList.ImageSize.Width;
                    height = base.ImageList.ImageSize.Height;
                }
                // x is the image's horizontal centre, so its right edge sits 3 pixels left of the
                // label. Example: ItemHeight 33 gives width 32. With Bounds Left 40, Top 0 and
                // Bottom 33, x is 40 - 3 - 16 = 21 and nCentreY is 16, and inflating by 16 gives
                // the rectangle (5, 0, 32, 32). An odd width such as 31 yields 30 pixels.
                int x = (nodeNode.Bounds.Left - 3) - (width / 2);
                int nCentreY = (nodeNode.Bounds.Top + nodeNode.Bounds.Bottom) / 2;
                Rectangle rect = new Rectangle(x, nCentreY, 0, 0);
                rect.Inflate(width / 2, height / 2);
                if (image != null)
                {
                    // CreateGraphics draws straight onto the control, so the next repaint erases
                    // this picture and OnDrawNode queues the node again.
                    Graphics graphics = base.CreateGraphics();
                    GraphicsUtils.ApplyRenderQuality(graphics, GraphicsUtils.RenderQualityCA);
                    graphics.DrawImage(image, rect);
                    // bDisposeImage is false only on the station path with an http URL, where the
                    // image is the cached thumbnail or, if the fetch returned null, fallback image
                    // 4. Every other image is disposed once drawn.
                    if (bDisposeImage)
                    {
                        image.Dispose();
                    }
                    graphics.Dispose();
                }
            }
            catch (Exception exception)
            {
                MooseOptions.AddToLog("EXCEPTION: DrawArtwork: " + exception.Message);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Emptying the stack and stopping the timer first keeps a pending tick from drawing a node
        /// that has been removed.
        /// </summary>
        public void ClearTree()
        {
            this.m_NodeRedrawStack.Clear();
            this.m_timer1.Stop();
            base.Nodes.Clear();
        }

        /// <summary>
        /// For album and station nodes, this decides after default drawing whether real artwork may
        /// exist. If not, the fallback (image 1 for albums, image 4 for stations, at the image
        /// list's size) is painted at once into e.Graphics. Otherwise the node is queued for
        /// DrawArtwork.
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            if (e.Node.IsVisible)
            {
                e.DrawDefault = true;
                base.OnDrawNode(e);
                if ((base.ImageList != null) && ((e.Node.ImageIndex == 100) || (e.Node.ImageIndex == 0x65)))
                {
                    LibraryTreeControl.LibraryTreeNode node;
                    bool bHasArtwork = true;
                    if (e.Node.ImageIndex == 0x65)
                    {
                        node = (LibraryTreeControl.LibraryTreeNode) e.Node;
                        Radio.RadioStation libraryEntry = (Radio.RadioStation) node.LibraryEntry;
                        if (((libraryEntry == null) || string.IsNullOrEmpty(libraryEntry.ImageURL)) || !libraryEntry.ImageURL.StartsWith("http"))
                        {
                            bHasArtwork = false;
                        }
                    }
                    else
                    {
                        node = (LibraryTreeControl.LibraryTreeNode) e.Node;
                        Library.Album libraryEntry = (Library.Album) node.LibraryEntry;
                        // An album is queued if HasArtwork is set or its artist has a non-empty
                        // name, and otherwise gets the fallback.
                        if (!libraryEntry.HasArtwork && ((libraryEntry.Artist == null) || string.IsNullOrEmpty(libraryEntry.Artist.Name)))
                        {
                            bHasArtwork = false;
                        }
                    }
                    if (!bHasArtwork)
                    {
                        Image image = null;
                        int width = base.ItemHeight - 1;
                        int height = base.ItemHeight - 1;
                        if (image == null)
                        {
                            image = base.ImageList.Images[1];
                            if (e.Node.ImageIndex == 0x65)
                            {
                                image = base.ImageList.Images[4];
                            }
                            Size imageSize = base.ImageList.ImageSize;
                            width = imageSize.Width;
                            height = base.ImageList.ImageSize.Height;
                        }
                        Rectangle bounds = e.Node.Bounds;
                        int x = (bounds.Left - 3) - (width / 2);
                        bounds = e.Node.Bounds;
                        int nCentreY = (bounds.Top + e.Node.Bounds.Bottom) / 2;
                        Rectangle rect = new Rectangle(x, nCentreY, 0, 0);
                        rect.Inflate(width / 2, height / 2);
                        if (image != null)
                        {
                            Graphics graphics = e.Graphics;
                            GraphicsUtils.ApplyRenderQuality(graphics, GraphicsUtils.RenderQualityCA);
                            graphics.DrawImage(image, rect);
                            image.Dispose();
                        }
                    }
                    else
                    {
                        this.m_NodeRedrawStack.Push(e.Node);
                        this.m_timer1.Start();
                    }
                }
            }
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            // Invalidating a collapsed album node's bounds makes it repaint, which reschedules its
            // artwork.
            if ((!base.CheckBoxes && (base.ImageList != null)) && (e.Node.ImageIndex == 100))
            {
                base.Invalidate(e.Node.Bounds);
            }
        }

        public delegate bool DelegateDrawArtwork(TreeNode nodeRoot);
    }
}
