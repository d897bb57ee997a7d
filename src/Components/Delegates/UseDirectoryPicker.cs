namespace MeldeLia.Tools.Developer.Components.Delegates
{
    /// <summary>
    /// It takes no arguments, so the picked directory is not passed with it.
    /// </summary>
    public delegate void DirectoryPickerPickedDelegate();

    
}
