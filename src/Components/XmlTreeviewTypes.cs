/*
 * Declares how tree node text is sourced, plus callback signatures for load and save completion
 * and for node conversion between XML and tree.
 */
using System.Windows.Forms;
using System.Xml;

namespace MeldeLia.Tools.Developer.Components
{
    public enum TreeNodeTextSources { XmlNodeName, XmlNodeInnerText, XmlNodeAttribute };
    public delegate void LoadCompleteHandler(XmlTreeview xtv);
    public delegate void SaveCompleteHandler(XmlTreeview xtv);
    public delegate TreeNode AddNodeHandler(XmlNode xNode, TreeNode tNode);
    public delegate XmlNode SaveNodeHandler(TreeNode tNode, XmlNode xNode);
}
