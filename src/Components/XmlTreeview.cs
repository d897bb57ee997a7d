/*
 * Shows an XmlDocument as a WinForms tree and rebuilds a new XmlDocument from that tree for
 * saving. Loading walks the document's elements recursively, creating one tree node per element
 * and storing the element itself in the node's Tag; node text, image indexes and an optional
 * onAddNode hook shape each node. Saving walks the tree rather than the source document, so node
 * order and nesting come from the tree while names, attributes and direct text come from each
 * tagged element, and onSaveNode can alter each copy. Failures are reported through the public
 * Error field and a false return rather than by throwing.
 */
using System;
using System.IO;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace MeldeLia.Tools.Developer.Components
{
    public class XmlTreeview : System.Windows.Forms.TreeView
    {
        private XmlDocument sourceXml;
        /// <summary>
        /// Last exception recorded by a load or save; LoadXml wraps tree-building failures in an
        /// outer exception whose InnerException is the original.
        /// </summary>
        public Exception Error;
        public int DefaultImageIndex;
        public int DefaultSelectedImageIndex;
        public bool UseStandardImageIndexForSelected;
        /// <summary>
        /// Name of the attribute whose value becomes the node text when TreeNodeTextSource is
        /// XmlNodeAttribute.
        /// </summary>
        public string XmlAttributeName;
        public TreeNodeTextSources TreeNodeTextSource;
        /// <summary>
        /// Maps an element name to a boxed int image index; TreeNodeSelectedImages uses the same
        /// keys for selected-state indexes.
        /// </summary>
        public Hashtable TreeNodeImages = new Hashtable();
        public Hashtable TreeNodeSelectedImages = new Hashtable();
        private System.ComponentModel.IContainer components;

        #region Constructors

        public XmlTreeview()
        {
            InitializeComponent();
        }

        #endregion

        #region Public interface - Methods

        /// <summary>
        /// Builds the tree from an already parsed document without clearing existing nodes, then
        /// raises onLoadComplete only when no error was recorded.
        /// </summary>
        public bool LoadXml(XmlDocument doc)
        {
            sourceXml = doc;
            // Passing null makes AddTreeNode create the root node in this.Nodes before recursing.
            AddTreeNode(sourceXml.DocumentElement, null);
            if (Error != null)
            {
                Exception err = new Exception("\n\nError occurred whilst adding nodes to tree, please check your configuration.", Error);
                Error = err;
                return false;
            }
            else
            {
                if (onLoadComplete != null)
                {
                    onLoadComplete(this);
                }
                return true;
            }
        }

        public bool LoadXml(string path)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the file, such as a DTD, are not
            // fetched during Load.
            doc.XmlResolver = null;
            StreamReader sr = null;

            // Clear nodes 
            this.Nodes.Clear();

            // Only a missing file is caught here; other failures while opening the stream
            // propagate to the caller.
            try
            {
                sr = new StreamReader(path);
            }
            catch (FileNotFoundException ex)
            {
                Error = ex;
                return false;
            }

            try
            {
                doc.Load(sr);
            }
            catch (XmlException xex)
            {
                Exception err = new Exception("\n\nPlease check that the source Xml Document is parseable.", xex);
                Error = err;
                return false;
            }
            finally
            {
                // Runs whether or not parsing succeeded, so the reader is closed before either
                // return path.
                sr.Close();
            }

            sourceXml = doc;
            AddTreeNode(sourceXml.DocumentElement, null);

            if (Error != null)
            {
                Exception err = new Exception("\n\nError occurred whilst adding nodes to tree, please check your configuration.", Error);
                Error = err;
                return false;
            }
            else
            {
                if (onLoadComplete != null)
                {
                    onLoadComplete(this);
                }
                return true;
            }

        }

        #endregion

        #region Private procedures

        /// <summary>
        /// Creates the tree node for one element in tCol and returns it; the caller attaches the
        /// element's children under the returned node. Example: with XmlNodeName, &lt;item
        /// id="7"/&gt; gives the text "item"; with XmlNodeAttribute and XmlAttributeName "id" it
        /// gives "7", and an element lacking that attribute throws NullReferenceException, which
        /// AddTreeNode turns into Error.
        /// </summary>
        private TreeNode ProcessTreeNode(XmlNode xNode, TreeNodeCollection tCol)
        {
            // If TreeNodeTextSource matches none of the cases below, this node, never added to
            // tCol, is the one returned.
            TreeNode tn = new TreeNode();

            switch (TreeNodeTextSource)
            {
                case TreeNodeTextSources.XmlNodeAttribute:
                    tn = tCol.Add(xNode.Attributes[XmlAttributeName].Value);
                    break;
                case TreeNodeTextSources.XmlNodeInnerText:
                    tn = tCol.Add(xNode.InnerText);
                    break;
                case TreeNodeTextSources.XmlNodeName:
                    tn = tCol.Add(xNode.Name);
                    break;
            }
            // The Get/Set helpers and GetXmlDocument later read this Tag; it references the node
            // inside the loaded document itself.
            tn.Tag = xNode;

            if (ImageList != null)
            {
                // Per-name images take precedence over the defaults. When
                // UseStandardImageIndexForSelected is false, a name present here also needs an
                // entry in TreeNodeSelectedImages, because unboxing a missing entry throws.
                if (TreeNodeImages[xNode.Name] != null)
                {
                    tn.ImageIndex = (int)TreeNodeImages[xNode.Name];
                    if (UseStandardImageIndexForSelected)
                    {
                        tn.SelectedImageIndex = (int)TreeNodeImages[xNode.Name];
                    }
                    else
                    {
                        tn.SelectedImageIndex = (int)TreeNodeSelectedImages[xNode.Name];
                    }
                }
                else
                {
                    tn.ImageIndex = DefaultImageIndex;
                    if (UseStandardImageIndexForSelected)
                    {
                        tn.SelectedImageIndex = DefaultImageIndex;
                    }
                    else
                    {
                        tn.SelectedImageIndex = DefaultSelectedImageIndex;
                    }
                }

                // This hook sits inside the ImageList check, so it is raised only when an
                // ImageList is set; the node it returns replaces tn.
                if (onAddNode != null)
                {
                    tn = onAddNode(xNode, tn);
                }
            }
            return tn;

        }

        /// <summary>
        /// Recursively mirrors the element children of inXmlNode under inTreeNode; text, comment
        /// and other non-element children are skipped. Any exception is stored in Error and clears
        /// the whole tree, which LoadXml then reports by returning false.
        /// </summary>
        private void AddTreeNode(XmlNode inXmlNode, TreeNode inTreeNode)
        {
            XmlNode xNode;
            TreeNode tNode;
            XmlNodeList xNodeList;

            if (inTreeNode == null)
            {
                try
                {
                    inTreeNode = ProcessTreeNode(inXmlNode, this.Nodes);
                }
                catch (Exception ex)
                {
                    Error = ex;
                    this.Nodes.Clear();
                }
            }

            if (inXmlNode.HasChildNodes)
            {
                xNodeList = inXmlNode.ChildNodes;
                for (int x = 0; x <= xNodeList.Count - 1; x++)
                {
                    try
                    {
                        // Each child is processed in its own try, so the loop goes on to the next
                        // child after a failure.
                        xNode = inXmlNode.ChildNodes[x];
                        if (xNode.NodeType == XmlNodeType.Element)
                        {
                            tNode = ProcessTreeNode(xNode, inTreeNode.Nodes);
                            AddTreeNode(xNode, tNode);
                        }
                    }
                    catch (Exception ex)
                    {
                        Error = ex;
                        this.Nodes.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// These helpers cast the Tag to XmlElement and read or change that element directly; since
        /// GetXmlDocument copies from the same elements, changes made here appear in the next save.
        /// Attribute access assumes the attribute exists, otherwise Attributes[attName] yields null
        /// and a NullReferenceException follows.
        /// </summary>
        public XmlElement GetTreeNodeXml(TreeNode tNode)
        {
            return (XmlElement)tNode.Tag;
        }

        public void SetTreeNodeXml(TreeNode tNode, XmlElement xEl)
        {
            tNode.Tag = xEl;
        }

        public void SetTreeNodeAttribute(TreeNode tNode, string attName, string attValue)
        {
            XmlElement xml = (XmlElement)tNode.Tag;
            xml.Attributes[attName].Value = attValue;
        }

        public string GetTreeNodeAttribute(TreeNode tNode, string attName)
        {
            XmlElement xml = (XmlElement)tNode.Tag;
            return xml.Attributes[attName].Value.ToString();
        }

        public void SetTreeNodeInnerText(TreeNode tNode, string innerText)
        {
            XmlElement xml = (XmlElement)tNode.Tag;
            xml.InnerText = innerText;
        }

        public string GetTreeNodeInnerText(TreeNode tNode)
        {
            XmlElement xml = (XmlElement)tNode.Tag;
            return xml.InnerText.ToString();
        }

        /// <summary>
        /// Writes the rebuilt document to path and raises onSaveComplete on both success and
        /// failure, so a handler must check the return value or Error. An empty tree makes
        /// GetXmlDocument return null, and the resulting exception lands in the catch.
        /// </summary>
        public bool SaveXmlToDisk(string path)
        {
            FileStream fStream = null;

            try
            {
                // A missing file is first created empty; StreamWriter then overwrites its content.
                if (!File.Exists(path))
                {
                    fStream = new FileStream(path, FileMode.CreateNew);
                    fStream.Close();
                }
                using (StreamWriter sw = new StreamWriter(path))
                {
                    this.GetXmlDocument().Save(sw);
                }
            }
            catch (Exception ex)
            {
                Error = ex;
                if (onSaveComplete != null)
                {
                    onSaveComplete(this);
                }
                return false;
            }
            if (onSaveComplete != null)
            {
                onSaveComplete(this);
            }
            return true;
        }

        /// <summary>
        /// Builds a fresh document from the first top-level node only; any further top-level nodes
        /// are left out. Example: a root tagged with &lt;cfg
        /// v="1"&gt;hi&lt;a&gt;x&lt;/a&gt;&lt;/cfg&gt; whose single tree child is tagged
        /// &lt;a&gt;x&lt;/a&gt; yields &lt;cfg v="1"&gt;hi&lt;a&gt;x&lt;/a&gt;&lt;/cfg&gt;, with
        /// "hi" from the root's own text and "x" added by AddXmlNode.
        /// </summary>
        public XmlDocument GetXmlDocument()
        {
            XmlDocument xmlDoc = new XmlDocument();
            if (Nodes.Count == 0)
            {
                return null;
            }

            XmlElement xmlEl = GetTreeNodeXml(Nodes[0]);
            xmlDoc.AppendChild(xmlDoc.CreateElement(GetTreeNodeXml(Nodes[0]).Name));
            // Only the root's own text nodes are copied; its child elements bring their own text.
            xmlDoc.DocumentElement.InnerText = string.Concat(xmlEl.SelectNodes("text()").Cast<XmlNode>().Select(t => t.Value));

            for (int x = 0; x <= xmlEl.Attributes.Count - 1; x++)
            {
                XmlAttribute xAttB = xmlDoc.DocumentElement.OwnerDocument.CreateAttribute(xmlEl.Attributes[x].Name);
                xAttB.Value = xmlEl.Attributes[x].Value;
                xmlDoc.DocumentElement.Attributes.Append(xAttB);
            }

            // Children are appended only after InnerText was set, because assigning InnerText
            // replaces an element's existing children.
            if (Nodes[0].Nodes.Count > 0)
                AddXmlNode(Nodes[0], xmlDoc.DocumentElement);
            return xmlDoc;
        }

        /// <summary>
        /// Appends a copy of each tree child of inTreeNode under inXmlNode, depth first and in tree
        /// order. Each copy gets the tagged element's name, direct text and attributes; onSaveNode
        /// may return a different node, and that returned node becomes the parent of the child's
        /// own descendants.
        /// </summary>
        private void AddXmlNode(TreeNode inTreeNode, XmlNode inXmlNode)
        {
            if (inTreeNode.Nodes.Count > 0)
            {
                for (int x = 0; x <= inTreeNode.Nodes.Count - 1; x++)
                {
                    var tChild = inTreeNode.Nodes[x];
                    // Tags must hold XmlElement values here; SetTreeNodeXml is the way to replace
                    // one.
                    var xChild = (XmlElement)tChild.Tag;
                    XmlElement xEl = inXmlNode.OwnerDocument.CreateElement(xChild.Name);

                    XmlNode xN = inXmlNode.AppendChild(xEl);
                    // Only its own text nodes; its child elements bring their own text.
                    xN.InnerText = string.Concat(xChild.SelectNodes("text()").Cast<XmlNode>().Select(t => t.Value));

                    for (int y = 0; y <= xChild.Attributes.Count - 1; y++)
                    {
                        XmlAttribute xAttB = inXmlNode.OwnerDocument.CreateAttribute(xChild.Attributes[y].Name);
                        xAttB.Value = xChild.Attributes[y].Value;
                        xN.Attributes.Append(xAttB);
                    }

                    if (onSaveNode != null)
                        xN = onSaveNode(tChild, xN);

                    if (tChild.Nodes.Count > 0)
                        AddXmlNode(tChild, xN);
                }
            }
            else
            {
                // Not reached: GetXmlDocument passes only a root that has children, and recursion
                // happens only for nodes that have them. It appends an attribute-only copy of the
                // element under inXmlNode.
                XmlElement xEl = (XmlElement)inTreeNode.Tag;
                XmlElement xElC = inXmlNode.OwnerDocument.CreateElement(xEl.Name);

                XmlNode xN = inXmlNode.AppendChild(xElC);

                for (int x = 0; x <= xEl.Attributes.Count - 1; x++)
                {
                    XmlAttribute xAttB = inXmlNode.OwnerDocument.CreateAttribute(xEl.Attributes[x].Name);
                    xAttB.Value = xEl.Attributes[x].Value;
                    xN.Attributes.Append(xAttB);
                }
                if (onSaveNode != null)
                    xN = onSaveNode(inTreeNode, xN);
            }
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Raised after a load that recorded no error; the handler receives this control.
        /// </summary>
        public event LoadCompleteHandler onLoadComplete;

        public event SaveCompleteHandler onSaveComplete;

        /// <summary>
        /// Lets a caller adjust or replace each new tree node during load; ProcessTreeNode shows
        /// when it fires.
        /// </summary>
        public event AddNodeHandler onAddNode;

        /// <summary>
        /// Lets a caller adjust or replace each element copy during save.
        /// </summary>
        public event SaveNodeHandler onSaveNode;

        #endregion

        /// <summary>
        /// Disposes the container created in InitializeComponent along with the tree view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
