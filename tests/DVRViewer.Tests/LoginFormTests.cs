/*
 * Drives LoginForm through its private list view, labels and menu items, after WriteBook puts the
 * account book in the folder the form loads it from. The first tests cover the list alone:
 * selection fills the labels and enables Login, Modify and Delete, Exit saves the book after a
 * Delete, and an empty book opens the add dialog while the form is shown. The login tests run
 * against a local recorder, one that refuses the password, and none at all, and pump the message
 * loop until the form reports the outcome.
 */
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static ixnoZa.DVR.Tests.FormHelper;

namespace ixnoZa.DVR.Tests
{
    public class LoginFormTests
    {
        static readonly Account Shop = new Account { Description = "Shop", IP = "10.0.0.5", Port = 8080, User = "admin", Password = "1" };
        static readonly Account Home = new Account { Description = "Home", IP = "10.0.0.6", Port = 9090, User = "guest", Password = "2" };

        static string[] Texts(Form form, params string[] labels)
        {
            string[] texts = new string[labels.Length];
            for (int i = 0; i < labels.Length; i++) texts[i] = Field<Label>(form, labels[i]).Text;
            return texts;
        }

        static bool[] Enabled(Form form)
        {
            return new[] { Field<MenuItem>(form, "menuItemLogin").Enabled, Field<MenuItem>(form, "menuItemModify").Enabled, Field<MenuItem>(form, "menuItemDelete").Enabled };
        }

        [Fact]
        public void SelectingAnAccountShowsItAndEnablesLoginModifyAndDelete()
        {
            WriteBook(Shop, Home);
            using (LoginForm form = new LoginForm())
            {
                form.Show();
                ListView list = Field<ListView>(form, "listViewAccount");
                // Nothing is selected right after Show, so all three items start disabled.
                Assert.Equal(new[] { false, false, false }, Enabled(form));

                list.Items[1].Selected = true;
                Assert.Equal(new[] { "10.0.0.6", "guest", "9090" }, Texts(form, "labelIP", "labelUser", "labelPort"));
                Assert.Equal(new[] { true, true, true }, Enabled(form));

                list.Items[1].Selected = false;
                Assert.Equal(new[] { "", "", "" }, Texts(form, "labelIP", "labelUser", "labelPort"));
                Assert.Equal(new[] { false, false, false }, Enabled(form));
            }
        }

        [Fact]
        public void DeleteRemovesTheSelectedAccountAndExitSavesTheBook()
        {
            string file = WriteBook(Shop, Home);
            LoginForm form = new LoginForm();
            form.Show();
            ListView list = Field<ListView>(form, "listViewAccount");
            list.Items[0].Selected = true;
            Click(form, "menuItemDelete");
            Assert.Equal("Home", ((ListViewItem)Assert.Single(list.Items)).Text);

            Click(form, "menuItemExit");
            // Exit closes the form with Cancel and disposes it, so this test creates the form
            // without a using block.
            Assert.Equal(DialogResult.Cancel, form.DialogResult);
            Assert.True(form.IsDisposed);
            AccountBook saved = new AccountBook();
            saved.Load(file);
            Assert.Equal(1, saved.Count);
            Assert.Equal("Home", saved[0].Description);
        }

        [Fact]
        public void AnEmptyBookOpensTheAddDialogAtOnce()
        {
            // WriteBook followed by deleting the file leaves no book at all, so the form starts
            // with an empty list.
            File.Delete(WriteBook());
            // The handler is registered before the form exists. It runs from Application.Idle once
            // the add dialog is visible, and that dialog opens and closes within Show, so the list
            // already holds the new account when Show returns.
            WhenShown<AddAccountForm>(dialog =>
            {
                Field<TextBox>(dialog, "textBoxDescription").Text = "Shop";
                Field<TextBox>(dialog, "textBoxIP").Text = "10.0.0.5";
                Field<TextBox>(dialog, "textBoxPort").Text = "8080";
                Field<TextBox>(dialog, "textBoxUser").Text = "admin";
                Click(dialog, "menuItemOK");
            });
            using (LoginForm form = new LoginForm())
            {
                form.Show();
                ListView list = Field<ListView>(form, "listViewAccount");
                Assert.Equal("Shop", ((ListViewItem)Assert.Single(list.Items)).Text);
            }
        }

        [Fact]
        public void CancellingTheFirstAddDialogLeavesLoginModifyAndDeleteDisabled()
        {
            File.Delete(WriteBook());
            WhenShown<AddAccountForm>(dialog => Click(dialog, "menuItemCancel"));
            using (LoginForm form = new LoginForm())
            {
                form.Show();
                Assert.Empty(Field<ListView>(form, "listViewAccount").Items);
                Assert.Equal(new[] { false, false, false }, Enabled(form));
            }
        }

        [Fact]
        public void LoginClosesWithYesOnTheFirstPicture()
        {
            WriteBook(Recorder.Account());
            using (Recorder recorder = new Recorder())
            using (LoginForm form = new LoginForm())
            {
                form.Show();
                LoginToFirstAccount(form);
                // OK is disabled as soon as Login is clicked, while the login is still in
                // progress.
                Assert.False(Field<MenuItem>(form, "menuItemOK").Enabled);

                Assert.True(PumpUntil(() => form.DialogResult == DialogResult.Yes));
                // The progress bar ends at 5 on success, and the two failure tests below expect it
                // back at 0.
                Assert.Equal(5, Field<ProgressBar>(form, "progressBar").Value);
                Assert.Equal("Connected.", Field<Label>(form, "labelMessage").Text);
                Assert.NotNull(form.DVRClient.Image);
                // The first picture is taken from Channel1.
                Assert.Equal(DVRChannelModes.Channel1, form.DVRClient.ChannelMode);
                form.DVRClient.DVRCommandDisconnect();
            }
        }

        [Fact]
        public void LoginThatTheRecorderRefusesSaysSoAndEnablesTheMenuAgain()
        {
            WriteBook(Recorder.Account("wrong"));
            using (Recorder recorder = new Recorder())
            using (LoginForm form = new LoginForm())
            {
                form.Show();
                LoginToFirstAccount(form);

                // OK becoming enabled again marks the end of the failed login.
                Assert.True(PumpUntil(() => Field<MenuItem>(form, "menuItemOK").Enabled));
                Assert.Equal("Wrong password.", Field<Label>(form, "labelMessage").Text);
                Assert.Equal(0, Field<ProgressBar>(form, "progressBar").Value);
                Assert.Equal(DialogResult.None, form.DialogResult);
                // The client's command thread must finish within 5 s once the login has failed.
                Assert.True(Field<Thread>(form.DVRClient, "m_commandThread").Join(5000));
                // Only one request reaches the recorder, and it is refused, so nothing more is
                // sent after the 401.
                Assert.Equal(new[] { "port 80 ch 0 credentials refused" }, recorder.Lines);
            }
        }

        [Fact]
        public void LoginWithNoRecorderSaysSoAndEnablesTheMenuAgain()
        {
            WriteBook(Recorder.Account());
            using (LoginForm form = new LoginForm())
            {
                form.Show();
                LoginToFirstAccount(form);

                Assert.True(PumpUntil(() => Field<MenuItem>(form, "menuItemOK").Enabled));
                // With nothing listening, the connection itself fails, and the form shows a
                // different message than for a refused password.
                Assert.Equal("Can't connect to server.", Field<Label>(form, "labelMessage").Text);
                Assert.Equal(0, Field<ProgressBar>(form, "progressBar").Value);
                Assert.Equal(DialogResult.None, form.DialogResult);
            }
        }
    }
}
