/*
 * Turns two screen points into a GUI rectangle and paints it filled or as a border by tinting
 * Unity's white texture. The other pair of methods writes every file of a folder tree into one
 * gzip stream as a sequence of records and reads that stream back into a folder. The reader must
 * mirror the writer exactly: a length-prefixed relative path, then an int32 byte count, then the
 * bytes. Unpacking refuses any record whose path would land outside the target folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

//Helpers: the selection box drawn in OnGUI, and packing the Saves folder into one gzip file (cloud saves)
public static class UnityExtensions
{
    //a GUI rect (origin top left) between two screen points (origin bottom left)
    public static Rect GetScreenRect(Vector3 screenPosition1, Vector3 screenPosition2)
    {
        // Screen points count y upward from the bottom, but GUI rects count it downward from the
        // top, so both points are flipped first; with Screen.height 1080, y values 100 and 300
        // become 980 and 780, giving yMin 780 and height 200.
        screenPosition1.y = Screen.height - screenPosition1.y;
        screenPosition2.y = Screen.height - screenPosition2.y;
        float xMin = Mathf.Min(screenPosition1.x, screenPosition2.x);
        float yMin = Mathf.Min(screenPosition1.y, screenPosition2.y);
        // Taking min and max keeps width and height non-negative, whichever corner the drag
        // started from.
        return new Rect(xMin, yMin, Mathf.Max(screenPosition1.x, screenPosition2.x) - xMin, Mathf.Max(screenPosition1.y, screenPosition2.y) - yMin);
    }

    public static void DrawScreenRect(Rect rect, Color color)
    {
        // GUI.color tints the white texture into the fill colour, and resetting it to white keeps
        // later OnGUI drawing untinted.
        GUI.color = color;
        GUI.DrawTexture(rect, Texture2D.whiteTexture);
        GUI.color = Color.white;
    }

    public static void DrawScreenRectBorder(Rect rect, float thickness, Color color)
    {
        // The top, left, right and bottom strips each lie inside the rect and overlap at the
        // corners; the right and bottom strips start one thickness before the far edge.
        DrawScreenRect(new Rect(rect.x, rect.y, rect.width, thickness), color);
        DrawScreenRect(new Rect(rect.x, rect.y, thickness, rect.height), color);
        DrawScreenRect(new Rect(rect.x + rect.width - thickness, rect.y, thickness, rect.height), color);
        DrawScreenRect(new Rect(rect.x, rect.y + rect.height - thickness, rect.width, thickness), color);
    }

    //every file under inDirectory as [path length][path][file length][bytes], gzipped into outFile
    public static void CompressDirectory(string inDirectory, string outFile, Action<string> progress)
    {
        string[] files = Directory.GetFiles(inDirectory, "*", SearchOption.AllDirectories);
        using (FileStream outStream = new FileStream(outFile, FileMode.Create))
        using (BinaryWriter writer = new BinaryWriter(new GZipStream(outStream, CompressionMode.Compress)))
        {
            foreach (string file in files)
            {
                string relativePath = Path.GetRelativePath(inDirectory, file);
                // If the archive is inside the folder it was listed too, so it is skipped rather
                // than read while it is being written.
                if (Path.GetFullPath(file) == Path.GetFullPath(outFile))
                {
                    continue;
                }
                progress?.Invoke(relativePath);
                byte[] bytes = File.ReadAllBytes(file);
                // BinaryWriter writes the string with its length prefix and then an int32 count,
                // matching ReadString and ReadInt32 in DecompressToDirectory; disposing the writer
                // at the end of the using closes the GZipStream, which finishes the gzip data.
                writer.Write(relativePath);
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
        }
    }

    /// <summary>
    /// Returns true when the data ends where a path would start, and false for a missing file, data
    /// that is not gzip, or a record pointing outside outDirectory; files written before a false
    /// stay on disk.
    /// </summary>
    public static bool DecompressToDirectory(string compressedFile, string outDirectory, Action<string> progress)
    {
        if (!File.Exists(compressedFile))
        {
            return false;
        }
        try
        {
            using (BinaryReader reader = new BinaryReader(new GZipStream(File.OpenRead(compressedFile), CompressionMode.Decompress), Encoding.UTF8))
            {
                while (true)
                {
                    string relativePath;
                    // The format stores no record count, so running out of data at the next path
                    // is how the loop learns every record is done.
                    try { relativePath = reader.ReadString(); }
                    catch (EndOfStreamException) { return true; }
                    progress?.Invoke(relativePath);
                    byte[] bytes = reader.ReadBytes(reader.ReadInt32());
                    string path = Path.GetFullPath(Path.Combine(outDirectory, relativePath));
                    // GetFullPath above resolves any ".." in the stored path, and the root gets
                    // exactly one trailing separator, so a folder "Saves" does not accept a
                    // sibling such as "SavesOld".
                    string root = Path.GetFullPath(outDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    if (!path.StartsWith(root, StringComparison.Ordinal))
                    {
                        return false;
                    }
                    // Creates the parent folders of nested paths; existing folders are left as
                    // they are.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, bytes);
                }
            }
        }
        catch (InvalidDataException)
        {
            // GZipStream throws this when the file is not valid gzip data.
            return false;
        }
    }
}
