using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Moose
{
    /// <summary>
    /// Shows a semi-transparent image from an ImageList under the cursor while dragging
    /// (the common controls' ImageList_BeginDrag family; Windows only, callers skip it under Mono).
    /// </summary>
    public class ImageListDrag
    {
        [DllImport("comctl32.dll")]
        private static extern bool ImageList_BeginDrag(IntPtr himlTrack, int iTrack, int dxHotspot, int dyHotspot);
        [DllImport("comctl32.dll")]
        private static extern bool ImageList_DragEnter(IntPtr hwndLock, int x, int y);
        [DllImport("comctl32.dll")]
        private static extern bool ImageList_DragMove(int x, int y);
        [DllImport("comctl32.dll")]
        private static extern bool ImageList_DragLeave(IntPtr hwndLock);
        [DllImport("comctl32.dll")]
        private static extern void ImageList_EndDrag();
        [DllImport("comctl32.dll")]
        private static extern bool ImageList_DragShowNolock(bool fShow);

        private ImageList m_imageList;
        private bool m_bDragging;

        public ImageList Imagelist
        {
            get { return m_imageList; }
            set { m_imageList = value; }
        }

        /// <summary>
        /// Starts showing image nIndex, with the cursor at (xOffset, yOffset) within the image.
        /// </summary>
        public void StartDrag(int nIndex, int xOffset, int yOffset)
        {
            if (m_imageList == null || nIndex < 0 || nIndex >= m_imageList.Images.Count)
            {
                return;
            }
            CompleteDrag();
            if (ImageList_BeginDrag(m_imageList.Handle, nIndex, xOffset, yOffset))
            {
                m_bDragging = true;
                ImageList_DragEnter(IntPtr.Zero, Cursor.Position.X, Cursor.Position.Y);
            }
        }

        /// <summary>
        /// Moves the drag image to the cursor (call while the drag goes on, e.g. from GiveFeedback).
        /// </summary>
        public void DragMove()
        {
            if (m_bDragging)
            {
                ImageList_DragMove(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        /// <summary>
        /// Hides the drag image (e.g. while the window under it repaints) or shows it again.
        /// </summary>
        public void HideDragImage(bool bHide)
        {
            if (m_bDragging)
            {
                ImageList_DragShowNolock(!bHide);
            }
        }

        public void CompleteDrag()
        {
            if (m_bDragging)
            {
                ImageList_DragLeave(IntPtr.Zero);
                ImageList_EndDrag();
                m_bDragging = false;
            }
        }
    }
}
