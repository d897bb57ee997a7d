/*
 * Pressing Connect, or Enter through AcceptButton, builds an SMO ServerConnection from the server
 * name, login and password, connects it and wraps it in the Server kept in the public svrLocal
 * field. Setting DialogResult then closes a dialog shown with ShowDialog. Cancel and Escape close
 * it with DialogResult.Cancel and leave svrLocal as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace MeldeLia.Tools.Developer.Other
{
    /// <summary>
    /// Asks for a server and a SQL Server login. The dialog ends with DialogResult.Yes only after
    /// the connection succeeded; svrLocal then holds the connected server.
    /// </summary>
    public class LoginForm : Form
    {
        public Server svrLocal;
        private Label labServer;
        private Label labLogin;
        private Label labPassword;
        private Label labError;
        private TextBox txtServer;
        private TextBox txtLogin;
        private TextBox txtPassword;
        private Button btnConnect;
        private Button btnCancel;

        public LoginForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            labServer = new Label();
            labLogin = new Label();
            labPassword = new Label();
            labError = new Label();
            txtServer = new TextBox();
            txtLogin = new TextBox();
            txtPassword = new TextBox();
            btnConnect = new Button();
            btnCancel = new Button();
            SuspendLayout();
            //
            // labServer
            //
            labServer.Location = new Point(12, 18);
            labServer.Name = "labServer";
            labServer.Size = new Size(80, 16);
            labServer.Text = "服务器名称：";
            //
            // labLogin
            //
            labLogin.Location = new Point(12, 48);
            labLogin.Name = "labLogin";
            labLogin.Size = new Size(80, 16);
            labLogin.Text = "登录名：";
            //
            // labPassword
            //
            labPassword.Location = new Point(12, 78);
            labPassword.Name = "labPassword";
            labPassword.Size = new Size(80, 16);
            labPassword.Text = "密码：";
            //
            // txtServer
            //
            txtServer.Location = new Point(96, 15);
            txtServer.Name = "txtServer";
            txtServer.Size = new Size(200, 21);
            txtServer.TabIndex = 0;
            //
            // txtLogin
            //
            txtLogin.Location = new Point(96, 45);
            txtLogin.Name = "txtLogin";
            txtLogin.Size = new Size(200, 21);
            txtLogin.TabIndex = 1;
            //
            // txtPassword
            //
            txtPassword.Location = new Point(96, 75);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(200, 21);
            txtPassword.TabIndex = 2;
            //
            // labError
            //
            labError.ForeColor = Color.Red;
            labError.Location = new Point(12, 104);
            labError.Name = "labError";
            labError.Size = new Size(284, 36);
            //
            // btnConnect
            //
            btnConnect.Location = new Point(140, 146);
            btnConnect.Name = "btnConnect";
            btnConnect.Size = new Size(75, 23);
            btnConnect.TabIndex = 3;
            btnConnect.Text = "连接(&C)";
            btnConnect.Click += new EventHandler(btnConnect_Click);
            //
            // btnCancel
            //
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(221, 146);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "取消";
            //
            // LoginForm
            //
            AcceptButton = btnConnect;
            CancelButton = btnCancel;
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(310, 181);
            Controls.Add(labServer);
            Controls.Add(labLogin);
            Controls.Add(labPassword);
            Controls.Add(labError);
            Controls.Add(txtServer);
            Controls.Add(txtLogin);
            Controls.Add(txtPassword);
            Controls.Add(btnConnect);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LoginForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "连接到服务器";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// A failed connection is shown in the dialog, which stays open for another try.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the server name is trimmed; spaces in the login or password are sent as
                // typed.
                ServerConnection connection = new ServerConnection(txtServer.Text.Trim(), txtLogin.Text, txtPassword.Text);
                connection.Connect();
                svrLocal = new Server(connection);
                DialogResult = DialogResult.Yes;
            }
            catch (Exception ex)
            {
                labError.Text = "错误: " + ex.Message;
            }
        }
    }
}
