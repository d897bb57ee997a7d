using MeldeLia.Tools.Developer.Components.Model;

namespace MeldeLia.Tools.Developer.Components.Delegates
{
    /// <summary>
    /// This is raised for each source file found and carries that file's statistics.
    /// </summary>
    public delegate void ModelSourceFileFoundDelegate(FileStat aFileStat);
    /// <summary>
    /// a simple delegate to count all files found
    /// </summary>
    public delegate void CountDisplayCountDelegate();

    /// <summary>
    /// This passes an information string together with a task number.
    /// </summary>
    public delegate void BuildScriptInfo(string strInfo,int task);
}
