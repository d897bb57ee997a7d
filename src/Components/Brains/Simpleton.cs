using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace MeldeLia.Tools.Developer.Components.Brains
{
    /// <summary>
    ///    Analyzes the source lines in a source code file 
    ///    as follows:
    ///    1.   Blank lines
    ///    2.   Source lines, which contain code
    ///    3.   Multi-line comments, /* comments */
    ///    4.   Single-line comments, //comments
    ///    5.   XML xummaries, ///comments
    ///    6.   Regions, #region as preprocessor directives.
    /// </summary>
    public class Simpleton : Brain
    {
        private bool _CountBlankLines;

        private bool _CountRegions;

        private bool _CountMultiLineComments;

        private bool _CountSingleLineComments;

        private bool _CountXMLSummaries;

        private bool _TrackingComment;

        #region Implement base class members

        /// <summary>
        /// Lines must be passed in file order, because block comments span calls. "///" is tested
        /// before "//" because every XML summary line also starts with "//".
        /// </summary>
        public override bool IsSource(string aLine)
        {
            // 去除制表符和首尾空格
            aLine = aLine.Replace("\t", string.Empty).Trim();
            /// If we are currently tracking a multi-line comment,
            /// then see if this the end of tracking comment
            /// and return whether multi-line comments are counted.
            if (_TrackingComment)
            {

                // The closing marker may be anywhere on the line. The closing line itself still
                // counts as a comment line.
                if (aLine.IndexOf("*/") != -1)
                    _TrackingComment = false;
                return _CountMultiLineComments;

            }

            /// Check to see if this is just a blank line.
            if (aLine.Length == 0)
                return _CountBlankLines;

            /// 处理XML注释文档
            if (aLine.StartsWith("///"))
                return _CountXMLSummaries;

            /// 处理注释行
            if (aLine.StartsWith("//"))
                return _CountSingleLineComments;

            /// 处理区域代码
            if ( aLine.StartsWith("#region") || aLine.StartsWith("#endregion") )
                return _CountRegions;

            /// 处理Block注释
            if (aLine.StartsWith("/*"))
            {
                _TrackingComment = aLine.IndexOf("*/", 2) == -1;
                return _CountMultiLineComments;
            }
            else if (aLine.IndexOf("/*") != -1)
            {
                // Code followed by a comment counts as source whatever the settings are. An
                // unclosed comment here still makes the following lines comment lines.
                _TrackingComment = aLine.IndexOf("*/", aLine.IndexOf("/*") + 2) == -1;
                return true;
            }

            return true;
        }


        /// <summary>
        /// Call this between files so that an unterminated comment does not carry into the next
        /// file.
        /// </summary>
        public override void Clear()
        {
            _TrackingComment = false;
        }

        #endregion

        [Browsable(true), Category("行计数规则")]
        public bool CountBlankLines
        {
            get { return _CountBlankLines; }
            set { _CountBlankLines = value; }
        }

        [Browsable(true), Category("行计数规则")]
        public bool CountMultiLineComments
        {
            get { return _CountMultiLineComments; }
            set { _CountMultiLineComments = value; }
        }

        [Browsable(true), Category("行计数规则")]
        public bool CountRegions
        {
            get { return _CountRegions; }
            set { _CountRegions = value; }
        }

        [Browsable(true), Category("行计数规则")]
        public bool CountSingleLineComments
        {
            get { return _CountSingleLineComments; }
            set { _CountSingleLineComments = value; }
        }

        [Browsable(true), Category("行计数规则")]
        public bool CountXMLSummaries
        {
            get { return _CountXMLSummaries; }
            set { _CountXMLSummaries = value; }
        }
    }

}
