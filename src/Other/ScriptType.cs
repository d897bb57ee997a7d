/*
 * Lists the script kinds, each carrying a display description through DescriptionAttribute.
 */
using System.ComponentModel;

namespace MeldeLia.Tools.Developer.Other
{
    public enum ScriptType
    {
        [DescriptionAttribute("C#类")]
        CSharp, 
        [DescriptionAttribute("配置文件")]
        ActionConfig, 
        [DescriptionAttribute("存储过程")]
        StoredProcedure, 
        [DescriptionAttribute("T-SQL")]
        TSQL 
    }
}
