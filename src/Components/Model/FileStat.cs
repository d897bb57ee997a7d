/*
 * Holds one source file's path, its extension-free name and two line counts set by callers.
 * Instances sort by that name.
 */
using System;
using System.IO;

namespace MeldeLia.Tools.Developer.Components.Model
{
    /// <summary>
    /// Summary description for FileStat.
    /// </summary>
    public class FileStat : IComparable
    {
        private string _FileName;
        private string _Name;
        private int _LineCount;
        private int _SourceLineCount;

        public FileStat(string aFileName)
        {

            _FileName = aFileName;
            // "C:\src\Simpleton.cs" gives "Simpleton".
            _Name = Path.GetFileNameWithoutExtension(_FileName);
        }
        public string FileName
        {
            get { return _FileName; }
        }


        public string Name
        {
            get { return _Name; }
        }


        public int LineCount
        {
            get { return _LineCount; }
            set { _LineCount = value; }
        }

        public int SourceLineCount
        {
            get { return _SourceLineCount; }
            set { _SourceLineCount = value; }
        }
        #region IComparable Members

        int IComparable.CompareTo(object aObject)
        {
            FileStat el = (FileStat)aObject;
            // Ordering uses string comparison of names only. Files sharing a name in different
            // folders compare equal.
            return _Name.CompareTo(el._Name);
        }

        #endregion
    }
}
