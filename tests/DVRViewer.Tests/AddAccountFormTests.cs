/*
 * Drives AddAccountForm as a modal dialog through its private text boxes and menu items, which
 * FormHelper reaches by reflection. Each test hooks the Shown event, so the typing and clicks run
 * inside the dialog's own message loop, and ShowDialog returns once a click has closed it. The
 * tests check the starting fields in Add and Modify mode, that OK copies the fields into the
 * account, that a failed check keeps the dialog open, and that Cancel leaves the account as it
 * was.
 */
using System.Windows.Forms;
using Xunit;
using static ixnoZa.DVR.Tests.FormHelper;

namespace ixnoZa.DVR.Tests
{
    public class AddAccountFormTests
    {
        /// <summary>
        /// Listed in the same order as FormHelper.Fields, so shown and typed values line up with an
        /// account's fields by index.
        /// </summary>
        static readonly string[] Boxes = { "textBoxDescription", "textBoxIP", "textBoxPort", "textBoxUser", "textBoxPassword" };

        /// <summary>
        /// Shows the dialog modally, as LoginForm does; once it is shown, reads its fields, types
        /// the given values (null leaves a field alone) and clicks the menu item.
        /// </summary>
        static string[] RunDialog(Account account, AddAccountActions action, string[] values, string menuItem, out DialogResult result)
        {
            AddAccountForm form = new AddAccountForm(account, action);
            string[] shown = new string[Boxes.Length];
            // The work has to start in Shown because ShowDialog blocks until the dialog closes. If
            // the clicked item does not close the dialog, ShowDialog never returns.
            form.Shown += delegate
            {
                for (int i = 0; i < Boxes.Length; i++)
                {
                    TextBox box = Field<TextBox>(form, Boxes[i]);
                    shown[i] = box.Text;
                    if (values[i] != null) box.Text = values[i];
                }
                Click(form, menuItem);
            };
            result = form.ShowDialog();
            form.Dispose();
            return shown;
        }

        [Fact]
        public void AddDialogClosedWithOKFillsTheNewAccount()
        {
            Account account = new Account();
            DialogResult result;
            string[] shown = RunDialog(account, AddAccountActions.Add, new[] { "Shop", "10.0.0.5", "8080", "admin", "" }, "menuItemOK", out result);

            Assert.Equal(DialogResult.OK, result);
            // An Add dialog starts with all five boxes empty, including the port.
            Assert.Equal(new[] { "", "", "", "", "" }, shown);
            Assert.Equal(new[] { "Shop", "10.0.0.5", "8080", "admin", "" }, Fields(account));
        }

        [Fact]
        public void ModifyDialogShowsTheAccountAndOKStoresTheEdits()
        {
            Account account = new Account { Description = "Shop", IP = "10.0.0.5", Port = 8080, User = "admin", Password = "1234" };
            DialogResult result;
            // The nulls keep the IP and user as shown, so the stored account mixes original and
            // typed values.
            string[] shown = RunDialog(account, AddAccountActions.Modify, new[] { "Office", null, "9000", null, "secret" }, "menuItemOK", out result);

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(new[] { "Shop", "10.0.0.5", "8080", "admin", "1234" }, shown);
            Assert.Equal(new[] { "Office", "10.0.0.5", "9000", "admin", "secret" }, Fields(account));
        }

        [Fact]
        public void AFailedCheckKeepsTheDialogOpenWithItsFieldsUntilOKPasses()
        {
            Account account = new Account();
            AddAccountForm form = new AddAccountForm(account, AddAccountActions.Add);
            string[] values = { "", "10.0.0.5", "8080", "admin", "1234" };
            bool messageShown = false, openAfterMessage = false;
            form.Shown += delegate
            {
                for (int i = 0; i < Boxes.Length; i++) Field<TextBox>(form, Boxes[i]).Text = values[i];
                // The empty description fails the check and opens a message box. WhenShown closes
                // that box from Application.Idle, and it skips form so that the dialog itself is
                // not matched.
                WhenShown<Form>(box => { messageShown = true; box.Close(); }, form);
                Click(form, "menuItemOK");
                // This runs after the first click returns, so the dialog must still be visible and
                // still hold the typed IP. The second click then passes because a description has
                // been filled in.
                openAfterMessage = form.Visible && Field<TextBox>(form, "textBoxIP").Text == "10.0.0.5";
                Field<TextBox>(form, "textBoxDescription").Text = "Shop";
                Click(form, "menuItemOK");
            };
            DialogResult result = form.ShowDialog();
            form.Dispose();

            Assert.True(messageShown);
            Assert.True(openAfterMessage);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(new[] { "Shop", "10.0.0.5", "8080", "admin", "1234" }, Fields(account));
        }

        [Fact]
        public void CancelClosesTheModifyDialogAndLeavesTheAccountUnchanged()
        {
            Account account = new Account { Description = "Shop", IP = "10.0.0.5", Port = 8080, User = "admin", Password = "1234" };
            DialogResult result;
            RunDialog(account, AddAccountActions.Modify, new[] { "Office", "10.0.0.6", "9000", "guest", "" }, "menuItemCancel", out result);

            Assert.Equal(DialogResult.Cancel, result);
            Assert.Equal(new[] { "Shop", "10.0.0.5", "8080", "admin", "1234" }, Fields(account));
        }

        [Fact]
        public void CancelAfterAFailedCheckLeavesTheModifiedAccountUnchanged()
        {
            Account account = new Account { Description = "Shop", IP = "10.0.0.5", Port = 8080, User = "admin", Password = "1234" };
            AddAccountForm form = new AddAccountForm(account, AddAccountActions.Modify);
            form.Shown += delegate
            {
                Field<TextBox>(form, "textBoxDescription").Text = "Office";
                Field<TextBox>(form, "textBoxPort").Text = "9000";
                // The empty user fails the check on OK. The description and port typed before it
                // must reach the account neither then nor on the Cancel that follows.
                Field<TextBox>(form, "textBoxUser").Text = "";
                WhenShown<Form>(box => box.Close(), form);
                Click(form, "menuItemOK");
                Click(form, "menuItemCancel");
            };
            DialogResult result = form.ShowDialog();
            form.Dispose();

            Assert.Equal(DialogResult.Cancel, result);
            Assert.Equal(new[] { "Shop", "10.0.0.5", "8080", "admin", "1234" }, Fields(account));
        }
    }
}
