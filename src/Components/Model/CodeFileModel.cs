/*
 * Counts lines in the source files under a directory tree and keeps the results for each file.
 * Populate calls FindSourceFiles and then sorts the collection. FindSourceFiles recurses into
 * subdirectories first. Then, for each comma-separated pattern in Extension, it gathers the
 * matching files, counts their lines through the Brain, and adds a FileStat to the collection and
 * a row to FileLineTable. Extension and Brain must be set before Populate, and totals keep adding
 * up over calls until Clear resets them.
 */
using System;
using System.Data;
using System.IO;
using MeldeLia.Tools.Developer.Components.Brains;

namespace MeldeLia.Tools.Developer.Components.Model
{
	/// <summary>
	/// CodeFile 的摘要说明。
	/// </summary>
	public class CodeFileModel
	{
		private string _Extension;
		private string _SourceDirectory;
		private FileStatCollection _SourceFiles;
		private int _TotalLineCount;
		private int _SourceLineCount;
		private Brain _Brain;
		/// <summary>
		/// True only while Populate runs; the Brain setter checks it so the Brain can't be replaced
		/// during counting.
		/// </summary>
		private bool _Thinking;
		private bool _ParticularStat; //是否为精细统计
		private DataTable _FileLineTable;
		private DateTime _FromTime;//开始时间
		private DateTime _ToTime;//结束时间

		public CodeFileModel()
		{
			TableNew();
			_SourceFiles = new FileStatCollection();
		}

		public void TableNew()
		{
			_FileLineTable = new DataTable();
			_FileLineTable.Columns.Add("序号");
			_FileLineTable.Columns.Add("文件名");
			_FileLineTable.Columns.Add("文件类型");
			_FileLineTable.Columns.Add("代码总行数");
			_FileLineTable.Columns.Add("有效代码行数");
			_FileLineTable.Columns.Add("创建时间");
			_FileLineTable.Columns.Add("最后修改时间");
		}
		#region 属性

		/// <summary>
		///  是否为精细统计
		/// </summary>
		public bool ParticularStat
		{
			get
			{
				return _ParticularStat;
			}
			set
			{
				_ParticularStat = value;
			}
		}
		/// <summary>
		/// 开始时间
		/// </summary>
		public DateTime FromTime
		{
			get
			{
				return _FromTime;
			}
			set
			{
				_FromTime = value;
			}
		}
		/// <summary>
		/// 结束时间
		/// </summary>
		public DateTime ToTime
		{
			get
			{
				return _ToTime;
			}
			set
			{
				_ToTime = value;
			}
		}
		/// <summary>
		/// 获得或者设定扩展名
		/// </summary>
		public string Extension
		{
			get
			{
				return _Extension;
			}
			set
			{
				_Extension = value;
			}
		}
		#endregion

		/// <summary>
		/// Earlier totals and rows are not reset, so call Clear first for a fresh count. The sort
		/// runs only after the whole tree is scanned, so row numbers in the table follow scan
		/// order, not sorted order.
		/// </summary>
		public void Populate(string aSourceDirectory)
		{
			_Thinking = true;
			try
			{
				_SourceDirectory = aSourceDirectory;
				FindSourceFiles(_SourceDirectory);
				_SourceFiles.Sort();
			}
			finally
			{
				_Thinking = false;
			}
		}

		/// <summary>
		///查找所有的符合要求文件
		/// </summary>
		/// <param name="aSourceDirectory"></param>
		public void FindSourceFiles(string aSourceDirectory)
		{
			// Subdirectories are scanned before this directory's own files, so root/a/x.cs gets
			// its row before root/y.cs.
			string[] lSourceSubDirectories = Directory.GetDirectories(aSourceDirectory);		
			if(lSourceSubDirectories.Length > 0)
			{
				foreach (string lSourceSubDirectory in lSourceSubDirectories)
				{
					FindSourceFiles(lSourceSubDirectory);
				}
			}
			DirectoryInfo lSourceDirectoryInfo = new DirectoryInfo(aSourceDirectory);
			//对于扩展名,修改为多个,正在高效的调试在于可扩展
					
			#region 循环寻找对应符合要求的文件
			string source = _Extension;
			//扩展名判断在于一次高效的循环中判断多种扩展名
			string[] EXTENTION;
			char[] b = new char[1];
			b[0]=',';
			// For example "*.cs,*.aspx," splits into *.cs, *.aspx and an empty entry, which the
			// next check skips. A null Extension makes Split throw.
			EXTENTION = source.Split(b);

			//循环找到符合要求的文件
			foreach (string sext in EXTENTION)//单一的扩展名
			{
				if (sext == null || sext == "") continue;
				// Unless the detailed count is on, the *.aspx, *.ascx and *.sql patterns are
				// skipped. The check compares the pattern text after ToLower, so *.ASPX is skipped
				// too.
				if(!_ParticularStat && sext.ToLower()=="*.aspx") continue;
				if(!_ParticularStat && sext.ToLower()=="*.ascx") continue;
				if(!_ParticularStat && sext.ToLower()=="*.sql") continue;
			
				FileInfo[] lSourceFilesInfo = lSourceDirectoryInfo.GetFiles(sext);
				foreach (FileInfo lSourceFileInfo in lSourceFilesInfo)
				{
					DataRow dr;
					FileStat lSourceFileStat;
					if(_ParticularStat)//精细统计 根据时间判断是否符合要求
					{
						// In detailed mode the creation time must lie between FromTime and ToTime,
						// both ends included. Both must be set to dates no earlier than 1601,
						// since ToFileTime throws for earlier values such as an unset DateTime.
						if(lSourceFileInfo.CreationTime.ToFileTime()<_FromTime.ToFileTime())//创建时间小于开始时间
							continue;
						if(lSourceFileInfo.CreationTime.ToFileTime()>_ToTime.ToFileTime())//创建时间大于结束时间
							continue;
					}
			
					dr = this._FileLineTable.NewRow();
					lSourceFileStat = new FileStat(lSourceFileInfo.FullName);
					CountLines(lSourceFileStat);
					_SourceFiles.Add(lSourceFileStat);
					_SourceLineCount += lSourceFileStat.SourceLineCount;
					_TotalLineCount += lSourceFileStat.LineCount;
				
					// The serial number is the collection count after the add, so it runs 1, 2, 3
					// over every file added since the last Clear.
					dr["序号"] = this._SourceFiles.Count.ToString();
					dr["文件名"] = lSourceFileInfo.Name;
					dr["文件类型"] = lSourceFileInfo.Extension.ToLower();
					dr["代码总行数"] = lSourceFileStat.LineCount.ToString();
					dr["有效代码行数"] = lSourceFileStat.SourceLineCount.ToString();
					dr["创建时间"] = lSourceFileInfo.CreationTime.ToShortDateString();
					dr["最后修改时间"] = lSourceFileInfo.LastWriteTime.ToShortDateString();
					
					_FileLineTable.Rows.Add(dr);
				}//根据目录下的文件内容
			}//轮询扩展名
			#endregion
		}
		#region 文件统计
		private void CountLines(FileStat aFileStat)
		{//根据一个文件对行数进行统计
			StreamReader lStreamReader = new StreamReader(aFileStat.FileName); 
			try
			{ 
				// Peek returning -1 marks the end of the file. Every line, blank or not, adds to
				// LineCount; only lines the Brain accepts after trimming add to SourceLineCount.
				while(lStreamReader .Peek() != -1)
				{
					string lLine = lStreamReader.ReadLine(); 
					lLine = lLine.Trim();
					//统计文件的总行数
					aFileStat.LineCount ++;
					//统计文件的有效代码的行数
					if (_Brain.IsSource(lLine)){  aFileStat.SourceLineCount ++; }
				}
			}
			finally
			{ 
				lStreamReader.Close(); 
			}
			//每次统计完后,都清空统计用的变量,准备统计下一个文件时使用
			_Brain.Clear();
		}
		#endregion

		/// <summary>
		/// Extension, the times, ParticularStat and the Brain are kept. TableNew replaces the
		/// DataTable, so anything still holding the old FileLineTable keeps the old rows.
		/// </summary>
		public void Clear()
		{
			_SourceLineCount = 0;
			_TotalLineCount = 0;
			_SourceFiles.Clear();
			TableNew();
			_SourceDirectory = string.Empty;
		}

		public int TotalLineCount
		{
			get
			{
				return _TotalLineCount;
			}
		}

		public int SourceLineCount
		{
			get
			{
				return _SourceLineCount;
			}
		}

		public int FileCount
		{
			get
			{
				return _SourceFiles.Count;
			}
		}

		public Brain Brain
		{
			get
			{
				return _Brain;
			}
			set
			{
				if (_Thinking) { throw new System.Exception(this.GetType ().FullName + "set_Brain(): Please do not swap my Brain while I'm thinking."); }
				// A null value installs a Simpleton instead of leaving no Brain.
				if (value == null) {
					_Brain = new Simpleton(); //代码统计的时候需要判断有效代码行数,这个类完成这一功能
				}
				else {
					_Brain = value;
				}
			}
		}
		public DataTable FileLineTable
		{
			get
			{
				return _FileLineTable;
			}
			set
			{
				_FileLineTable=value;
			}
		}
	}
}
