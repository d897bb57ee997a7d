/*
 * Builds directory trees on disk. CreateDirectory walks an XML node tree and turns each childless
 * node's "name" attribute into a folder path. CopyDirectory recursively mirrors one folder into
 * another.
 */
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace MeldeLia.Tools.Developer.Components
{
    public class FileSystem
    {
        public static bool CreateDirectory(string Src, XmlNode Dst)
        {
            bool tf=false;
            foreach (XmlNode xn in Dst.ChildNodes)
            {
                if (xn.ChildNodes.Count > 0)
                {
                    // A node with children gets no directory of its own here. Its path is only
                    // extended and passed down, and creating a leaf creates any missing parents
                    // along that path.
                    tf = CreateDirectory(Src + "\\" + xn.Attributes["name"].Value, xn);
                } 
                else
                {
                    try
                    {
                        DirectoryInfo di = new DirectoryInfo(Src + "\\" + xn.Attributes["name"].Value);
                        di.Create();
                        tf = true;
                    }
                    catch 
                    { 
                        tf=false; 
                    }
                }
            }

            // The result reflects only the last child processed, so earlier failures are lost, and
            // a node with no children returns false.
            return tf;
 
        }
        public static void CopyDirectory(string Src, string Dst)
        {

            // 必須是目錄  
            if (Dst[Dst.Length - 1] != Path.DirectorySeparatorChar)
                Dst += Path.DirectorySeparatorChar;
            if (!Directory.Exists(Dst)) Directory.CreateDirectory(Dst);
            // 獲取源文件和目錄列表   
            string[] fileList = Directory.GetFileSystemEntries(Src);
            foreach (string file in fileList)
            {
                // Subfolders recurse with the separator-terminated destination, so "C:\a\sub"
                // copies into "D:\b\sub\". Files overwrite existing copies.
                if (Directory.Exists(file))
                    CopyDirectory(file, Dst + Path.GetFileName(file));
                else
                    File.Copy(file, Dst + Path.GetFileName(file), true);
            }

        }

    }
}
