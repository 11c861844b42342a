using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Reflection;

/// <summary>
/// Utility class used for retrieving the image files needed for PDFplus's toolbar.
/// </summary>
class BitmapHandler : IDisposable
{
    /// <summary>
    /// The collection of creted temporay files.
    /// </summary>
    private ArrayList	files;

    /// <summary>
    /// Constructor
    /// </summary>
    public BitmapHandler()
    {
        // Holds the paths of temp files this instance wrote, so Dispose can delete them.
        files = new ArrayList();
    }

    /// <summary>
    /// Clean up the temporary files when done.
    /// </summary>
    public void Dispose()
    {
        CleanFiles();
    }

    /// <summary>
    /// Given a bitmap name, will read the bitmap from the resource and will save
    /// it to a temporary file.
    /// </summary>
    /// <param name="bitmapName">The full assembly name of the embedded resource to load.</param>
    /// <returns>The path to the temporary file that contains the bitmap.</returns>
    public string CreateFileFromResourceBitmap(string bitmapName)
    {
        Stream		stream;
        Bitmap		bitmap;

        try
        {
            stream = Assembly.GetAssembly(this.GetType()).GetManifestResourceStream(bitmapName);
            bitmap = new Bitmap(stream);
        }
        catch (Exception pEx)
        {
            Console.WriteLine(pEx.Message);
            // A missing resource yields a null stream, which makes the Bitmap constructor throw.
            // Callers then receive an empty path instead of an exception.
            return "";
        }

        // GetTempFileName creates an empty file on disk at once, so it is asked for only once the
        // resource has been read.
        string		tempFilePath = Path.GetTempFileName();
        try
        {
            bitmap.Save(tempFilePath);
            // A path is recorded only after a successful save, so CleanFiles deletes only written
            // images.
            files.Add(tempFilePath);
        }
        catch (Exception pEx)
        {
            Console.WriteLine(pEx.Message);
            return "";
        }
        finally
        {
            // Runs on both success and failure of the save, so the GDI+ bitmap and the resource
            // stream are always released here.
            bitmap.Dispose();
            stream.Close();
            stream = null;
        }

        return tempFilePath;
    }

    /// <summary>
    /// Cleans up the temporary files.
    /// </summary>
    /// <returns>Returns true.</returns>
    public bool CleanFiles()
    {
        // A file that cannot be deleted is reported and skipped, and the loop carries on with the
        // rest.
        foreach(string f in files)
        {
            try
            {
                File.Delete(f);
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        files.Clear();
        // After this the list is null, so the instance cannot create or clean files again.
        files = null;

        return true;
    }
}
