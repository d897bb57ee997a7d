using System.Reflection;

namespace MeldeLia.Tools.Developer.Components
{
	public class AboutForm : System.Windows.Forms.Form
	{
		public AboutForm()
		{
			InitializeComponent();
			Assembly assembly = Assembly.GetExecutingAssembly();

			object[] attributes = assembly.GetCustomAttributes(true);
			AssemblyName assemblyName = assembly.GetName();
			this.labVersion.Text = assemblyName.Version.ToString();
			this.labFramework.Text = assembly.ImageRuntimeVersion;
			for (int i = 0; i < attributes.Length; i++)
			{
				PropertyInfo[] properties = attributes[i].GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
				foreach (PropertyInfo property in properties)
				{
					// If a getter throws, or returns null so that ToString throws, that property
					// is skipped and the label keeps its text.
					try
					{
						if (property.Name == "Product")
						{
							this.labName.Text=property.GetValue(attributes[i],null).ToString();
						}
						if (property.Name == "Copyright")
						{
							this.labCopyright.Text = property.GetValue(attributes[i], null).ToString()+"  保留所有权利";
						}
						if (property.Name == "Company")
						{
							this.labCompany.Text=property.GetValue(attributes[i],null).ToString();
						}
                    }
                    catch
                    {
                        // do nothing
                    }
				}
			}
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components holds the image list, which is passed to it when the form is built, so
			// disposing the container also disposes that list.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("代码生成工具", 0);
			System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("代码统计工具", 1);
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("项目工作目录创建工具", 2);
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.btnYes = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.label5 = new System.Windows.Forms.Label();
			this.labFramework = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.labVersion = new System.Windows.Forms.Label();
			this.labName = new System.Windows.Forms.Label();
			this.labCompany = new System.Windows.Forms.Label();
			this.labCorrelation = new System.Windows.Forms.Label();
			this.labUse = new System.Windows.Forms.Label();
			this.labCopyright = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.Image = global::MeldeLia.Tools.Developer.Properties.Resources.about;
			this.pictureBox.Location = new System.Drawing.Point(0, 0);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(165, 360);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			// 
			// btnYes
			// 
			this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btnYes.Location = new System.Drawing.Point(418, 324);
			this.btnYes.Name = "btnYes";
			this.btnYes.Size = new System.Drawing.Size(75, 23);
			this.btnYes.TabIndex = 1;
			this.btnYes.Text = "确定";
			this.btnYes.UseVisualStyleBackColor = true;
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.listView1.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3});
			this.listView1.Location = new System.Drawing.Point(174, 197);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(322, 102);
			this.listView1.SmallImageList = this.imageList;
			this.listView1.TabIndex = 3;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "说明";
			this.columnHeader1.Width = 318;
			// 
			// groupBox
			// 
			this.groupBox.Location = new System.Drawing.Point(174, 305);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(322, 5);
			this.groupBox.TabIndex = 4;
			this.groupBox.TabStop = false;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "codecs.ico");
			this.imageList.Images.SetKeyName(1, "stat.ico");
			this.imageList.Images.SetKeyName(2, "project.ico");
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(174, 38);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(72, 16);
			this.label5.TabIndex = 28;
			this.label5.Text = "运行框架：";
			// 
			// labFramework
			// 
			this.labFramework.Location = new System.Drawing.Point(231, 38);
			this.labFramework.Name = "labFramework";
			this.labFramework.Size = new System.Drawing.Size(248, 16);
			this.labFramework.TabIndex = 27;
			this.labFramework.Text = "Framework";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(174, 18);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 26;
			this.label2.Text = "产品名称：";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(384, 18);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(42, 16);
			this.label1.TabIndex = 25;
			this.label1.Text = "版本：";
			// 
			// labVersion
			// 
			this.labVersion.Location = new System.Drawing.Point(420, 18);
			this.labVersion.Name = "labVersion";
			this.labVersion.Size = new System.Drawing.Size(76, 16);
			this.labVersion.TabIndex = 24;
			this.labVersion.Text = "Version ";
			// 
			// labName
			// 
			this.labName.Location = new System.Drawing.Point(231, 18);
			this.labName.Name = "labName";
			this.labName.Size = new System.Drawing.Size(154, 16);
			this.labName.TabIndex = 23;
			this.labName.Text = "Name";
			// 
			// labCompany
			// 
			this.labCompany.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labCompany.Location = new System.Drawing.Point(174, 99);
			this.labCompany.Name = "labCompany";
			this.labCompany.Size = new System.Drawing.Size(322, 74);
			this.labCompany.TabIndex = 22;
			this.labCompany.Text = "Company";
			this.labCompany.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labCorrelation
			// 
			this.labCorrelation.Location = new System.Drawing.Point(172, 183);
			this.labCorrelation.Name = "labCorrelation";
			this.labCorrelation.Size = new System.Drawing.Size(128, 16);
			this.labCorrelation.TabIndex = 21;
			this.labCorrelation.Text = "本产品包含";
			// 
			// labUse
			// 
			this.labUse.Location = new System.Drawing.Point(174, 83);
			this.labUse.Name = "labUse";
			this.labUse.Size = new System.Drawing.Size(128, 16);
			this.labUse.TabIndex = 19;
			this.labUse.Text = "本软件开发者：";
			// 
			// labCopyright
			// 
			this.labCopyright.Location = new System.Drawing.Point(174, 56);
			this.labCopyright.Name = "labCopyright";
			this.labCopyright.Size = new System.Drawing.Size(320, 16);
			this.labCopyright.TabIndex = 18;
			this.labCopyright.Text = "Copyright";
			// 
			// AboutForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnYes;
			this.ClientSize = new System.Drawing.Size(505, 359);
			this.ControlBox = false;
			this.Controls.Add(this.labFramework);
			this.Controls.Add(this.labVersion);
			this.Controls.Add(this.labName);
			this.Controls.Add(this.labCompany);
			this.Controls.Add(this.labUse);
			this.Controls.Add(this.labCopyright);
			this.Controls.Add(this.groupBox);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.btnYes);
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.labCorrelation);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label5);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "关于 Developer Assistant";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Button btnYes;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label labFramework;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labVersion;
		private System.Windows.Forms.Label labName;
		private System.Windows.Forms.Label labCompany;
		private System.Windows.Forms.Label labCorrelation;
		private System.Windows.Forms.Label labUse;
		private System.Windows.Forms.Label labCopyright;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ColumnHeader columnHeader1;
	}
}
