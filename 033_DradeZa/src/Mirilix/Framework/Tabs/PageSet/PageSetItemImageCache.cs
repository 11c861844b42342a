/*
 * Keeps one page set item's rendered thumbnail as a base page bitmap plus a composite bitmap with
 * the page's annotations drawn on top. It can also write the base bitmap to a temp file on disk
 * and read it back. UpdateScale sets the target scale and size. Build then renders to that target
 * under the document's priority lock, first letting Open reload a matching disk copy, and
 * afterwards layers annotations onto a copy of the page image. Draw paints whichever bitmap is
 * present, and code that reads, replaces or disposes a bitmap takes a Monitor lock on that bitmap
 * object. CompareTo, Size and IsPressley let a caller choose which caches to move to disk with
 * Cache.
 */
using System;
using System.Drawing;
using System.Text;
using DradeZa.Util;
using DradeZa;
using DradeZa.PDFGraphics.Transforms;
using DradeZa.PDFGraphics.Rendering;
using System.IO;
using System.Drawing.Imaging;
using System.Threading;

namespace Mirilix.Framework.Tabs.PageSet
{
  public class PageSetItemImageCache : IComparable<PageSetItemImageCache>
  {
    /// <summary>
    /// Set when an image cache file has been written to disk
    /// </summary>
    internal static bool IsRebuilding;

    #region Private Variables
    private PageSetItem pageSetItem;    // The item we are dealing with
    /// <summary>
    /// -1 means no page image is held; otherwise it is the scale pageImage was rendered or loaded
    /// at.
    /// </summary>
    private float cacheScale;           // The pageset item scale
    /// <summary>
    /// -1 until UpdateScale is called, and while it is -1 Build skips its render branch.
    /// </summary>
    private float scale;                // The scale we are targeting to render
    private Size targetSize;            // The size of the target image
    private DateTime timeStamp;         // When it was cached
    private Bitmap pageImage;           // The current cached Page Image
    /// <summary>
    /// May be the same object as pageImage when the page has no annotations, so disposal code
    /// compares references before disposing.
    /// </summary>
    private Bitmap pageCompositeImage;  // The current cached Page Composite Image
    /// <summary>
    /// -1 means a file is known but its scale is not yet read; Open sets it to 0 after deleting a
    /// file whose scale did not match, which blocks further reads.
    /// </summary>
    private float cacheFileScale;       // The scale stored in the cache file
    private string imagePath;           // The image cache path
    private bool isDrawing;             // Set while the page image is being drawn
    /// <summary>
    /// Open searches for a leftover cache file only while this is true, and its finally block
    /// clears it after the first call.
    /// </summary>
    private bool mFirstTime;             // to know if this is the first time
    #endregion

    #region Constructor
    public PageSetItemImageCache(PageSetItem pPageSetItem)
    {
      this.pageSetItem = pPageSetItem;
      // Both scales start at -1, so AreAnnotationsDrawn is false and Build renders until a real
      // scale is set.
      this.cacheScale = -1f;
      this.scale = -1f;
      this.targetSize = System.Drawing.Size.Empty;
      this.timeStamp = DateTime.MinValue;
      this.pageImage = null;
      this.pageCompositeImage = null;
      this.imagePath = null;
      this.mFirstTime = true;
    }

    ~PageSetItemImageCache()
    {
      // Passes false, so finalization disposes the bitmaps but keeps any cache file on disk.
      this.ClearContents(false);
    }
    #endregion

    /// <summary>
    /// This methods clears the contents of the cache and image
    /// </summary>
    public void ClearContents(bool pDeleteFile)
    {
      // Locks the current pageImage object so that a Draw, Size or Cache holding it finishes
      // before the bitmap is disposed.
      if (this.pageImage != null)
      {
        bool acquired = false;
        Bitmap lockedImage = pageImage;
        try
        {
            Monitor.Enter(lockedImage, ref acquired);
            // When the composite is the same object as the page image, it is cleared here so the
            // block below does not dispose it a second time.
            if (pageImage == pageCompositeImage)
              this.pageCompositeImage = null;
            this.pageImage.Dispose();
            this.pageImage = null;
            // Resetting to -1 makes the next Build render the page again.
            this.cacheScale = -1;
        }
        finally
        {
            if(acquired)
                Monitor.Exit(lockedImage);
        }
      }

      if (this.pageCompositeImage != null)
      {
        this.pageCompositeImage.Dispose();
      }
      this.pageCompositeImage = null;

      // The file is deleted only when pDeleteFile is true, but imagePath is forgotten either way;
      // IO errors are swallowed.
      try
      {
        // Clear out the disk file
        if (pDeleteFile && !String.IsNullOrEmpty(this.imagePath) &&
          File.Exists(this.imagePath))
          File.Delete(this.imagePath);
        this.imagePath = null;
      }
      catch { }

    }

    /// <summary>
    /// Clear the cache and image
    /// </summary>
    public void ClearAnnotations()
    {
      // Only a separate composite is disposed; the base page image is kept, so Build can redraw
      // the annotations without rendering the page again.
      if (this.pageCompositeImage != null && this.pageImage != this.pageCompositeImage)
      {
        this.pageCompositeImage.Dispose();
      }
      this.pageCompositeImage = null;
    }

    /// <summary>
    /// Tests if this cache is lock step with pC
    /// </summary>
    /// <param name="pC"></param>
    /// <returns></returns>
    internal bool Match(PageSetItemImageCache pC)
    {
      // Two caches match only when both the target scale and the held image's scale are equal.
      if (scale != pC.scale || cacheScale != pC.cacheScale)
        return false;
      else
        return true;
    }

    public float Scale
    {
      // Returns the scale of the image actually held, not the target scale set by UpdateScale.
      get { return cacheScale; }
    }
    public Rectangle ImageBounds
    {
      get
      {
        // Always located at the origin; the size is empty until UpdateScale supplies one.
        return new Rectangle(new Point(0, 0), targetSize); ;
      }
    }

    /// <summary>
    /// Updates scale and size
    /// </summary>
    /// <param name="pScale">Scale of the target image</param>
    /// <param name="pPageBmpSize">Target image size</param>
    public void UpdateScale(PageSetItem pPageSetItem, float pScale, System.Drawing.Size pPageBmpSize)
    {
      this.pageSetItem = pPageSetItem;
      // If the target scale changes while Build is drawing, the page drawing is aborted; Build
      // renders at the scale it copied when it started.
      if (scale != pScale && isDrawing)
      {
        Page pPage = pageSetItem.Page;
        if (pPage != null)
          pPage.AbortDrawing(false);
      }
      scale = pScale;
      targetSize = pPageBmpSize;
    }

    /// <summary>
    /// This method updates the page set item this class is associated with
    /// </summary>
    /// <param name="pPageSetItem"></param>
    internal void UpdatePageSetItem(PageSetItem pPageSetItem)
    {
      this.pageSetItem = pPageSetItem;
    }

    /// <summary>
    /// Draws the image content to a graphic surface
    /// </summary>
    /// <param name="pGraphics">Surface to be drawn to</param>
    /// <param name="pDest">Dimensions of where to the image should be drawn</param>
    internal void Draw(Graphics pGraphics, Rectangle pDest)
    {
        // The timestamp is updated even when only the placeholder is painted, which affects
        // CompareTo and IsPressley.
        timeStamp = DateTime.Now;
        // Prefers the annotated composite and falls back to the bare page image.
        Bitmap pBMP = pageCompositeImage != null ? pageCompositeImage : pageImage;
        if (pBMP == null)
        {
            pGraphics.FillRectangle(Brushes.AliceBlue, pDest);
        }
        else
        {
            bool acquired = false;
            try
            {
                // TryEnter does not block the caller: if another thread holds the bitmap, or the
                // page image has already been cleared, a light blue placeholder is painted
                // instead.
                if ((acquired = Monitor.TryEnter(pBMP)) && pageImage != null)
                    pGraphics.DrawImage(pBMP, pDest);
                else
                    pGraphics.FillRectangle(Brushes.AliceBlue, pDest);
            }
            finally
            {
                if (acquired)
                    Monitor.Exit(pBMP);
            }
        }
    }

    /// <summary>
    /// This method builds the page image and the annotation image
    /// </summary>
    /// <returns></returns>
    internal bool Build()
    {
        bool success = false;
        // Reads the target scale once so a concurrent UpdateScale cannot change it part way
        // through a build.
        float scale_c = scale;
        bool acquired = false;
        // Render branch, taken when a target scale is set and the held image is at a different
        // scale; the else branch only re-layers annotations.
        if (scale_c != -1 && scale_c != cacheScale)
        {
            // If the page cannot be loaded, Build reports no work; the render loop tries again on
            // a later pass.
            if (!pageSetItem.LoadPage())
                return false;

            Page pPage = pageSetItem.Page;
            // A busy document is skipped without blocking, so success stays false.
            if (pPage != null && !pPage.Document.IsBusy)
            {
                try
                {
                    // Both the priority lock and ResetAbortDrawing must succeed; the lock is
                    // released in the finally block only if it was acquired.
                    if ((acquired = pPage.Document.PriorityLockEnter(
                     9999.8f, pPage, false)) &&
                      pPage.ResetAbortDrawing() )
                    {

                        Bitmap pBMP = null;
                        APDFGraphics pGraphics = null;

                        // Create the image if needed
                        success = Open();
                        if (scale_c != cacheScale || pageImage == null)
                        {
                            // Rendered into a fresh bitmap, so Draw keeps showing the old image
                            // until the swap.
                            pBMP = new Bitmap(targetSize.Width, targetSize.Height, PixelFormat.Format32bppArgb);
                            bool drawn = false;
                            try
                            {
                                pGraphics = APDFGraphics.FromImage(pBMP, APDFGraphicsType.Thumbnail);
                                isDrawing = true;
                                // Time the drawing, slow pages get cached to disk
                                DateTime start = DateTime.Now;
                                pPage.SetRandomID(-1);
                                // Now the drawing
                                if (success = pPage.Draw(pGraphics, -1, scale_c, 1f, false, false))
                                {
                                    // The new page image is assigned before the old bitmaps are
                                    // disposed, and each disposal takes that bitmap's lock so a
                                    // Draw using it finishes first.
                                    Bitmap oldImage = this.pageImage;
                                    Bitmap oldComposite = this.pageCompositeImage;
                                    this.pageCompositeImage = null;
                                    this.pageImage = pBMP;
                                    drawn = true;
                                    if (oldComposite != null && oldComposite != oldImage)
                                        lock (oldComposite) oldComposite.Dispose();
                                    if (oldImage != null)
                                        lock (oldImage) oldImage.Dispose();
                                    timeStamp = DateTime.Now;
                                    this.cacheScale = scale_c;
                                    DateTime stop = DateTime.Now;
                                    // Pages that take longer than one second to render are also
                                    // written to disk; for example, a 1.4 second render calls
                                    // Cache(false), which keeps the bitmap in memory.
                                    if ((stop - start).TotalSeconds > 1)
                                        Cache(false);
                                }
                            }
                            finally
                            {
                                if (pGraphics != null)
                                    pGraphics.Dispose();
                                pGraphics = null;
                                // Disposes the new bitmap when it was never published, for example
                                // after an aborted draw.
                                if (!drawn)
                                {
                                    pBMP.Dispose();
                                    pBMP = null;
                                }
                            }
                        }

                        if (success)
                        {
                            pPage.Animate(false, false);

                            // With annotations, the page image is copied under its lock and the
                            // annotations are drawn onto the copy at the same scale and crop box;
                            // the composite is set only when that drawing succeeds.
                            if (pPage.Annotations != null && pPage.Annotations.Count > 0)
                            {
                                if (pageImage != null)
                                {
                                    try
                                    {
                                        bool acq = false;
                                        Bitmap lockedImage = pageImage;
                                        try
                                        {
                                            Monitor.Enter(lockedImage, ref acq);
                                            pBMP = new Bitmap(pageImage);
                                        }
                                        finally
                                        {
                                            if (acq)
                                                Monitor.Exit(lockedImage);
                                        }
                                        pGraphics = APDFGraphics.FromImage(pBMP, APDFGraphicsType.Thumbnail);
                                        if (success = pPage.DrawAnnotations(pGraphics, pPage.CropBox, scale_c, 1f))
                                        {
                                            this.pageCompositeImage = pBMP;
                                            this.timeStamp = DateTime.Now;
                                        }
                                    }
                                    catch { }
                                }
                            }
                            else
                                this.pageCompositeImage = this.pageImage;

                            if (pGraphics != null)
                                pGraphics.Dispose();
                        }
                    }
                }
                finally
                {
                    // Cleared on every exit from the locked section, so a later UpdateScale does
                    // not abort an unrelated draw.
                    isDrawing = false;
                    if (acquired)
                        pPage.Document.PriorityLockExit(9999.8f);
                }
            }
        }
        else if (pageCompositeImage == null && this.pageImage != null)
        {
            Page pPage = pageSetItem.Page;
            if (pPage != null)
            {
                try
                {
                    if (acquired = pPage.Document.PriorityLockEnter(
                     9999.8f, pPage, false))
                    {
                        APDFGraphics pGraphics = null;
                        pPage.Animate(false, false);
                        if (pPage.Annotations.Count > 0)
                        {
                            Bitmap pBMP = null;
                            bool acq = false;
                            Bitmap lockedImage = pageImage;
                            try
                            {
                                Monitor.Enter(lockedImage, ref acq);
                                pBMP = new Bitmap(pageImage);
                            }
                            finally
                            {
                                if (acq)
                                    Monitor.Exit(lockedImage);
                            }
                            pGraphics = APDFGraphics.FromImage(pBMP, APDFGraphicsType.Thumbnail);
                            if (success = pPage.DrawAnnotations(pGraphics, pPage.CropBox, scale_c, 1f))
                            {
                                this.pageCompositeImage = pBMP;
                                this.timeStamp = DateTime.Now;
                            }
                        }
                        else
                            this.pageCompositeImage = this.pageImage;

                        if (pGraphics != null)
                            pGraphics.Dispose();
                    }
                }
                finally
                {
                    isDrawing = false;
                    if (acquired)
                        pPage.Document.PriorityLockExit(9999.8f);
                }
            }
        }

    // True when the page was drawn or loaded, or when annotations were drawn successfully.
    return success;
    }

    /// <summary>
    /// returns true if the annotation image is drawn at the current scale
    /// </summary>
    /// <returns></returns>
    internal bool AreAnnotationsDrawn()
    {
        // Also true when the page has no annotations, because Build then makes the composite the
        // same object as the page image.
        return pageCompositeImage != null && pageImage != null && cacheScale == scale && scale != -1.0f;
    }

    /// <summary>
    /// Cache the image to the disk
    /// </summary>
    internal void Cache(bool pDoBackup)
    {
        try
        {
            if (pageImage != null)
            {
                // If a file already exists, nothing is written: the in-memory bitmaps are dropped
                // and the path is restored so Open can reload them later.
                if (!String.IsNullOrEmpty(this.imagePath) && File.Exists(this.imagePath))
                {
                    string path = this.imagePath;
                    this.ClearContents(false);
                    this.imagePath = path;
                }
                else
                {
                    // Write the scale and the image into memory first
                    bool acquired = false;
                    MemoryStream mem = null;
                    Bitmap lockedImage = pageImage;
                    try
                    {
                        Monitor.Enter(lockedImage, ref acquired);
                        // The scale is recorded so that Open can reject a file rendered at another
                        // scale.
                        this.cacheFileScale = this.cacheScale;
                        int size = this.pageImage.Height * this.pageImage.Width;
                        // Initial capacity is width × height / 4 bytes; for example, a 400×300
                        // image starts at 30000 bytes.
                        mem = new MemoryStream(size / 4);
                        // The file layout is a four-byte float written with BitConverter, followed
                        // by the PNG data; Open reads it back in the same order.
                        byte[] scale = System.BitConverter.GetBytes(cacheFileScale);
                        mem.Write(scale, 0, scale.Length);
                        this.pageImage.Save(mem, ImageFormat.Png);
                    }
                    finally 
                    {
                        if (acquired)
                            Monitor.Exit(lockedImage);
                    }

                    // With pDoBackup set, the bitmaps are dropped from memory and any old file is
                    // deleted once the PNG data is in the memory stream; with false the bitmaps
                    // stay in memory.
                    if (pDoBackup)
                        this.ClearContents(true);

                    // Uses the same temp folder and file name that Open searches.
                    this.imagePath = Path.Combine(this.pageSetItem.PageSetBEXFile.TempPath,
                        this.pageSetItem.TempImageFileName);
                    using (FileStream stream = new FileStream(this.imagePath,
                        FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        byte[] buff = mem.ToArray();
                        // Each byte is XORed with 0xAA; applying the same XOR in Open restores the
                        // original bytes.
                        for (int i = 0; i < buff.Length; i++)
                            buff[i] = (byte)(buff[i] ^ 0xAA);
                        stream.Write(buff, 0, buff.Length);
                        stream.Close();
                        PageSetItemImageCache.IsRebuilding = true;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Failures are reported rather than thrown, so a failed write leaves the cache in
            // memory.
            PDFUtil.Report.Err(e);
        }
    }

    /// <summary>
    /// This method opens the page set image cache file 
    /// </summary>
    /// <returns></returns>
    internal bool Open()
    {
        try
        {
            // Only on the first call, with no image and no known path, does this look for a file
            // left from earlier.
            if (mFirstTime &&
              pageImage == null &&
              String.IsNullOrEmpty(imagePath))
            {
                string path = Path.Combine(this.pageSetItem.PageSetBEXFile.TempPath,
                  this.pageSetItem.TempImageFileName);
                if (File.Exists(path))
                {
                    Document doc = pageSetItem.GetDocument(true);

                    // A leftover file is used only when the document is not dirty, its file
                    // exists, and it was not written after the cache file; a cache file older than
                    // the document is deleted.
                    if (doc != null && !doc.IsDirty)
                    {
                        string fileName = doc.FullFileName;
                        if (File.Exists(fileName))
                        {
                            DateTime docTimestamp = File.GetLastWriteTime(fileName);
                            DateTime thumbTimestamp = File.GetLastWriteTime(path);

                            if (docTimestamp <= thumbTimestamp)
                            {
                                imagePath = path;
                                // A scale of -1 lets the read below accept the file before its
                                // stored scale is known.
                                cacheFileScale = -1;
                            }
                            else
                            {
                                // The document is newer, delete our cache file
                                File.Delete(path);
                                imagePath = null;
                            }
                        }
                    }
                }
            }

            if (pageImage == null)
            {
                // The file is read only when its stored scale matches the target or is still
                // unknown.
                if (cacheFileScale == scale || cacheFileScale == -1)
                {
                    if (!String.IsNullOrEmpty(this.imagePath) && File.Exists(this.imagePath))
                    {
                        FileStream stream = new FileStream(this.imagePath,
                            FileMode.Open, FileAccess.Read, FileShare.Read);

                        // The first four bytes hold the scale and the rest holds the PNG data.
                        byte[] scaleArray = new byte[4];
                        byte[] imageArray = new byte[stream.Length - 4];
                        int count = 0;
                        while (count < 4)
                            count += stream.Read(scaleArray, count, scaleArray.Length - count);
                        while (count < imageArray.Length)
                            count += stream.Read(imageArray, count - 4, imageArray.Length - (count - 4));
                        stream.Close();

                        for (int i = 0; i < scaleArray.Length; i++)
                            scaleArray[i] = (byte)(scaleArray[i] ^ 0xAA);
                        for (int i = 0; i < imageArray.Length; i++)
                            imageArray[i] = (byte)(imageArray[i] ^ 0xAA);
                        cacheFileScale = System.BitConverter.ToSingle(scaleArray, 0);
                        MemoryStream pStream = new MemoryStream(imageArray);
                        // On a match, cacheScale is set so that Build skips rendering, and
                        // cacheFileScale is reset to -1 so a later Open can read the file again.
                        if (cacheFileScale == scale)
                        {
                            this.cacheScale = this.cacheFileScale;
                            pStream.Position = 0;
                            this.pageImage = Image.FromStream(pStream) as Bitmap;

                            cacheFileScale = -1;
                            return true;
                        }
                        else
                        {
                            // A file at the wrong scale is deleted, and setting 0 stops further
                            // read attempts.
                            File.Delete(this.imagePath);
                            this.imagePath = null;
                            cacheFileScale = 0;
                        }
                    }
                }
            }


        }
        catch (Exception e)
        {
            PDFUtil.Report.Err(e);
        }
        finally
        {
            // Runs even after an exception, so the leftover file search happens at most once per
            // cache.
            mFirstTime = false;
        }

        // Returns false whenever no image was loaded, including on errors.
        return false;
    }

    /// <summary>
    /// Method that can be used for sorting image caches, sorts on
    /// whether an image exists then on the last time of draw
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public int CompareTo(PageSetItemImageCache other)
    {
      // Ascending sort puts caches without an image first, then caches with images from most
      // recently drawn to least; for example, if A was drawn after B, A sorts before B, so the
      // oldest cache ends up last.
      if (this.pageImage == null)
      {
        if (other.pageImage != null)
          return -1;
        else
          return 0;
      }
      else if (other.pageImage != null)
      {
        return (this.timeStamp.CompareTo(other.timeStamp) * -1);
      }
      else
        return 1;
    }

    /// <summary>
    /// Creates a string of the time stamp of the cache
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return timeStamp.Ticks.ToString();
    }

    /// <summary>
    /// Accessor for the cache size
    /// </summary>
    /// <returns></returns>
    internal int Size()
    {
        // Estimates 4 bytes per pixel per bitmap; for example, a 400×300 page image with a
        // separate composite gives 480000 + 480000 = 960000 bytes, and 0 when no page image is
        // held.
        int size = 0;
        if (this.pageImage != null)
        {
            bool acquired = false;
            Bitmap lockedImage = pageImage;
            try
            {
                Monitor.Enter(lockedImage, ref acquired);
                size = pageImage.Size.Width * pageImage.Size.Height * 4;
                if (this.pageImage != this.pageCompositeImage)
                    size += pageImage.Size.Width * pageImage.Size.Height * 4;
            }
            finally
            {
                if(acquired)
                    Monitor.Exit(lockedImage);
            }
        }
      return size;
    }

    /// <summary>
    /// Returns true if the image has not been drawn
    /// for more than 2 seconds
    /// </summary>
    /// <returns></returns>
    internal bool IsPressley()
    {
      // Also true for a cache that has never been drawn, because the timestamp starts at
      // DateTime.MinValue.
      return (DateTime.Now - timeStamp).TotalSeconds > 2;
    }
  }
}
