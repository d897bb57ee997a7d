/*
 * Runs the login dialog against a database server on the local host with the test account. A right
 * password must end with Yes and a server that lists the sample database. A wrong one must leave
 * svrLocal null and show an error on the label.
 */
using System.Linq;
using System.Windows.Forms;
using MeldeLia.Tools.Developer.Other;
using Xunit;

namespace MeldeLia.Tools.Developer.Tests
{
    public class ConnectTests
    {
        /// <summary>
        /// Fills the three text boxes and calls the connect handler directly, so the dialog is
        /// never shown and only its state is checked afterwards.
        /// </summary>
        private static LoginForm Login(string password)
        {
            LoginForm login = new LoginForm();
            Reflect.Get<TextBox>(login, "txtServer").Text = "127.0.0.1";
            Reflect.Get<TextBox>(login, "txtLogin").Text = "assistant";
            Reflect.Get<TextBox>(login, "txtPassword").Text = password;
            Reflect.Click(login, "btnConnect_Click");
            return login;
        }

        [Fact]
        public void GoodLoginGivesTheServerAndWrongPasswordKeepsTheDialog()
        {
            LoginForm good = Login("assistant");
            Assert.Equal(DialogResult.Yes, good.DialogResult);
            // sample is a user database, so IsSystemObject must be false for it.
            Assert.Contains(good.svrLocal.Databases, d => d.Name == "sample" && !d.IsSystemObject);

            LoginForm wrong = Login("wrong");
            Assert.NotEqual(DialogResult.Yes, wrong.DialogResult);
            Assert.Null(wrong.svrLocal);
            Assert.StartsWith("错误: ", Reflect.Get<Label>(wrong, "labError").Text);
        }
    }
}
