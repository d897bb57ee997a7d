/*
 * Declares a callback taking a script kind and its text buffer.
 */
using System.Text;

namespace MeldeLia.Tools.Developer.Other
{
    public delegate void CreateCodeForm(ScriptType scriptType, StringBuilder sbText);
}
